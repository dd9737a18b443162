/*
 * Migrates files at startup from old locations and names. MoveCef relocates the cef folder under
 * Tools, and the other steps convert each old .cf config file to its new name through Update. Run
 * calls them in a fixed order. Each step catches its own exceptions, so one failure does not stop
 * the rest.
 */
using Newtonsoft.Json.Linq;
using GalviRia.Common;
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace GalviRia.Util
{
    /// <summary>
    /// 升级兼容文件
    /// </summary>
    public class Upgrade
    {
        /// <summary>
        /// 执行命令
        /// </summary>
        public static void Run()
        {
            MoveCef();
            LoginConfig();
            DocVersion();
            Proxy();
            SyncTempfiles();
            User();
        }

        /// <summary>
        /// 移动cef文件
        /// </summary>
        private static void MoveCef()
        {
            try
            {
                string oldpath = Global.getPath("cef");
                string newpath = Global.getPath("Tools\\cef");

                // Once the target exists nothing is moved, so repeated runs do nothing here.
                if (Alphaleonis.Win32.Filesystem.Directory.Exists(newpath))
                    return;

                if (Alphaleonis.Win32.Filesystem.Directory.Exists(oldpath))
                {
                    Alphaleonis.Win32.Filesystem.Directory.Move(oldpath, newpath);
                }
                else
                {
                    // When neither folder exists, only a console message is written and no
                    // exception is raised.
                    Console.WriteLine("本系统确实必要的CEF文件包。");
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine($"移动cef文件出现错误:{ex.Message}");
            }
        }

        /// <summary>
        /// 用户配置文件
        /// </summary>
        private static void User()
        {
            try
            {
                string userconfigpath = Global.getPath(ConstOperation.config) + @"\userInfos\";
                var userDirs = Alphaleonis.Win32.Filesystem.Directory.GetDirectories(userconfigpath);
                if (userDirs.Length == 0)
                    return;
                string oldFile = string.Empty;
                string newFile = string.Empty;
                // Every user subfolder gets its user.cf converted to the name given by
                // ConstOperation.userconfig.
                foreach (var item in userDirs)
                {
                    oldFile = Alphaleonis.Win32.Filesystem.Path.Combine(item, "user.cf");
                    newFile = Alphaleonis.Win32.Filesystem.Path.Combine(item, ConstOperation.userconfig);
                    Update(oldFile, newFile);
                }
            }
            catch (Exception e)
            {
                Console.Write(e);
            }
        }

        /// <summary>
        /// 登录配置文件
        /// </summary>
        private static void LoginConfig()
        {
            try
            {
                string oldFile = Global.getPath(ConstOperation.config) + "\\loginConfig.cf";
                // The old name is fixed here and the new name comes from ConstOperation; the next
                // three methods follow the same pattern.
                string newFile = Global.getPath(ConstOperation.config) + "\\" + ConstOperation.loginConfig;
                Update(oldFile, newFile);
            }
            catch (Exception e)
            {
                Console.Write(e);
            }
        }

        /// <summary>
        /// 版本文件
        /// </summary>
        private static void DocVersion()
        {
            try
            {
                string oldFile = Global.getPath(ConstOperation.config) + "\\docversion.cf";
                string newFile = Global.getPath(ConstOperation.config) + "\\" + ConstOperation.fileversion;
                Update(oldFile, newFile);
            }
            catch (Exception e)
            {
                Console.Write(e);
            }
        }

        /// <summary>
        /// 代理
        /// </summary>
        private static void Proxy()
        {
            try
            {
                string oldFile = Global.getPath(ConstOperation.config) + "\\proxy.cf";
                string newFile = Global.getPath(ConstOperation.config) + "\\" + ConstOperation.proxyconfig;
                Update(oldFile, newFile);
            }
            catch (Exception e)
            {
                Console.Write(e);
            }
        }

        /// <summary>
        /// 同步临时数据
        /// </summary>
        private static void SyncTempfiles()
        {
            try
            {
                string oldFile = Global.getPath(ConstOperation.config) + "\\sync_tempfiles.cf";
                string newFile = Global.getPath(ConstOperation.config) + "\\" + ConstOperation.needDelFiles;
                Update(oldFile, newFile);
            }
            catch (Exception e)
            {
                Console.Write(e);
            }
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="oldFile"></param>
        /// <param name="newFile"></param>
        private static void Update(string oldFile, string newFile)
        {
            try
            {
                // Without an old file there is nothing to migrate, and after a successful run this
                // is always the case.
                if (!Alphaleonis.Win32.Filesystem.File.Exists(oldFile))
                    return;
                string str = Alphaleonis.Win32.Filesystem.File.ReadAllText(oldFile, Encoding.UTF8);
                // The old content is parsed with ToolUtils.getJsonObj and written back in its
                // ToString form.
                var jsonObj = ToolUtils.getJsonObj(str);
                // File.Create makes or empties newFile, and the using disposes the handle at once
                // so WriteValue can open the file.
                using (Alphaleonis.Win32.Filesystem.File.Create(newFile))
                {

                }
                // WriteValue receives the new path, the JSON text and the fixed arguments "System"
                // and "Config".
                PririVio.Utils.SysConfig.WriteValue(newFile, jsonObj.ToString(), "System", "Config");
                // The old file is deleted only after the write. If anything above throws, the old
                // file stays and the migration repeats on the next run, although newFile may
                // already have been emptied.
                Alphaleonis.Win32.Filesystem.File.Delete(oldFile);
            }
            catch (Exception e)
            {
                // Errors are written to the console with this method's name and are never
                // rethrown.
                Console.Write(System.Reflection.MethodInfo.GetCurrentMethod().Name + "--" + e.Message);
            }
        }
    }
}
