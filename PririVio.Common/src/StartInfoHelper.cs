/*
 * Starts an external program, waits for it to exit and reports success only when its exit code is
 * 0. Both methods build the same ProcessStartInfo. When elevation is asked for, they use the
 * shell's "runas" verb with no stream redirection. Otherwise they run the program directly,
 * redirect its streams and drain stdout and stderr before waiting. StartHelper wraps the argument
 * in a /codebase switch, while StartHelperVr passes arguments through unchanged.
 */
using System.Diagnostics;
using System.IO;

namespace PririVio.Common
{
    public class StartInfoHelper
    {
        public static bool StartHelper(string exePath, string Arguments=null, bool isNeedRunAs = false)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo();
            // The "runas" verb only takes effect with UseShellExecute true, and redirection only
            // works with it false, so both settings follow isNeedRunAs.
            startInfo.Verb = isNeedRunAs == true ? "runas" : string.Empty;
            startInfo.FileName = exePath;
            if (Arguments != null)
            {
                // For example, Arguments C:\a.dll becomes  /codebase "C:\a.dll" with a leading
                // space and quotes, so paths with spaces stay one argument.
                startInfo.Arguments = " /codebase \"" + Arguments + "\"";
            }
            startInfo.WindowStyle = ProcessWindowStyle.Normal;
            startInfo.RedirectStandardOutput = !isNeedRunAs;
            startInfo.RedirectStandardError = !isNeedRunAs;
            startInfo.RedirectStandardInput = !isNeedRunAs;
            startInfo.UseShellExecute = isNeedRunAs;
            startInfo.CreateNoWindow = true;
            startInfo.ErrorDialog = false;
            Process process = Process.Start(startInfo);
            process.EnableRaisingEvents = true;

            string errorString = string.Empty;
            if (!isNeedRunAs)
            {
                StreamReader streamReader = process.StandardOutput;
                // stderr is read asynchronously while stdout is read to the end, so neither pipe
                // can fill up and block the child while the other is being waited on.
                var errorTask = process.StandardError.ReadToEndAsync();
                streamReader.ReadToEnd();
                errorString = errorTask.Result;
            }
            // ExitCode throws until the process has exited, so WaitForExit must come first.
            process.WaitForExit();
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

        /// <summary>
        /// Same sequence as StartHelper, except that Arguments is passed exactly as given.
        /// </summary>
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
            startInfo.RedirectStandardOutput = !isNeedRunAs;
            startInfo.RedirectStandardError = !isNeedRunAs;
            startInfo.RedirectStandardInput = !isNeedRunAs;
            startInfo.UseShellExecute = isNeedRunAs;
            startInfo.CreateNoWindow = true;
            startInfo.ErrorDialog = false;
            Process process = Process.Start(startInfo);
            process.EnableRaisingEvents = true;

            string errorString = string.Empty;
            if (!isNeedRunAs)
            {
                StreamReader streamReader = process.StandardOutput;
                var errorTask = process.StandardError.ReadToEndAsync();
                streamReader.ReadToEnd();
                errorString = errorTask.Result;
            }
            process.WaitForExit();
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
