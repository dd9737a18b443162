using GalviRia.Util;
using Newtonsoft.Json.Linq;
using PririVio.Tests.Programs;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PririVio.Tests.MainWindow
{
    /// <summary>
    /// GalviRia.exe as its users start it: its own process (Program.Main) from a copy of the program
    /// folder, with a stored auto-login, against the server stand-in on a free port; the page's part
    /// is the browser stand-in's replay file. Whatever the run starts from that folder is ended
    /// with it.
    /// </summary>
    [Collection("GalviRia statics")]
    public class ProgramProcessTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "galviria-" + Guid.NewGuid().ToString("N"));
        private readonly Process server;

        public ProgramProcessTests()
        {
            server = ServerStandIn.StartWithProgramCopy(folder, out _);
        }

        public void Dispose()
        {
            foreach (int pid in Started())
            {
                Process.Start("kill", pid.ToString()).WaitForExit();
            }
            server.Kill();
            server.WaitForExit();
            Directory.Delete(folder, true);
        }

        /// <summary>The program and what it started: the processes that inherited this run's page log</summary>
        private int[] Started() => Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(d => d.All(char.IsDigit))
            .Where(pid => Log("/proc/" + pid + "/environ").Contains("CEF_STUB_LOG=" + Path.Combine(folder, "page.log") + "\0")).Select(int.Parse).ToArray();

        /// <summary>Starts GalviRia.exe with the page calls of the main page; waits until done holds (at most 90 s)</summary>
        private void Run(Func<bool> done, params string[] pageCalls)
        {
            string replay = Path.Combine(folder, "replay.json");
            File.WriteAllText(replay, new JArray(pageCalls.Select(m => new JObject { ["browser"] = "index.html", ["object"] = "ChromeMain", ["method"] = m })).ToString());
            var start = new ProcessStartInfo("mono", "GalviRia.exe") { WorkingDirectory = folder, UseShellExecute = false };
            start.EnvironmentVariables["CEF_STUB_LOG"] = Path.Combine(folder, "page.log");
            start.EnvironmentVariables["CEF_STUB_REPLAY"] = replay;
            Process.Start(start).Dispose();
            for (DateTime end = DateTime.Now.AddSeconds(90); !done() && DateTime.Now < end;)
            {
                Thread.Sleep(200);
            }
        }

        private string Log(string relative)
        {
            string path = Path.Combine(folder, relative);
            if (!File.Exists(path)) return "";
            try
            {
                using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        private string PageLog() => Log("page.log");

        private string ServerLog() => Log(Path.Combine("serverdata", "server.log"));

        /// <summary>The program's own log of today, one entry per line start with a date</summary>
        private string[] ProgramLog() => Regex.Split(Log(Path.Combine("log", DateTime.Now.ToString("yyyy-MM-dd") + ".log")), @"(?m)^(?=\d{4}-\d\d-\d\d )");

        [Fact]
        public void MainLoad_UnderMonoTellsThePageCefSharpReadyAndLogsThePageIn()
        {
            Run(() => PageLog().Contains("PC.CefSharpReady") && PageLog().Contains("PC.commonLogin"), "CS_Main_asyncLoadData");

            Assert.Contains("PC.CefSharpReady('False')", PageLog());
            Assert.Contains("\"crmId\":\"10001\"", PageLog().Split('\n').Single(l => l.Contains("PC.commonLogin")));
            // the WPF tray fails alone: it is the only failure logged from Main_Load
            Assert.Equal(new[] { true }, ProgramLog().Where(e => e.Contains(" ERROR ") && e.Contains("FrmMain.Main_Load")).Select(e => e.Contains("FrmMain.CreateTuoPan")));
        }

        [Fact]
        public void Logout_EndsTheSessionAndRestartsThroughTheLauncherToTheLoginWindow()
        {
            string autoLogin = Log(Path.Combine("config", "login.ini"));
            Func<JObject> tokens = () => (JObject)JObject.Parse(Log(Path.Combine("serverdata", "state.json")))["tokens"];
            // the page's other logout: the windows closed and the program restarted, the session kept
            Run(() => ServerLog().Contains(" /global/login/getAreaCodeConfig -> 0"), "CS_Main_asyncLoadData", "LogOutEventNew");
            Assert.DoesNotContain(" /global/login/logout ", ServerLog());
            Assert.Single(tokens());
            Assert.Equal(2, ProgramLog().Count(e => e.Contains("GalviRia启动")));

            foreach (int pid in Started())
            {
                Process.Start("kill", pid.ToString()).WaitForExit();
            }
            File.WriteAllText(Path.Combine(folder, "config", "login.ini"), autoLogin);
            Func<string> afterLogout = () => Regex.Match(ServerLog(), @" /global/login/logout -> 0 [\s\S]*").Value;
            Run(() => afterLogout().Contains(" /global/login/getAreaCodeConfig -> 0"), "CS_Main_asyncLoadData", "LogOutEvent");

            // the server's logout (the new session's token is gone), the launcher's version check, the login window
            Assert.Single(tokens());
            Assert.Contains(" /global/pc/selectPcVersion/ -> ", afterLogout());
            Assert.Contains(" /global/login/getAreaCodeConfig -> 0", afterLogout());
            Assert.Contains("\"autoLogin\":\"false\"", Log(Path.Combine("config", "login.ini")));
            Assert.Equal(4, ProgramLog().Count(e => e.Contains("GalviRia启动")));
        }
    }
}
