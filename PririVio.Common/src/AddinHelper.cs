/*
 * Registers or unregisters a COM add-in assembly by running the .NET RegAsm tool, and after
 * unregistering it also removes the add-in's leftover registry keys. RegisterAddIn and
 * UnRegisterAddIn build the RegAsm path and an argument string. When the current user is an
 * administrator they run RegAsm directly through UseProcessOperateAddIn; otherwise they pass the
 * same command to ShellUtils.Execute with the "runas" verb. On the direct unregister path,
 * UseProcessOperateAddIn pulls the DLL path back out of the argument string and calls
 * ClearRegistry. ClearRegistry reflects over the assembly for COMAddin subclasses and deletes
 * their CLSID and ProgID keys through Clear.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using NetOffice.WordApi.Tools;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace PririVio.Common
{
    public class AddinHelper
    {
        /// <summary>
        /// 注册加载项
        /// </summary>
        /// <param name="dllPath"></param>
        /// <param name="isBit64"></param>
        /// <returns></returns>
        public static bool RegisterAddIn(string dllPath, bool isBit64)
        {
            // isBit64 chooses between the Framework64 and Framework copies of RegAsm.exe, both in
            // the v4.0.30319 folder under the Windows directory.
            string windowsInstallPath = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            string finalRegAddinPath;
            if (isBit64)//64-bit
            {
                finalRegAddinPath = Path.Combine(windowsInstallPath, "Microsoft.NET\\Framework64\\v4.0.30319\\RegAsm.exe");
            }
            else
            {
                finalRegAddinPath = Path.Combine(windowsInstallPath, "Microsoft.NET\\Framework\\v4.0.30319\\RegAsm.exe");
            }

            #region 判断是否管理员操作
            //判断是否管理员操作
            Exception Exception;
            // A null result and a false result both fall to the runas branch; the out exception is
            // not inspected.
            bool? ret = UserRoleCheckUtils.OsCurrentUserIsAdministrator(out Exception);
            //如果是管理员，则执行如下操作
            if (ret != null && ret.Value)
            {
                // The argument string starts with a space and quotes the path so a path with
                // spaces stays one argument, e.g. ' /codebase "C:\Add ins\a.dll"'; /codebase makes
                // RegAsm record the assembly's file location.
                return UseProcessOperateAddIn(finalRegAddinPath, " /codebase \"" + dllPath + "\"");
            }
            else
            {
                // This branch never reaches UseProcessOperateAddIn, so that method's exit-code
                // check and registry cleanup do not run here; the result is whatever
                // ShellUtils.Execute returns.
                return ShellUtils.Execute("runas", finalRegAddinPath, " /codebase \"" + dllPath + "\"");
            } 
            #endregion
        }

        /// <summary>
        /// office在进程外执行相关操作
        /// </summary>
        /// <param name="regasmPath">regsm的路径包含exe的部分</param>
        /// <param name="dllPath">后面参数带\"路径\"</param>
        /// <param name="isRegisterAddIn">如果操作成功以后，是否要同时让office也加载这个文件；在卸载的时候，同时需要让office删除加载文件</param>
        /// <returns></returns>
        public static bool UseProcessOperateAddIn(string regasmPath, string dllPath, bool isRegisterAddIn = true)
        {
            try
            {
                // The dllPath parameter carries the whole RegAsm argument string, switch and
                // quoted path included, not a bare path.
                System.Diagnostics.ProcessStartInfo proc = new System.Diagnostics.ProcessStartInfo();
                proc.Verb = String.Empty;
                proc.FileName = regasmPath;
                proc.Arguments = dllPath;
                proc.WindowStyle = ProcessWindowStyle.Normal;
                // 重定向Process的标准输出，只有设置为false才能进行重定向
                proc.RedirectStandardOutput = true;
                //重定向错误输出
                proc.RedirectStandardError = true;
                //重定向标准输入
                proc.RedirectStandardInput = true;
                // UseShellExecute must be false for the standard streams to be redirected, and
                // CreateNoWindow keeps the console hidden.
                proc.UseShellExecute = false;
                proc.CreateNoWindow = true;
                //拒绝弹出错误窗口
                proc.ErrorDialog = false;
                //启动之
                Process p = System.Diagnostics.Process.Start(proc);
                // WaitForExit below makes the method block until RegAsm finishes, so stderr and
                // the exit code are complete before they are read.
                p.EnableRaisingEvents = true;
                //等待操作结束之后“再执行”，防止DLL还没有被注册端就开始操作了，导致程序未将对象引用设置到对象的实例。
                p.WaitForExit();
                //取得输出信息
                StreamReader stream = p.StandardOutput;
                //取得错误信息
                string errorInfo = p.StandardError.ReadToEnd();
                //取得程序结束码
                int retCode = p.ExitCode;
                // A non-zero exit code turns the captured stderr text into an exception, which the
                // catch converts into false. Every failure, including a failed start or a
                // ClearRegistry error, ends as false.
                if (retCode != 0)
                {
                    throw new Exception(errorInfo);
                }

                if (!isRegisterAddIn)
                {
                    // Recovers the bare path from the argument string: the text after the first
                    // quote, with trailing whitespace and the closing quote trimmed, so ' /u
                    // "C:\x\a.dll"' becomes C:\x\a.dll. This runs after RegAsm has already
                    // succeeded, yet an exception here still makes the method return false.
                    ClearRegistry(dllPath.Substring(dllPath.IndexOf('"') + 1).TrimEnd().TrimEnd('"'));
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 卸载加载项
        /// </summary>
        /// <param name="dllPath"></param>
        /// <param name="isBit64"></param>
        /// <returns></returns>
        public static bool UnRegisterAddIn(string dllPath, bool isBit64)
        {
            // Same RegAsm selection as in RegisterAddIn.
            string windowsInstallPath = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            string finalRegAddinPath;
            if (isBit64)//64-bit
            {
                finalRegAddinPath = Path.Combine(windowsInstallPath, "Microsoft.NET\\Framework64\\v4.0.30319\\RegAsm.exe");
            }
            else
            {
                finalRegAddinPath = Path.Combine(windowsInstallPath, "Microsoft.NET\\Framework\\v4.0.30319\\RegAsm.exe");
            }

            #region 判断是否管理员操作
            //判断是否管理员操作
            Exception Exception;
            bool? ret = UserRoleCheckUtils.OsCurrentUserIsAdministrator(out Exception);
            //如果是管理员，则执行如下操作
            if (ret != null && ret.Value)
            {
                // /u tells RegAsm to unregister; passing false as isRegisterAddIn makes
                // UseProcessOperateAddIn also run ClearRegistry once RegAsm succeeds.
                return UseProcessOperateAddIn(finalRegAddinPath, " /u \"" + dllPath + "\"", false);
            }
            else
            {
                return ShellUtils.Execute("runas", finalRegAddinPath, " /u \"" + dllPath + "\"");
            } 
            #endregion
        }

        /// <summary>
        /// Subkey prefixes under HKEY_CLASSES_ROOT where a CLSID entry may live, including the
        /// WOW6432Node view. Each ends in a backslash so Clear can append the braced GUID directly.
        /// </summary>
        private static List<string> KEYS_ClassesRoot_Guid = new List<string>()
        {
            @"CLSID\",
            @"WOW6432Node\CLSID\",

        };
        /// <summary>
        /// The same CLSID prefixes, looked up under HKEY_CURRENT_USER.
        /// </summary>
        private static List<string> KEYS_CurrentUser_Guid = new List<string>()
        {
            @"Software\Classes\CLSID\",
            @"Software\Classes\WOW6432Node\CLSID\",
        };
        /// <summary>
        /// Prefixes under HKEY_LOCAL_MACHINE; both the Software\Classes\WOW6432Node and the
        /// SOFTWARE\WOW6432Node\Classes spellings are tried.
        /// </summary>
        private static List<string> KEYS_LocalMachine_Guid = new List<string>()
        {
            @"Software\Classes\CLSID\",
            @"Software\Classes\WOW6432Node\CLSID\",
            @"SOFTWARE\WOW6432Node\Classes\CLSID\"
        };
        /// <summary>
        /// Prefixes tried beneath every subkey of HKEY_USERS, joined after that subkey's name, e.g.
        /// &lt;sid&gt;\Software\Classes\CLSID\{&lt;guid&gt;}.
        /// </summary>
        private static List<string> KEYS_User_Guid = new List<string>()
        {
            @"Software\Classes\CLSID\",
            @"Software\Classes\Wow6432Node\CLSID\",
            @"CLSID\",
            @"Wow6432Node\CLSID\",
        };

        /// <summary>
        /// Assembly.LoadFile loads the add-in DLL into the current process only to read its
        /// attributes; a failure in loading or in GetTypes propagates to the caller.
        /// </summary>
        private static void ClearRegistry(string dllPath)
        {
            Assembly asm = Assembly.LoadFile(dllPath);
            System.Type[] types = asm.GetTypes();
            Type comAddinType = typeof(COMAddin);

            foreach (Type type in types)
            {
                if (type.IsSubclassOf(comAddinType))
                {
                    object[] guidAttribute = type.GetCustomAttributes(typeof(GuidAttribute), false);
                    object[] typeAttribute = type.GetCustomAttributes(typeof(ProgIdAttribute), false);
                    // Only COMAddin subclasses carrying both a GuidAttribute and a ProgIdAttribute
                    // are cleared; any other type is skipped.
                    if (guidAttribute.Any() && typeAttribute.Any())
                    {
                        GuidAttribute attribute = guidAttribute.First() as GuidAttribute;
                        string guid = attribute.Value;

                        ProgIdAttribute progIdAttribute = typeAttribute.First() as ProgIdAttribute;
                        string progId = progIdAttribute.Value;

                        Clear(guid, progId);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes every registry location the add-in's class ID or ProgID is looked for in. Each
        /// DeleteSubKeyTree has its own empty catch, so a missing key or a denied access on one
        /// path is ignored and the remaining paths are still tried.
        /// </summary>
        private static void Clear(string guid, string addinName)
        {
            //1.CLSID
            foreach (var LastCodeName in KEYS_ClassesRoot_Guid)
            {
                // The doubled braces emit literal ones: prefix CLSID\ and guid <guid> give
                // CLSID\{<guid>}.
                string keyName = string.Format(@"{0}{{{1}}}", LastCodeName, guid);
                try
                {
                    Registry.ClassesRoot.DeleteSubKeyTree(keyName);
                }
                catch { }
            }
            foreach (var LastCodeName in KEYS_CurrentUser_Guid)
            {
                string keyName = string.Format(@"{0}{{{1}}}", LastCodeName, guid);
                try
                {
                    Registry.CurrentUser.DeleteSubKeyTree(keyName);
                }
                catch { }
            }

            foreach (var LastCodeName in KEYS_LocalMachine_Guid)
            {
                string keyName = string.Format(@"{0}{{{1}}}", LastCodeName, guid);
                try
                {
                    Registry.LocalMachine.DeleteSubKeyTree(keyName);
                }
                catch { }
            }
            // Every subkey of HKEY_USERS is visited, so entries in each loaded user hive are
            // removed, not only the current user's.
            string[] sa = Registry.Users.GetSubKeyNames();//取出所有用户名,即注册表中HKEY_USERS下所有子键
            foreach (string s in sa)
            {
                foreach (var LastCodeName in KEYS_User_Guid)
                {
                    string SubKeyName = s + @"\" + LastCodeName + string.Format(@"{{{0}}}", guid);
                    try
                    {
                        //HKEY_USERS\.DEFAULT\Software\Classes\CLSID\{XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX}
                        Registry.Users.DeleteSubKeyTree(SubKeyName);
                    }
                    catch { }
                    //[USER]\Software\Microsoft\Office\Word\Addins\{ProgID}
                    string SubKeyName1 = s + @"\Software\Microsoft\Office\Word\Addins\" + addinName;
                    try
                    {
                        // The Word Addins key is named by ProgID rather than GUID. It sits inside
                        // the prefix loop, so after the first delete the repeats land in the
                        // catch.
                        Registry.Users.DeleteSubKeyTree(SubKeyName1);
                    }
                    catch { }
                }
            }

            try
            {
                // The ProgID key under HKEY_CLASSES_ROOT is the one that maps the ProgID name to
                // its CLSID.
                Registry.ClassesRoot.DeleteSubKeyTree(addinName);//addinName是ProID
            }
            catch { }

            try
            {
                Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Classes\" + addinName);
            }
            catch { }

            try
            {
                // The current user's Word add-in entry, also named by ProgID.
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Microsoft\Office\Word\Addins\" + addinName);
            }
            catch { } 
        }
    }
}
