using GalviRia.Util;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using PririVio.Tests.Programs;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PririVio.Tests.Messages
{
    /// <summary>
    /// The invitation popup as its users meet it: GalviRia.exe in its own process from a copy of
    /// the program folder (the popup's timer waits for the page to say it has loaded, which the
    /// in-process tests never say), invitations made on the server stand-in, pushed by the page
    /// (replay file), the popup's buttons clicked on the X display.
    /// </summary>
    [Collection("GalviRia statics")]
    public class InvitationTests : IDisposable
    {
        private const string AppPaths = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\chrome.exe";
        private readonly string folder = Path.Combine(Path.GetTempPath(), "invitation-" + Guid.NewGuid().ToString("N"));
        private readonly string url;
        private readonly Process server;
        private Process program;
        private readonly object savedBrowser;

        public InvitationTests()
        {
            server = ServerStandIn.StartWithProgramCopy(folder, out url);

            // a browser installed (the registry's App Paths), no default chosen: the page is asked
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AppPaths))
            {
                savedBrowser = key.GetValue("");
                key.SetValue("", Path.Combine(folder, "GalviRia.exe"));
            }
        }

        public void Dispose()
        {
            if (program != null && !program.HasExited)
            {
                program.Kill();
                program.WaitForExit();
            }
            server.Kill();
            server.WaitForExit();
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AppPaths))
            {
                if (savedBrowser != null) key.SetValue("", savedBrowser);
                else key.DeleteValue("", false);
            }
            Directory.Delete(folder, true);
        }

        private JToken Post(string path, JObject body)
        {
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                return JObject.Parse(Encoding.UTF8.GetString(client.UploadData(url + path, Encoding.UTF8.GetBytes(body.ToString()))))["data"];
            }
        }

        private string Read(string relative)
        {
            string path = Path.Combine(folder, relative);
            if (!File.Exists(path)) return "";
            using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        private JObject Invitation(string id) => (JObject)JObject.Parse(Read(Path.Combine("serverdata", "state.json")))["invitations"][id];

        private static T Until<T>(Func<T> read, int timeout = 30000) => GalviRiaSession.Until(read, timeout);

        [Fact]
        public void InvitationPopup_AgreeJoinsTheProjectAndOpensItsChatIgnoreLeavesItAndTheHistoryLinkReachesTheBrowser()
        {
            string first = (string)Post("/_stub/invite", new JObject { ["loginName"] = "tester", ["projectId"] = "2003" })["messageJson"];
            string second = (string)Post("/_stub/invite", new JObject { ["loginName"] = "tester", ["projectId"] = "2002", ["inviterName"] = "项目经理" })["messageJson"];
            var msgs = new JArray(
                new JObject { ["sessionId"] = "invite-1", ["sessionType"] = "8", ["unreadNum"] = "1", ["messageJson"] = first },
                new JObject { ["sessionId"] = "invite-2", ["sessionType"] = "8", ["unreadNum"] = "1", ["messageJson"] = second });
            string replay = Path.Combine(folder, "replay.json");
            File.WriteAllText(replay, new JArray(
                new JObject { ["browser"] = "index.html", ["object"] = "ChromeMain", ["method"] = "CS_Main_asyncLoadData" },
                new JObject { ["browser"] = "index.html", ["object"] = "ChromeMain", ["method"] = "CS_Main_TrayCommunicationDuct", ["args"] = new JArray(new JObject { ["type"] = "0", ["msgs"] = msgs }.ToString()) }).ToString());
            var start = new ProcessStartInfo("mono", "GalviRia.exe") { WorkingDirectory = folder, UseShellExecute = false };
            start.EnvironmentVariables["CEF_STUB_LOG"] = Path.Combine(folder, "page.log");
            start.EnvironmentVariables["CEF_STUB_REPLAY"] = replay;
            program = Process.Start(start);

            // the popup: who invites into which project
            Assert.NotEqual(IntPtr.Zero, Until(() => X11.Find("示例管理员邀请您加入\n\"IPO申报\"项目"), 60000));
            X11.Click(X11.Find("历史沟通记录"));
            string token = Until(() => (JObject)JObject.Parse(Read(Path.Combine("serverdata", "state.json")))["collaborationTokens"])?.Properties().Single().Name;
            Assert.Contains("token_id=" + token, Until(() => Read("page.log").Split('\n').FirstOrDefault(l => l.Contains("PC.cstojs_doLoadOnlineServer"))));
            X11.Click(X11.Find("同意"));
            Assert.Equal("1", Until(() => (string)Invitation("1")["status"] == "1" ? "1" : null));
            Assert.Contains("PC.toChat('{\"sessionId\":\"project_2003\"}')", Until(() => Read("page.log").Contains("PC.toChat") ? Read("page.log") : null));
            Assert.Contains("PC.changeMessOperation", Read("page.log"));
            JObject user = (JObject)JObject.Parse(Read(Path.Combine("serverdata", "state.json")))["users"][0];
            Assert.Contains("2003", user["projects"].Select(p => (string)p));

            // the next invitation: ignored, it stays unanswered and does not come again
            Assert.NotEqual(IntPtr.Zero, Until(() => X11.Find("项目经理邀请您加入\n\"内控评价\"项目")));
            X11.Click(X11.Find("忽略"));
            Assert.True(Until(() => X11.Find("忽略") == IntPtr.Zero));
            Thread.Sleep(7000);
            Assert.Equal(IntPtr.Zero, X11.Find("忽略"));
            Assert.Equal("0", (string)Invitation("2")["status"]);
        }
    }
}
