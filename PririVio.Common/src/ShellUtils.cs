using System;
using System.Diagnostics;

namespace PririVio.Common
{
    /// <summary>
    /// 通过外壳启动程序（如 verb 为 "runas" 时请求管理员权限）
    /// </summary>
    public static class ShellUtils
    {
        /// <summary>
        /// 以 verb 启动 file 并等待其结束，退出码为 0 时返回 true；启动失败（如用户拒绝提权）返回 false
        /// </summary>
        public static bool Execute(string verb, string file, string args)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(file, args);
                startInfo.Verb = verb;
                startInfo.UseShellExecute = true;
                using (Process process = Process.Start(startInfo))
                {
                    process.WaitForExit();
                    return process.ExitCode == 0;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
