/*
 * Registers or unregisters a COM add-in assembly by running the .NET 4 RegAsm tool with /codebase
 * or /u. The caller's bitness flag picks either the Framework64 or the Framework copy. When the
 * current user is an administrator, RegAsm runs directly through UseProcessOperateAddIn and its
 * exit code decides the result; otherwise the command goes to ShellUtils.Execute with the runas
 * verb. Only after a direct unregistration that exits with 0 does ClearRegistry run: it reflects
 * over the assembly for COMAddin subclasses, and Clear deletes their CLSID, ProgId and Word Addins
 * keys across the hives, ignoring each deletion that fails.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using NetOffice.WordApi.Tools;
using PririVio.Common;

namespace PririVio.XbrlUpdate
{
    class AddinHelper
    {
        /// <summary>
        /// 注册插件
        /// </summary>
        public static bool RegisterAddIn(string dllPath,bool isBit64)
        {
            // RegAsm is located under the Windows folder, in the fixed v4.0.30319 framework
            // directory, and nothing checks that the file exists before it is started.
            string frameworkRoot = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            string regasm;
            if (isBit64)
            {
                regasm = Path.Combine(frameworkRoot, "Microsoft.NET\\Framework64\\v4.0.30319\\RegAsm.exe");
            }
            else
            {
                regasm = Path.Combine(frameworkRoot, "Microsoft.NET\\Framework\\v4.0.30319\\RegAsm.exe");
            }

            Exception exception;
            // A null answer, meaning the check itself failed, is treated like a non-administrator
            // and takes the runas branch; the returned exception is not looked at.
            bool? isAdministrator = UserRoleCheckUtils.OsCurrentUserIsAdministrator(out exception);
            if (isAdministrator != null && isAdministrator.Value)
            {
                // The path is wrapped in quotes so a path with spaces stays one argument, e.g.
                // dllPath D becomes the arguments  /codebase "D"; passing true skips the registry
                // cleanup.
                return UseProcessOperateAddIn(regasm, " /codebase \"" + dllPath + "\"", true);
            }
            else
                return ShellUtils.Execute("runas", regasm, " /codebase \"" + dllPath + "\"");
        }

        /// <summary>
        /// 调用RegAsm注册或注销插件，成功则返回 TRUE，失败则返回 FALSE。
        /// </summary>
        public static bool UseProcessOperateAddIn(string regasmPath, string dllPath, bool isRegisterAddIn = true)
        {
            // Despite its name, dllPath carries the whole RegAsm argument string built by the
            // callers, with the switch and quotes included.
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.Verb = String.Empty;
                startInfo.FileName = regasmPath;
                startInfo.Arguments = dllPath;
                startInfo.WindowStyle = ProcessWindowStyle.Normal;
                startInfo.RedirectStandardOutput = true;
                startInfo.RedirectStandardError = true;
                startInfo.RedirectStandardInput = true;
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                startInfo.ErrorDialog = false;
                Process process = Process.Start(startInfo);
                process.EnableRaisingEvents = true;
                // Blocks until RegAsm exits; a non-zero exit code is turned into an exception
                // carrying the standard error text, which the catch below turns into false.
                process.WaitForExit();
                StreamReader sr = process.StandardOutput;
                string errorInfo = process.StandardError.ReadToEnd();
                int exitCode = process.ExitCode;
                if (exitCode != 0)
                    throw new Exception(errorInfo);
                if (!isRegisterAddIn)
                {
                    // Recovers the bare path from the argument string: for  /u "D" the text after
                    // the first quote is D" and TrimEnd drops the closing quote, giving D. A
                    // cleanup exception also ends in false even though RegAsm succeeded.
                    ClearRegistry(dllPath.Substring(dllPath.IndexOf('"') + 1).TrimEnd('"'));
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, whether in starting the process, from a non-zero exit or during
                // cleanup, yields false, and the exception is discarded.
                return false;
            }
        }
        /// <summary>
        /// 注销插件
        /// </summary>
        public static bool UnRegisterAddIn(string dllPath, bool isBit64)
        {
            string frameworkRoot = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            string regasm;
            if (isBit64)
            {
                regasm = Path.Combine(frameworkRoot, "Microsoft.NET\\Framework64\\v4.0.30319\\RegAsm.exe");
            }
            else
            {
                regasm = Path.Combine(frameworkRoot, "Microsoft.NET\\Framework\\v4.0.30319\\RegAsm.exe");
            }
            Exception exception;
            bool? isAdministrator = UserRoleCheckUtils.OsCurrentUserIsAdministrator(out exception);
            if (isAdministrator != null && isAdministrator.Value)
            {
                // Passing false makes UseProcessOperateAddIn run ClearRegistry after RegAsm /u
                // succeeds.
                return UseProcessOperateAddIn(regasm, " /u \"" + dllPath + "\"", false);
            }
            else
                return ShellUtils.Execute("runas", regasm, " /u \"" + dllPath + "\"");
        }

        /// <summary>
        /// Key prefixes used by Clear, which appends the braced GUID to each, covering the native
        /// and WOW6432Node views; the next two lists do the same for the current-user and
        /// local-machine hives.
        /// </summary>
        private static List<string> KEYS_ClassesRoot_Guid = new List<string>
        {
            @"CLSID\",
            @"WOW6432Node\CLSID\"
        };

        private static List<string> KEYS_CurrentUser_Guid = new List<string>
        {
            @"Software\Classes\CLSID\",
            @"Software\Classes\WOW6432Node\CLSID\"
        };

        private static List<string> KEYS_LocalMachine_Guid = new List<string>
        {
            @"Software\Classes\CLSID\",
            @"Software\Classes\WOW6432Node\CLSID\",
            @"SOFTWARE\WOW6432Node\Classes\CLSID\"
        };

        /// <summary>
        /// Prefixes placed after each subkey name of HKEY_USERS: the Software\Classes forms fit a
        /// user profile hive, the bare CLSID forms fit a hive that holds classes at its root.
        /// </summary>
        private static List<string> KEYS_User_Guid = new List<string>
        {
            @"Software\Classes\CLSID\",
            @"Software\Classes\Wow6432Node\CLSID\",
            @"CLSID\",
            @"Wow6432Node\CLSID\"
          };

        private static void ClearRegistry(string dllPath)
        {
            // LoadFile loads the assembly into this process; a load or GetTypes failure propagates
            // to the catch in UseProcessOperateAddIn.
            var assembly = System.Reflection.Assembly.LoadFile(dllPath);
            Type[] types = assembly.GetTypes();
            var animalAttributeType = typeof(COMAddin);
            foreach (var item in types)
            {
                if (item.IsSubclassOf(animalAttributeType))
                {

                    object[] guids = item.GetCustomAttributes(typeof(GuidAttribute), false);
                    object[] prog_ids = item.GetCustomAttributes(typeof(ProgIdAttribute), false);
                    // A type is cleared only if both attributes are declared on the type itself
                    // (inherit is false); only the first of each is used, and types missing either
                    // are skipped.
                    if (guids.Any() && prog_ids.Any())
                    {
                        var g = guids.First() as GuidAttribute;
                        var guid = g.Value;
                        var p = prog_ids.First() as ProgIdAttribute;
                        var progId = p.Value;
                        Clear(guid, progId);
                    }
                }
            }

        }

        /// <param name="guid">实现了COMAddIn基类的类的程序集guid标记</param>
        /// <param name="addinName">实现了COMAddIn基类的类的ProgIdAttribute的Value</param>
        private static void Clear(string guid, string addinName)
        {
            //[HKEY_CLASSES_ROOT]
            //Path= [CLSID\{<Guid>}]
            foreach (var key in KEYS_ClassesRoot_Guid)
            {
                // The doubled braces are literal braces, so prefix CLSID\ and GUID G give
                // CLSID\{G}.
                string path = string.Format(@"{0}{{{1}}}", key, guid);
                try
                {
                    // DeleteSubKeyTree throws when the key is absent or cannot be deleted;
                    // catching here lets the remaining paths still be tried.
                    Registry.ClassesRoot.DeleteSubKeyTree(path);
                }
                catch
                {
                    //ignore
                }
            }

            //[HKEY_CURRENT_USER]
            //Path= [Software\Classes\CLSID\{<Guid>}]
            foreach (var key in KEYS_CurrentUser_Guid)
            {
                string path = string.Format(@"{0}{{{1}}}", key, guid);
                try
                {
                    Registry.CurrentUser.DeleteSubKeyTree(path);
                }
                catch
                {
                    //ignore
                }
            }

            //[HKEY_LOCAL_MACHINE]
            //Path= [SOFTWARE\Classes\CLSID\{<Guid>}]
            foreach (var key in KEYS_LocalMachine_Guid)
            {
                string path = string.Format(@"{0}{{{1}}}", key, guid);
                try
                {
                    Registry.LocalMachine.DeleteSubKeyTree(path);
                }
                catch
                {
                    //ignore
                }
            }


            //清除挂起的
            var userKeys = Registry.Users.GetSubKeyNames();
            // Walks every hive name currently loaded under HKEY_USERS, so other loaded profiles
            // are cleaned too, not only the current user; for hive U the path becomes U\CLSID\{G}
            // and so on.
            foreach (var userKey in userKeys)
            {
                foreach (var key in KEYS_User_Guid)
                {
                    string path = string.Format(@"{0}\{1}{{{2}}}", userKey, key, guid);
                    try
                    {
                        Registry.Users.DeleteSubKeyTree(path);
                    }
                    catch
                    {
                        //ignore
                    }

                    //[HKEY_USERS]
                    //Path= [<User>\Software\Microsoft\Office\Word\Addins\<Application Name>]
                    string subKey = userKey + @"\Software\Microsoft\Office\Word\Addins\" + addinName;
                    try
                    {
                        // This sits inside the prefix loop, so it runs four times per hive; after
                        // the first removal the later attempts throw and are ignored.
                        Registry.Users.DeleteSubKeyTree(subKey);
                    }
                    catch
                    {
                        //ignore
                    }
                }
            }

            //清除残留
            //[HKEY_CLASSES_ROOT]
            //Path= [<Application Name>]
            try
            {
                Registry.ClassesRoot.DeleteSubKeyTree(addinName);
            }
            catch
            {
                //ignore
            }

            //[HKEY_LOCAL_MACHINE]
            //Path= [SOFTWARE\Classes\<Application Name>]
            try
            {
                Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Classes\" + addinName);
            }
            catch
            {
                //ignore
            }

            //[HKEY_CURRENT_USER]
            //Path= [Software\Microsoft\Office\Word\Addins\<Application Name>]
            try
            {
                // Removes the Word Addins entry of the user running this code; the HKEY_USERS loop
                // may already have removed it through that user's hive.
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Microsoft\Office\Word\Addins\" + addinName);
            }
            catch
            {
                //ignore
            }
        }
    }
}
