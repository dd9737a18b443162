/*
 * Reads and writes the current user's Windows Internet Settings proxy configuration through the
 * registry and tells WinINet about the change. SetProxy writes ProxyEnable and, when given,
 * ProxyServer, then stores a binary connection blob and finally asks WinINet to reload settings;
 * it returns true only if every step did. IsEnableProxy reads the same key back into the static
 * EnabledProxy, ProxyIP and ProxyPort fields, which are shared process-wide and change only when
 * ProxyEnable is present. The registry helpers swallow exceptions and return null or false
 * instead.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace PririVio.Utils
{
    public class ProxySetting
    {
        /// <summary>
        /// 是否开启了代理
        /// </summary>
        public static bool EnabledProxy = false;//是否开启了代理
        /// <summary>
        /// 代理IP
        /// </summary>
        public static string ProxyIP = "";
        /// <summary>
        /// 代理端口
        /// </summary>
        public static string ProxyPort = "";

        private const int INTERNET_OPTION_REFRESH = 37;
        private const int INTERNET_OPTION_PROXY = 38;
        private const int INTERNET_OPTION_SETTINGS_CHANGED = 39;
        private const int INTERNET_OPEN_TYPE_PROXY = 3;
        private const int INTERNET_OPEN_TYPE_DIRECT = 1;
        /// <summary>
        /// Called with a null handle and no buffer, so only the option code matters.
        /// </summary>
        [DllImport("wininet.dll", SetLastError = true)]
        private static extern bool InternetSetOption(
            IntPtr hInternet,
            int dwOption,
            IntPtr lpBuffer,
            int lpdwBufferLength);

        /// <summary>
        /// 设置代理
        /// </summary>
        /// <param name="isProxyEnabled">是否开启代理</param>
        /// <param name="proxyIP">代理IP</param>
        public static bool SetProxy(bool isProxyEnabled, string proxyIP = "")
        {
            string strRegeditPath = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings";//或者读取HKEY_LOCAL_MACHINE\下的
            // isOpenDWordKey = true writes the value directly on this key instead of into a
            // same-named subkey; the int is stored as 1 or 0.
            bool b1 = WriteRegedit(REGEDIT_ROOT_SET.HKEY_CURRENT_USER, strRegeditPath, "ProxyEnable", isProxyEnabled ? 1 : 0, true);
            bool b2 = true;
            // An empty proxyIP leaves any existing ProxyServer untouched, and b2 stays true.
            if (!string.IsNullOrEmpty(proxyIP))
                b2 = WriteRegedit(REGEDIT_ROOT_SET.HKEY_CURRENT_USER, strRegeditPath, "ProxyServer", proxyIP, true);
            // SetConnection runs even if earlier writes failed; proxyIP must not be null here,
            // since its Length is read without a check.
            bool b3 = SetConnection(isProxyEnabled, proxyIP);

            // Notifies WinINet that settings changed, then asks it to reload them, so running
            // clients see the registry values just written.
            bool success = InternetSetOption(IntPtr.Zero, INTERNET_OPTION_SETTINGS_CHANGED, IntPtr.Zero, 0);
            bool refresh = InternetSetOption(IntPtr.Zero, INTERNET_OPTION_REFRESH, IntPtr.Zero, 0);
            // Every step runs regardless of the others, so a false result can still leave some
            // changes applied.
            return b1 && b2 && success && refresh && b3;
        }

        /// <summary>
        /// 读取注册表
        /// </summary>
        /// <param name="regeditRoot">根节点，共有5个根节点类型</param>
        /// <param name="strRegeditPath">注册表子节点</param>
        /// <returns></returns>
        public static Dictionary<string, string> ReadRegedit(REGEDIT_ROOT_SET regeditRoot, string strRegeditPath)
        {
            try
            {
                Dictionary<string, string> dict = new Dictionary<string, string>();
                // A missing subkey gives a null rk, and the exception on it makes the method
                // return null rather than an empty dictionary.
                RegistryKey root = GetRegeditRoot(regeditRoot);
                RegistryKey rk = root.OpenSubKey(strRegeditPath);
                string[] strChilden = rk.GetValueNames();
                foreach (var strName in rk.GetValueNames())
                {
                    // Each value goes through ToString, so DWORD 1 becomes "1" and a binary value
                    // becomes "System.Byte[]"; a value that reads as null throws and the whole
                    // read returns null.
                    string objValue = rk.GetValue(strName).ToString();
                    dict.Add(strName, objValue);
                }
                return dict;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 写入注册表
        /// </summary>
        /// <param name="regeditRoot"></param>
        /// <param name="regeditPath"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="isOpenDWordKey">是否为修改连接设置</param>
        /// <returns></returns>
        public static bool WriteRegedit(REGEDIT_ROOT_SET regeditRoot, string regeditPath, string key, object value, bool isOpenDWordKey = false)
        {
            try
            {
                // SetValue infers the registry kind from the object: int becomes REG_DWORD, string
                // REG_SZ and byte[] REG_BINARY.
                RegistryKey root = GetRegeditRoot(regeditRoot);
                // Opened writable; a missing subkey gives null, and the resulting exception
                // returns false.
                RegistryKey rk = root.OpenSubKey(regeditPath, true);
                //判断是否直接写入键值
                if (isOpenDWordKey)
                    rk.SetValue(key, value);
                else
                {
                    // Otherwise key names both a subkey and the value inside it, e.g. key "X"
                    // writes value X under regeditPath\X.
                    RegistryKey childTempkey = rk.CreateSubKey(key);
                    childTempkey.SetValue(key, value);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 设置与宽带连接时应用的代理设置
        /// </summary>
        /// <param name="isProxyEnabled"></param>
        /// <returns></returns>
        private static bool SetConnection(bool isProxyEnabled, string proxyIP)
        {
            string strRegeditPath = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings\Connections";
            // Fixed 80-byte layout: offset 0 holds 60, offset 4 holds 9, offset 8 the flag, offset
            // 12 the server length and the server characters from 16.
            byte[] buf = new byte[80];
            buf[0] = 60;
            buf[4] = 9;
            // 3 and 1 equal the INTERNET_OPEN_TYPE_PROXY and INTERNET_OPEN_TYPE_DIRECT values
            // above.
            buf[8] = (byte)(isProxyEnabled ? 3 : 1);
            // Each length takes one byte and each character is narrowed to one byte.
            buf[12] = (byte)proxyIP.Length;
            for (int i = 0; i < proxyIP.Length; i++)//这个是IP＋端口的值"127.0.0.1:13456"
            {
                buf[i + 16] = (byte)Convert.ToInt32(proxyIP[i]);
            }
            string tips = "<local>";
            buf[16 + proxyIP.Length] = (byte)tips.Length;
            for (int i = 0; i < 7; i++)
            {
                buf[20 + proxyIP.Length + i] = (byte)Convert.ToInt32(tips[i]);
            }

            // Stored as a binary value directly on the Connections key under a fixed connection
            // name.
            return WriteRegedit(REGEDIT_ROOT_SET.HKEY_CURRENT_USER, strRegeditPath, "宽带连接", buf, true); ;
        }

        /// <summary>
        /// 第一步：获取注册表根路径
        /// </summary>
        /// <param name="strRegeditRoot">根路径名称</param>
        /// <returns></returns>
        private static RegistryKey GetRegeditRoot(REGEDIT_ROOT_SET regeditRoot)
        {
            try
            {
                // An unlisted enum value returns null, which makes the caller's OpenSubKey throw
                // into its own catch.
                switch (regeditRoot)
                {
                    case REGEDIT_ROOT_SET.HKEY_CLASSES_ROOT: return Registry.ClassesRoot;
                    case REGEDIT_ROOT_SET.HKEY_CURRENT_CONFIG: return Registry.CurrentConfig;
                    case REGEDIT_ROOT_SET.HKEY_CURRENT_USER: return Registry.CurrentUser;
                    case REGEDIT_ROOT_SET.HKEY_LOCAL_MACHINE: return Registry.LocalMachine;
                    case REGEDIT_ROOT_SET.HKEY_USERS: return Registry.Users;
                    default: return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// 是否开启代理
        /// </summary>
        /// <returns></returns>
        public static void IsEnableProxy()
        {
            try
            {
                string strRegeditPath = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings";//或者读取HKEY_LOCAL_MACHINE\下的

                // ReadRegedit may return null; the exception is swallowed and the static fields
                // keep their previous values.
                Dictionary<string, string> dict = ReadRegedit(REGEDIT_ROOT_SET.HKEY_CURRENT_USER, strRegeditPath);
                if (dict.ContainsKey("ProxyEnable"))
                {
                    string isEnable = dict["ProxyEnable"];
                    // Only the string "1" counts as enabled, matching DWORD 1 after ToString.
                    if (isEnable == "1")
                    {
                        EnabledProxy = true;
                        string IPbase = dict["ProxyServer"];
                        ProxyIP = IPbase.Substring(0, IPbase.LastIndexOf(':'));
                        ProxyPort = IPbase.Substring(IPbase.LastIndexOf(':') + 1);
                    }
                    else
                        EnabledProxy = false;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
