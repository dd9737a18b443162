using GalviRia.Common;
using System;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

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
