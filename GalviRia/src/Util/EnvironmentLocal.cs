/*
 * Gathers a description of the local machine: an OS label, host name, a public IPv4 address from a
 * web lookup, primary screen size, a physical Ethernet MAC, a local IPv4 address and the joined
 * domain. GetInfo runs each probe in turn on the calling thread and fills an EnvironmentModel,
 * PrintInfo runs the same probes and writes them to the console, and Save runs GetInfo on a pool
 * task and posts the values to the server. No state is shared between calls. GetHostName has no
 * catch, while the network, screen and domain probes turn their errors into fallback values such
 * as "", "UnKnow" or null.
 */
using GalviRia.Common;
using PririVio.SeqNlog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using Microsoft.Win32;
using System.DirectoryServices.ActiveDirectory;

namespace GalviRia.Util
{
    /// <summary>
    /// Collects system and network details; Save sends them to the server in the background.
    /// </summary>
    public class EnvironmentLocal
    {
        /// <summary>
        /// Keys are "Major.Minor" of the reported OS version. Without a compatibility manifest,
        /// Windows 8.1 and 10 may report 6.2, which lands in the Windows 8 case.
        /// </summary>
        private const string Windows2000 = "5.0";
        private const string WindowsXP = "5.1";
        private const string Windows2003 = "5.2";
        private const string Windows2008 = "6.0";
        private const string Windows7 = "6.1";
        private const string Windows8OrWindows81 = "6.2";
        private const string Windows10 = "10.0";
        /// <summary>
        /// Calls the probes itself rather than through GetInfo, so it also blocks for as long as
        /// the public-IP request takes, up to its 20-second timeout, before printing CRLF-separated
        /// lines.
        /// </summary>
        public static void PrintInfo()
        {
            var os = GetOSystem();
            var hostName = GetHostName();
            var publicIp = GetPublicIp();
            var screenSize = GetScreenSize();
            var macaddress = GetMacAddress();
            var ipAddress = GetLocalIPAddress();
            var domainName = GetDomainName();
            var result = $"当前操作系统：{os}";
            result += "\r\n计算机名称：" + hostName;
            result += "\r\n公网地址：" + publicIp;
            result += "\r\n分辨率：" + screenSize;
            result += "\r\n物理地址：" + macaddress;
            result += "\r\n本机地址：" + ipAddress;
            result += "\r\n所在域：" + domainName;
            Console.WriteLine(result);
        }
        /// <summary>
        /// The probes run one after another on the caller's thread, so this can block for the
        /// length of the public-IP request; MacAddress may be null when no adapter matches.
        /// </summary>
        public static EnvironmentModel GetInfo()
        {
            EnvironmentModel model = new EnvironmentModel();
            model.OsName = GetOSystem();
            model.HostName = GetHostName();
            model.PublicIP = GetPublicIp();
            model.ScreenSize = GetScreenSize();
            model.MacAddress = GetMacAddress();
            model.IPAddress = GetLocalIPAddress();
            model.DomainName = GetDomainName();
            return model;
        }
        /// <summary>
        /// Runs on a pool thread and only logs failures, so the caller never waits on the 20-second
        /// public-IP request.
        /// </summary>
        public static void Save(string user_id)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    EnvironmentModel model = GetInfo();
                    // Each row pairs a server field name with a value, and the names differ from
                    // the model's, e.g. DomainName is sent as "field" and ScreenSize as
                    // "ratio_info".
                    String[,] allParams = { { "user_id", user_id }, { "sys_info", model.OsName }, { "pc_name", model.HostName }, { "mac_info", model.MacAddress }, { "public_address", model.PublicIP }, { "ratio_info", model.ScreenSize }, { "local_address", model.IPAddress }, { "field", model.DomainName } };
                    ServerOperation.doingMethod("UserModel", "addUserHardwareInfo", allParams);
                }
                catch (Exception ex)
                {
                    Logger.Default.Error(ex.Message, ex);
                }

            });
        }

        /// <summary>
        /// 操作系统
        /// </summary>
        public static string GetOSystem()
        {
            string osVersion = "Unknow";
            // The switch key uses only Major and Minor, e.g. version 6.1.7601 gives "6.1" and so
            // "Windows7"; the build number is ignored, so any release sharing those two numbers
            // gets the same label.
            switch (Environment.OSVersion.Version.Major.ToString() + "." + Environment.OSVersion.Version.Minor.ToString())
            {
                case Windows2000:
                    osVersion = "Windows2000";
                    break;
                case WindowsXP:
                    osVersion = "WindowsXP";
                    break;
                case Windows2003:
                    osVersion = "Windows2003";
                    break;
                case Windows2008:
                    osVersion = "Windows2008";
                    break;
                case Windows7:
                    osVersion = "Windows7";
                    break;
                case Windows8OrWindows81:
                    osVersion = "Windows8.OrWindows8.1";
                    break;
                case Windows10:
                    osVersion = "Windows10";
                    break;
                default:
                    // Any pair not listed, such as "6.3", falls back to the same "Unknow" as the
                    // initial value.
                    osVersion = "Unknow";
                    break;
            }
            return osVersion;
        }

        /// <summary>
        /// 计算机名
        /// </summary>
        public static string GetHostName()
        {
            // 获取本地计算机的主机名：
            string hostName = System.Net.Dns.GetHostName();
            // Not wrapped in try, so a failure here reaches GetInfo and PrintInfo; inside Save it
            // is caught and logged by the task.
            return hostName;
        }

        /// <summary>
        /// 公网IP地址
        /// </summary>
        private static string GetPublicIp()
        {
            // URLs are tried in list order, and a later one is reached only when an earlier one
            // throws.
            List<string> Urllist = new List<string> { "http://pv.sohu.com/cityjson?ie=utf-8" };//ip地址查询网址   

            string tempip = "";
            foreach (string url in Urllist)//遍历网址列表  
            {
                try
                {
                    WebRequest webReq = WebRequest.Create(url);
                    webReq.Timeout = 20000;
                    WebResponse webRes = webReq.GetResponse();
                    Stream s = webRes.GetResponseStream();
                    if (s != null)
                    {
                        StreamReader sr = new StreamReader(s, Encoding.UTF8);
                        string all = sr.ReadToEnd();
                        Regex r = new Regex(@"((25[0-5]|2[0-4]\d|1\d\d|[1-9]\d|\d)\.){3}(25[0-5]|2[0-4]\d|1\d\d|[1-9]\d|[1-9])");
                        Match m = r.Match(all);
                        // Groups[0] is the whole match, and its Value is "" when nothing matched.
                        tempip = m.Groups[0].Value;
                        s.Close(); sr.Close();
                    }

                    // Returns after the first URL that answers, even when no address matched,
                    // giving "".
                    return tempip;
                }
                catch (Exception ex)
                {
                    // Failures go to the console, not the logger, and the loop moves to the next
                    // URL; if every URL fails, the method returns "".
                    Console.WriteLine("当前探测URL:" + url + ",错误描述：" + ex.ToString());
                }
            }
            return tempip;
        }

        /// <summary>
        /// 分辨率
        /// </summary>
        public static string GetScreenSize()
        {
            try
            {
                // Only the primary monitor is measured, in pixels, and the result is written width
                // first, e.g. "1920*1080".
                Screen scr = Screen.PrimaryScreen;
                int s_height = scr.Bounds.Height;
                int s_width = scr.Bounds.Width;
                return string.Format("{0}*{1}", s_width, s_height);
            }
            catch
            {
                // This fallback is spelled "UnKnow", unlike the "Unknow" from GetOSystem, so
                // callers comparing against it must match each spelling exactly.
                return "UnKnow";
            }
        }

        /// <summary>
        /// 获取物理地址
        /// </summary>
        /// <returns></returns>
        public static string GetMacAddress()
        {
            string macAddress = null;
            try
            {
                NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
                // The enum name is compared as text, so only the plain Ethernet type passes; types
                // such as GigabitEthernet or FastEthernetT are skipped.
                foreach (NetworkInterface adapter in adapters)
                {
                    // Only adapters typed Ethernet are considered; the registry key under the
                    // network class GUID tells them apart.
                    if (adapter.NetworkInterfaceType.ToString().Equals("Ethernet"))
                    {
                        // adapter.Id is the interface GUID, and its Connection subkey under this
                        // network class key holds PnpInstanceID and MediaSubType; the key is
                        // opened read-only.
                        string path = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + adapter.Id + @"\Connection";
                        RegistryKey rk = Registry.LocalMachine.OpenSubKey(path, false);
                        if (rk != null)
                        {
                            var pnpInstanceID = rk.GetValue("PnpInstanceID", "").ToString();
                            // MediaSubType reads 0 when absent; values 1 and 2 skip the adapter
                            // explicitly, and any other non-PCI adapter is passed over as well,
                            // because the loop simply moves on.
                            int mediaSubType = Convert.ToInt32(rk.GetValue("MediaSubType", 0));
                            // A PnP id starting with "PCI" marks a physical card; the first one
                            // found supplies the MAC, and null means none matched.
                            if (pnpInstanceID.Length > 3 && pnpInstanceID.Substring(0, 3) == @"PCI")
                            {
                                // PhysicalAddress.ToString gives the bytes as hex digits with no
                                // separators, e.g. "00155D012345".
                                macAddress = adapter.GetPhysicalAddress().ToString();
                                var ipConfiguration = adapter.GetIPProperties().ToString();
                                break;
                            }
                            else if (mediaSubType == 1)
                            {
                                //无线局域网
                                continue;
                            }
                            else if (mediaSubType == 2)
                            {
                                //蓝牙
                                continue;
                            }
                        }
                    }
                }
            }
            catch
            {
                // Registry or adapter errors give null, the same result as finding no PCI adapter.
                macAddress = null;
            }
            return macAddress;
        }

        /// <summary>
        /// 本机IP地址
        /// </summary>
        public static string GetLocalIPAddress()
        {
            string IPADDRESS = "";
            try
            {
                NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface adapter in adapters)
                {
                    // Unlike GetMacAddress, no registry check is made here, so virtual Ethernet
                    // adapters also supply addresses.
                    if (adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet)//以太网接口
                    {
                        IPInterfaceProperties adapterProperties = adapter.GetIPProperties();
                        UnicastIPAddressInformationCollection uniCast = adapterProperties.UnicastAddresses;
                        foreach (UnicastIPAddressInformation uni in uniCast)
                        {
                            if (uni.Address.AddressFamily == AddressFamily.InterNetwork)
                            {

                                // No break here, so the last IPv4 address of the last Ethernet
                                // adapter wins.
                                IPADDRESS = uni.Address.ToString();
                            }
                        }
                    }

                }
            }
            catch (Exception e)
            {
                // Errors are printed and leave whatever address was found before the failure, or
                // "".
                Console.WriteLine(e.Message);
            }
            return IPADDRESS;
        }

        /// <summary>
        /// 获取本机所在域
        /// </summary>
        /// <returns></returns>
        public static string GetDomainName()
        {
            string domainName = "";
            try
            {
                // Throws when the machine is in no domain; any error leaves "".
                domainName = Domain.GetComputerDomain().Name;
            }
            catch (ActiveDirectoryObjectNotFoundException)
            {
                // 该机器不属于任何域.
            }
            catch (Exception)
            {
                // 其他错误.
            }
            // Holds the domain's DNS name, or "" for a machine in a workgroup or when the lookup
            // fails.
            return domainName;
        }
    }

    /// <summary>
    /// Plain carrier filled by GetInfo; every property is a string, and MacAddress can be null
    /// while the other probes return text or "".
    /// </summary>
    public class EnvironmentModel
    {
        public string OsName { get; set; }
        public string HostName { get; set; }
        public string PublicIP { get; set; }
        public string ScreenSize { get; set; }
        public string MacAddress { get; set; }
        public string IPAddress { get; set; }
        public string DomainName { get; set; }
    }
}
