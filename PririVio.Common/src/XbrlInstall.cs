/*
 * Installs and upgrades the local XBRL add-in under the application's base directory.
 * UpgradeLocalXbrlProgram compares the client exe's file version with the requested one. On a
 * mismatch it downloads the package zip unless one is already cached, and moves the current
 * WordAddin folder to WordAddinBack. It then extracts the zip into WordAddin, re-registers the
 * add-in dll for the bitness of the first Word found, and deletes the zip. CheckExistXbrlInstall
 * requires both an HKCU add-in key and the client exe. InstallLocalXbrlProgram runs XbrlUpdate.exe
 * when that check fails.
 */
using Ionic.Zip;
using PririVio.SeqNlog;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace PririVio.Common
{
    public class XbrlInstall
    {
        /// <summary>
        /// 升级xbrl程序本地客户端
        /// </summary>
        /// <param name="sysversion"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool UpgradeLocalXbrlProgram(string sysversion, string url)
        {
            try
            {
                string monitoring = AppDomain.CurrentDomain.BaseDirectory + "WordAddin\\TorreLorDataCenterClient.exe";
                string version = string.Empty;
                // version stays empty if the exe is missing, so any non-empty sysversion triggers
                // an upgrade, while sysversion "" does not.
                if (File.Exists(monitoring))
                {
                    var versionInfo = FileVersionInfo.GetVersionInfo(monitoring);
                    version = versionInfo.FileVersion;
                    Logger.Default.Debug("本地程序版本号为" + version);
                }

                if (!version.Equals(sysversion))
                {
                    // A zip already on disk is reused as is, without checking which version it
                    // holds.
                    if (!File.Exists(softZipPath))
                    {
                        Logger.Default.Debug("本地不包含xb安装包，进行下载");
                        if (!DownFile(softZipPath, url))
                        {
                            return false;
                        }
                    }
                    //本地备份为WordAddinBack
                    if (Directory.Exists(wordAddinBack))
                    {
                        // The old backup is removed first so the move into WordAddinBack has a
                        // free target.
                        Directory.Delete(wordAddinBack, true);
                    }
                    //备份
                    if (Directory.Exists(wordAddin))
                    {
                        IOHelper.MoveFolder(wordAddin, wordAddinBack);
                    }

                    if (new ZipHelper().UnZipFile(softZipPath, wordAddin))
                    {
                        //重新注册
                        var infolist = WordInstallInfoHelper.GetAllInstalledWord();
                        // First() throws if no Word was found, and .Value throws if Is64bit is
                        // null. Either way the catch below logs the error and rethrows.
                        AddinHelper.UnRegisterAddIn(AppDomain.CurrentDomain.BaseDirectory + "WordAddin\\TorreLor.WordAddin.dll", infolist.First().Is64bit.Value);
                        AddinHelper.RegisterAddIn(AppDomain.CurrentDomain.BaseDirectory + "WordAddin\\TorreLor.WordAddin.dll", infolist.First().Is64bit.Value);
                        //删除原来的zip文件 
                        File.Delete(softZipPath);
                    }

                }

                return true;
            }
            catch (Exception e)
            {
                Logger.Default.Error(e.Message, e);
                // Unlike InstallLocalXbrlProgram, failures here propagate to the caller wrapped in
                // a new exception rather than returning false.
                throw new Exception("pc端安装本地XBRL程序时发生了异常，" + e.Message,e);
            }
        }

        /// <summary>
        /// BaseDirectory ends with a directory separator, so plain concatenation yields entries
        /// directly inside the application folder.
        /// </summary>
        private static string wordAddinBack = AppDomain.CurrentDomain.BaseDirectory + "WordAddinBack";

        private static string wordAddin = AppDomain.CurrentDomain.BaseDirectory + "WordAddin";

        private static string softZipPath = AppDomain.CurrentDomain.BaseDirectory + "xbrl.zip";

        /// <summary>
        /// 检查是否安装了 本地XBRL程序
        /// </summary>
        /// <returns></returns>
        public static bool CheckExistXbrlInstall()
        {
            var regkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\Word\Addins\TorreLor.WordAddin");
            // Both the registry key and the client exe must exist; either one alone counts as not
            // installed.
            return regkey != null && File.Exists(AppDomain.CurrentDomain.BaseDirectory + "WordAddin\\TorreLorDataCenterClient.exe");
        }

        /// <summary>
        /// 检查并安装本地XBRL程序
        /// </summary>
        /// <param name="crmId"></param>
        /// <param name="orgid"></param>
        /// <param name="projectid"></param>
        /// <returns></returns>
        public static bool InstallLocalXbrlProgram(string crmId, string orgid, string projectid)
        {
            try
            {
                //检查是否是存在 本地程序
                if (!CheckExistXbrlInstall())
                {
                    StringBuilder builder = new StringBuilder();
                    builder.Append(crmId + ",");
                    builder.Append(orgid + ",");
                    builder.Append(projectid + ",");
                    //启动安装程序xbrlupdate.exe
                    return StartInfoHelper.StartHelperVr(AppDomain.CurrentDomain.BaseDirectory + "XbrlUpdate.exe", null, false);
                }

                // Already installed: nothing is launched.
                return true;
            }
            catch (Exception e)
            {
                Logger.Default.Error("pc端安装本地XBRL程序时发生了异常，" + e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// Replaces saveFileName with the body of url and returns true. On a WebException it closes
        /// and deletes the partial file and returns false; other exceptions propagate.
        /// </summary>
        public bool DownFile(string saveFileName, string url)
        {
            Stream stream2 = null;
            try
            {
                if (File.Exists(saveFileName))
                {
                    File.Delete(saveFileName);
                }
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(url));
                // Timeout bounds GetResponse, and ReadWriteTimeout bounds each Read, both at 10
                // seconds.
                request.Timeout = 10000;
                request.ReadWriteTimeout = 10000;
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream stream = response.GetResponseStream();
                stream2 = new FileStream(saveFileName, FileMode.Create, FileAccess.ReadWrite);
                byte[] bArr = new byte[1024];
                int size = 0;
                // Copies 1024 bytes at a time until Read returns 0 at the end of the response.
                while ((size = stream.Read(bArr, 0, bArr.Length)) > 0)
                {
                    stream2.Write(bArr, 0, size);
                }
                stream2.Close();
                stream.Close();
                return true;
            }
            catch (WebException wEx)
            {
                Logger.Default.Info(wEx.Message, wEx);
                try
                {
                    stream2?.Close();
                    if (File.Exists(saveFileName))
                    {
                        File.Delete(saveFileName);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Default.Info(wEx.Message, ex);
                }
                return false;
            }
        }
    }
}
