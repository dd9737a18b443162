using GalviRia.Common;
using GalviRia.Util;
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace PririVio.Tests.Programs
{
    /// <summary>
    /// The server stand-in (PririVioServer.exe beside the tests) started on a free 127.0.0.1 port
    /// with its data folder; given back once it listens, its output read on in the background.
    /// </summary>
    internal static class ServerStandIn
    {
        public static Process Start(string dataFolder, out string url, string workingFolder = null)
        {
            int port = LocalHttpServer.FreePort();
            url = "http://127.0.0.1:" + port;
            Process server = Process.Start(new ProcessStartInfo("mono", $"PririVioServer.exe {port} \"{dataFolder}\"")
            {
                WorkingDirectory = workingFolder ?? AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            string line;
            while ((line = server.StandardOutput.ReadLine()) != null && !line.Contains("listening on")) { }
            new Thread(() => server.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
            return server;
        }

        /// <summary>
        /// The built programs copied into folder, whose config points at a server stand-in started
        /// there (given back) and which holds a remembered auto-login (written where ToolUtils writes
        /// it, beside the runner, and moved over)
        /// </summary>
        public static Process StartWithProgramCopy(string folder, out string url)
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(Path.Combine(folder, "config"));
            foreach (string file in Directory.GetFiles(bin).Where(f => Regex.IsMatch(f, @"\.(dll|exe|config|nlog|so|json)$") && !Path.GetFileName(f).StartsWith("PririVio.Tests") && !Path.GetFileName(f).StartsWith("xunit")))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }
            Process server = Start(Path.Combine(folder, "serverdata"), out url, folder);
            File.WriteAllText(Path.Combine(folder, "config", "UserConfigSettings.config"),
                File.ReadAllText(Path.Combine(bin, "config", "UserConfigSettings.config")).Replace("http://127.0.0.1:18080", url));

            string runnerLogin = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "config", "login.ini");
            string saved = File.Exists(runnerLogin) ? File.ReadAllText(runnerLogin) : null;
            File.Delete(runnerLogin);
            ToolUtils.saveLoginInfo("tester", "Test@1234", "true", "true", "true", "10001", "", "1", "");
            File.Copy(runnerLogin, Path.Combine(folder, "config", "login.ini"));
            if (saved != null) File.WriteAllText(runnerLogin, saved);
            else File.Delete(runnerLogin);
            return server;
        }
    }

    /// <summary>
    /// The client's server addresses (its user config's and ConstOperation's) pointed at one
    /// address; Dispose puts back the ones before.
    /// </summary>
    internal sealed class ServerUrls : IDisposable
    {
        private static readonly KeyValueConfigurationCollection settings = ((Configuration)typeof(UserLocalConfigSettings)
            .GetField("configuration", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(UserLocalConfigSettings.Instance)).AppSettings.Settings;
        private static readonly string[] keys = { "sys_url", "doc_url", "info_url", "Openplatform", "test_url" };
        private readonly string[] savedSettings = keys.Select(key => settings[key].Value).ToArray();
        private readonly string[] savedUrls = { ConstOperation.SYS_URL, ConstOperation.DOC_URL, ConstOperation.INFO_URL, ConstOperation.TEST_URL };

        /// <param name="testUrl">the test profile's page address, where that changes too</param>
        public ServerUrls(string url, string testUrl = null)
        {
            foreach (string key in keys.Take(4))
            {
                settings[key].Value = url;
            }
            ConstOperation.SYS_URL = ConstOperation.DOC_URL = ConstOperation.INFO_URL = url;
            if (testUrl != null)
            {
                settings["test_url"].Value = ConstOperation.TEST_URL = testUrl;
            }
        }

        public void Dispose()
        {
            for (int i = 0; i < keys.Length; i++)
            {
                settings[keys[i]].Value = savedSettings[i];
            }
            ConstOperation.SYS_URL = savedUrls[0];
            ConstOperation.DOC_URL = savedUrls[1];
            ConstOperation.INFO_URL = savedUrls[2];
            ConstOperation.TEST_URL = savedUrls[3];
        }
    }
}
