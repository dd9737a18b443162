using System.Diagnostics;
using System.IO;

namespace PririVio.Common
{
    public class StartInfoHelper
    {
        public static bool StartHelper(string exePath, string Arguments=null, bool isNeedRunAs = false)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.Verb = isNeedRunAs == true ? "runas" : string.Empty;
            startInfo.FileName = exePath;
            if (Arguments != null)
            {
                startInfo.Arguments = " /codebase \"" + Arguments + "\"";
            }
            startInfo.WindowStyle = ProcessWindowStyle.Normal;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            startInfo.RedirectStandardInput = true;
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            startInfo.ErrorDialog = false;
            Process process = Process.Start(startInfo);
            process.EnableRaisingEvents = true;

            process.WaitForExit();
            StreamReader streamReader = process.StandardOutput;
            string errorString = process.StandardError.ReadToEnd();
            int exitCode = process.ExitCode;
            if (exitCode != 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public static bool StartHelperVr(string exePath, string Arguments = null, bool isNeedRunAs = false)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.Verb = isNeedRunAs == true ? "runas" : string.Empty;
            startInfo.FileName = exePath;
            if (Arguments != null)
            {
                startInfo.Arguments = Arguments;
            }
            startInfo.WindowStyle = ProcessWindowStyle.Normal;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            startInfo.RedirectStandardInput = true;
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            startInfo.ErrorDialog = false;
            Process process = Process.Start(startInfo);
            process.EnableRaisingEvents = true;

            process.WaitForExit();
            StreamReader streamReader = process.StandardOutput;
            string errorString = process.StandardError.ReadToEnd();
            int exitCode = process.ExitCode;
            if (exitCode != 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

    }
}
