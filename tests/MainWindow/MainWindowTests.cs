using GalviRia;
using GalviRia.Common;
using GalviRia.Common.HotRequestCommon;
using GalviRia.Forms;
using GalviRia.Hotupdate;
using GalviRia.UC;
using GalviRia.UpdateChecked;
using GalviRia.Util;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using PririVio.Model.EventModels;
using PririVio.Tests.Programs;
using GalviRia.Common.RequestArgs.outputArgs;
using PririVio.Utils.Events;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PririVio.Tests.MainWindow
{
    using Global = GalviRia.Common.Global;

    /// <summary>
    /// The main window's jobs: GalviRia started from Program.initEnterance with a stored auto-login
    /// against the server stand-in on a free port. The page's part is the browser stand-in's replay
    /// file (a new main browser per test, so its page loads again), its scripts land in the
    /// stand-in's log; dialogs are answered with their OK button. The page is never told loaded
    /// (CS_Main_asyncLoadData) here: the window's handler of a page load waits for that on a pool
    /// thread, then works on its window, which a test disposes (ProgramProcessTests has it).
    /// </summary>
    [Collection("GalviRia statics")]
    public class MainWindowTests : IDisposable
    {
        private readonly Process server;
        private readonly string data = Path.Combine(Path.GetTempPath(), "mainWindowTests" + Guid.NewGuid().ToString("N"));
        private readonly string url;
        private readonly string runnerConfig = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "config");
        private readonly Dictionary<string, string> savedFiles = new Dictionary<string, string>();
        private readonly ServerUrls urls;
        private readonly Form[] before = Application.OpenForms.Cast<Form>().ToArray();
        private readonly List<string> dialogs = new List<string>();
        private int replays;
        private int mainPageLoads;

        public MainWindowTests()
        {
            Directory.CreateDirectory(data);
            Environment.SetEnvironmentVariable("CEF_STUB_LOG", Path.Combine(data, "page.log"));
            server = ServerStandIn.Start(Path.Combine(data, "server"), out url);

            urls = new ServerUrls(url);
            ConstOperation.TEST_URL = url + "/web";
            foreach (string file in new[] { "login.ini", "default_browser.ini" })
            {
                string path = Path.Combine(runnerConfig, file);
                savedFiles[path] = File.Exists(path) ? File.ReadAllText(path) : null;
                File.Delete(path);
            }
            ToolUtils.saveLoginInfo("tester", "Test@1234", "true", "true", "true", "10001", "", "1", "");
            Global.loginout = null;
            Global.IsChromeBack = false;
            // as Program.Main does before the first window: the page addresses
            HotRequest.RequestHotMessage();
            Fresh<FrmMain>();
            typeof(ChromWeb).GetField("_lazyInstance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new Lazy<ChromWeb>(() =>
            {
                var web = (ChromWeb)Activator.CreateInstance(typeof(ChromWeb), true);
                // after the program's own handler of a finished load (it reaches for the main window)
                web.Chrome.LoadingStateChanged += (s, e) => { if (!e.IsLoading) Interlocked.Increment(ref mainPageLoads); };
                return web;
            }));
            Application.ThreadException += IgnoreThreadException;
        }

        public void Dispose()
        {
            Application.ThreadException -= IgnoreThreadException;
            foreach (Form form in Application.OpenForms.Cast<Form>().Except(before).Where(f => f is FrmMain || f is FrmLogin).ToList())
            {
                form.Dispose();
            }
            Fresh<FrmMain>();
            foreach (var saved in savedFiles)
            {
                if (saved.Value != null) File.WriteAllText(saved.Key, saved.Value);
                else File.Delete(saved.Key);
            }
            urls.Dispose();
            HotupdateManger.hotHostHtml = new PririVio.Model.UpdateModel.HotHostHtml();
            Environment.SetEnvironmentVariable("CEF_STUB_LOG", null);
            Environment.SetEnvironmentVariable("CEF_STUB_REPLAY", null);
            server.Kill();
            server.WaitForExit();
            Directory.Delete(data, true);
        }

        // the main window's Load handler logs the WPF tray's failure through Program's handler
        private static void IgnoreThreadException(object sender, ThreadExceptionEventArgs e)
        {
        }

        private static void Fresh<T>() where T : Form
        {
            typeof(T).GetField("Instance").SetValue(null, new Lazy<T>(() => (T)Activator.CreateInstance(typeof(T), true)));
            if (typeof(T) == typeof(FrmMain))
            {
                Fresh<FrmPicturePreview>();
                Fresh<FrmMessageCenter>();
            }
        }

        /// <summary>A call of the main page on its object ChromeMain</summary>
        private static JObject Page(string method, params object[] args) =>
            new JObject { ["browser"] = "index.html", ["object"] = "ChromeMain", ["method"] = method, ["args"] = new JArray(args) };

        /// <summary>The page calls the browser stand-in makes at the next page load</summary>
        private void Replay(params JObject[] calls)
        {
            string file = Path.Combine(data, "replay" + ++replays + ".json");
            File.WriteAllText(file, new JArray(calls).ToString());
            Environment.SetEnvironmentVariable("CEF_STUB_REPLAY", file);
        }

        /// <summary>
        /// Starts the program; once the main window is up, act runs on its thread, then the message
        /// loop ends. A failure inside act is thrown after the loop.
        /// </summary>
        private void Start(Action<FrmMain> act)
        {
            var answering = new System.Windows.Forms.Timer { Interval = 100 };
            answering.Tick += Answer;
            answering.Start();
            Exception failure = null;
            Thread starter = Thread.CurrentThread;
            EventHandler idle = null;
            idle = (s, e) =>
            {
                // Mono raises Idle on every thread that runs a message loop (a message box from the
                // page's thread too), and it may before the window is up
                FrmMain main = Application.OpenForms.Cast<Form>().Except(before).OfType<FrmMain>().LastOrDefault(f => f.Visible);
                if (Thread.CurrentThread != starter || main == null)
                {
                    return;
                }
                Application.Idle -= idle;
                try
                {
                    act(main);
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                Application.ExitThread();
            };
            Application.Idle += idle;
            typeof(FrmMain).Assembly.GetType("GalviRia.Program").GetMethod("initEnterance", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[0]);
            answering.Dispose();
            if (failure != null)
            {
                throw failure;
            }
        }

        /// <summary>Each modal dialog (a message box from any thread too) is answered once with OK, its text kept</summary>
        private void Answer(object sender, EventArgs e)
        {
            foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && f.DialogResult == DialogResult.None && !f.Disposing).ToList())
            {
                string text = dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(dialog) as string
                    ?? string.Join(" ", dialog.Controls.Cast<Control>().Select(c => c.Text).Where(t => t.Length > 0));
                if (!dialogs.Contains(text))
                {
                    dialogs.Add(text);
                    dialog.BeginInvoke(new Action(() => dialog.DialogResult = DialogResult.OK));
                }
            }
        }

        /// <summary>Keeps the message loop going until done holds (at most a minute)</summary>
        private static void WaitFor(Func<bool> done)
        {
            for (DateTime end = DateTime.Now.AddMinutes(1); !done() && DateTime.Now < end;)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        private string PageLog() => Read(Path.Combine(data, "page.log"));

        private string ServerLog() => Read(Path.Combine(data, "server", "server.log"));

        private static string Read(string path)
        {
            if (!File.Exists(path)) return "";
            using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
            {
                return reader.ReadToEnd();
            }
        }

        private static T Get<T>(object owner, string field) => (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);

        private static void Click(object owner, string handler, object sender = null) =>
            owner.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, new[] { sender, EventArgs.Empty });

        private static bool Same(Bitmap expected, Bitmap actual)
        {
            if (actual == null || actual.Size != expected.Size) return false;
            for (int x = 0; x < expected.Width; x++)
                for (int y = 0; y < expected.Height; y++)
                    if (expected.GetPixel(x, y) != actual.GetPixel(x, y)) return false;
            return true;
        }

        [Fact]
        public void PageLoad_ShowsTheUsersNameAndAvatarAndEndsTheLoadingPanel()
        {
            bool back = false;
            EventHelper.GetEvent<PubSubEvent<ChromeMainIsBack>>().Subscribe(x => back = true);
            Replay(Page("CS_Main_StopLoadding"));

            Start(main =>
            {
                Assert.Same(Get<Panel>(main, "panel_center"), ChromWeb.Instance.Chrome.Parent);
                PictureBox avatar = Get<PictureBox>(main, "pbUserImage");
                Label name = Get<Label>(Get<UCoptionUserInfo>(main, "uCUserInfo"), "lbName");
                using (var served = new Bitmap(Path.Combine(data, "server", "avatar", "10001.png")))
                {
                    WaitFor(() => back && name.Text.Length > 0 && Same(served, avatar.Image as Bitmap));
                    Assert.True(Same(served, avatar.Image as Bitmap), "the avatar shown is the server's");
                }
                Assert.Equal("测试用户", name.Text);
                Assert.False(main.pnlDragDrop.Visible);
                Assert.False(main.pb_loading.Visible);
            });

            Assert.True(back);
            Assert.Contains(" /global/user/getUserInfo -> 0", ServerLog());
        }

        [Fact]
        public void TopBar_ItsButtonsMenusAndThePagesCallsWorkOnTheWindow()
        {
            Replay(Page("CS_Main_ReceiveOranId", "1002", "2003", "1"),
                Page("Cs_Main_CustomeState", 2),
                Page("CS_Main_RefreshFlash"),
                Page("CS_Main_RefreshUserData"),
                Page("CS_Main_FlashPaste", true),
                Page("saveHeader", "{\"token\":\"t1\"}"),
                Page("CS_Main_log", "页面出错"),
                Page("CS_Main_GetPcVersion"));
            string index = url + "/web/index.html";

            Start(main =>
            {
                PictureBox status = Get<PictureBox>(main, "pbxAccountStatus");
                Image busy = Get<PictureBox>(main, "pbxbusy").Image;
                WaitFor(() => PageLog().Contains("return\t" + index + "\tCS_Main_GetPcVersion") && status.Visible && status.Image == busy);
                // the org and project switched to, the customer-service state, the account status (the server's, then the one chosen)
                Assert.Equal("1002", Global.orgid);
                Assert.Equal("2003", Global.loginout.data.projectId);
                Assert.Contains("\"orgid\":\"1002\",\"projectid\":\"2003\"", PririVio.SeqNlog.Logger.UserMsg);
                Assert.Equal("离线", Get<Label>(main, "labLinestate").Text);
                Assert.Same(busy, status.Image);
                Assert.True(main.FlashPaste);
                Click(main, "pnlAccountStatus_Click", Get<Label>(main, "label10"));
                Assert.Same(Get<PictureBox>(main, "pbxfree").Image, status.Image);

                // the more menu with the orgs the user manages, about, the full-text search
                Click(main, "pb_more_Click");
                Assert.True(main.panelMore.Visible);
                Assert.True(Get<Label>(main, "lblOrgInfo").Visible);
                Click(main, "menu_Click", Get<Label>(main, "label9"));
                Click(main, "LbFullSearch_Click");

                // restore and maximize (Main_Load maximized), close: hidden, the page told
                Size area = Screen.GetWorkingArea(main).Size;
                Click(main, "pb_max_Click");
                Assert.NotEqual(area, main.Size);
                Click(main, "pb_max_Click");
                Assert.Equal(area, main.Size);
                Click(main, "pb_close_Click");
                Assert.False(main.Visible);
                main.ShowMainFrm();

                // the refresh button reloads the page; its calls then switch to the back office and close what is open
                main.panelMore.Visible = main.dropPanel.Visible = true;
                Replay(Page("CS_Main_GetForegroundOrBackground", "{\"stage\":\"back\",\"permission\":\"true\"}"),
                    Page("CS_Main_SetGuidePage", "true"),
                    Page("CS_Main_WebChromClick", null),
                    Page("CS_Main_VisblePanel", ""));
                Click(main, "pb_refresh_Click");
                WaitFor(() => PageLog().Contains("return\t" + index + "\tCS_Main_VisblePanel"));
                Assert.Equal("  返回前台", Get<Label>(main, "lblSwitchBackground").Text);
                Assert.False(Get<Label>(main, "lbFullSearch").Visible);
                Assert.False(Get<Panel>(main, "panel7").Visible);
                Assert.False(main.panelMore.Visible);
                Assert.False(main.dropPanel.Visible);
            });

            string page = PageLog();
            string version = FileVersionInfo.GetVersionInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GalviRia.exe")).FileVersion;
            Assert.Contains("return\t" + index + "\tCS_Main_GetPcVersion {\"isSuccess\":true,\"result\":\"" + version + "\"}", page);
            Assert.Contains("exec\t" + url + "/web/internalMsg.html\tPC.getPCHeaders({\"token\":\"t1\"})", page);
            Assert.Contains("eval\t" + index + "\tPC.setVisibleGlobalSearch('{\"t1\":true,\"t2\":4}')", page);
            Assert.Contains("exec\t" + index + "\tPC.windowFocusListen('{\"isFocus\": \"false\",\"focusWindow\":\"1\"}');", page);
            Assert.Contains("exec\t" + index + "\tPC.handlerefresh('')", page);
            Assert.DoesNotContain("\tfail\t", page);
            Assert.Contains(dialogs, d => d.StartsWith("版本："));
            Assert.Contains(" /global/org/getOrgListByUserId -> 0", ServerLog());
            Assert.Contains("\"accountStatus\": \"0\"", Read(Path.Combine(data, "server", "state.json")));
        }

        /// <summary>A zip of one entry</summary>
        private static byte[] Zip(string entry, string text)
        {
            using (var memory = new MemoryStream())
            {
                using (var archive = new ZipArchive(memory, ZipArchiveMode.Create, true))
                using (var writer = new StreamWriter(archive.CreateEntry(entry).Open()))
                {
                    writer.Write(text);
                }
                return memory.ToArray();
            }
        }

        [Fact]
        public void UpdateChecks_TheNewerAddinAndClientAreDownloadedAndTheClientsHashMatchesTheOffer()
        {
            // the stand-in offers the versions of its state with the zips of its update folder: made here
            Directory.CreateDirectory(Path.Combine(data, "server", "update"));
            byte[] client = Zip("GalviRia.exe", "1.0.1"), addin = Zip("WordAddin/RdDmsDataCenterClient.exe", "1.0.1");
            File.WriteAllBytes(Path.Combine(data, "server", "update", "rdupdate.zip"), client);
            File.WriteAllBytes(Path.Combine(data, "server", "update", "xbupdate.zip"), addin);
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            var detection = new TimingDetection();
            try
            {
                // each round of RdUpdate (every 10 minutes) checks the add-in first
                detection.XbUpdate();
                Assert.Equal(addin, File.ReadAllBytes(Path.Combine(bin, "xbrl.zip")));

                // then the client: another version whose zip is not here yet is downloaded; in the
                // next round its hash matches the offer's and, with nothing open, editing or
                // transferring, the update dialog (WPF) is opened
                SelectVersionOutputArgs offer = ServerOperation.GetSystemUpdateVersion();
                Assert.Equal("1.0.1", offer.data.version);
                Assert.NotEqual(offer.data.HashCode, HashFileUtil.HashFile(Path.Combine(bin, "rdupdate.zip"), HashFileUtil.Md5Type));
                Assert.True(detection.DownFile(Path.Combine(bin, "rdupdate.zip"), offer.data.url));
                Assert.Equal(client, File.ReadAllBytes(Path.Combine(bin, "rdupdate.zip")));
                Assert.Equal(offer.data.HashCode, HashFileUtil.HashFile(Path.Combine(bin, "rdupdate.zip"), HashFileUtil.Md5Type));
                Assert.False(UpdateTimer.IsTimer);
            }
            finally
            {
                File.Delete(Path.Combine(bin, "xbrl.zip"));
                File.Delete(Path.Combine(bin, "rdupdate.zip"));
            }
        }

        [Fact]
        public void HotUpdate_ThePushedPackageIsLoadedAndHotReLoadLoadsThePageTheOpenplatformGives()
        {
            string hot = url + "/web/v2";
            Replay(Page("HotUpdateMessage", new JObject { ["clientType"] = 0, ["updateMode"] = 0, ["updateType"] = 0, ["packagePath"] = hot, ["pathTo"] = "home" }.ToString(Newtonsoft.Json.Formatting.None)));

            Start(main =>
            {
                WaitFor(() => PageLog().Contains("load\t" + hot + "/index.html#home"));
                // the page's reload (the refresh button), whose page asks for the hot reload
                Replay(new JObject { ["browser"] = "web/v2/index.html", ["object"] = "ChromeMain", ["method"] = "HotReLoad" });
                Click(main, "pb_refresh_Click");
                WaitFor(() => PageLog().Contains("return\t" + hot + "/index.html#home\tHotReLoad"));
                // HotReLoad's page load comes after it: the window must outlive its handler
                WaitFor(() => mainPageLoads == 4);
            });

            string[] loads = PageLog().Split('\n').Where(l => l.StartsWith("load\t") && l.Contains("index.html")).Select(l => l.Split('\t')[1]).ToArray();
            Assert.Equal(new[] { url + "/web/index.html", hot + "/index.html#home", hot + "/index.html#home", url + "/web/index.html" }, loads);
            // the start's request and HotReLoad's (the shipped profile "test": the page of test_url)
            Assert.Equal(2, ServerLog().Split('\n').Count(l => l.Contains(" /openplat/saas/client/manage/getRecentVersion -> 0")));
        }

        [Fact]
        public void OutsideLinks_TheUrlsReachTheOnlineBrowserAndAnEmptyOneIsRefused()
        {
            // an installed browser (App Paths), none chosen yet: the page is asked to let the user choose
            string browser = Path.Combine(data, "firefox");
            File.WriteAllText(browser, "");
            const string key = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\firefox.exe";
            using (RegistryKey installed = Registry.CurrentUser.CreateSubKey(key))
            {
                installed.SetValue("", browser);
            }
            Replay(Page("CS_Main_Surveytools", "https://example.test/survey"),
                Page("CS_Main_OpenInspect", "https://example.test/inspect"),
                Page("CS_Main_ExternalWeb", ""),
                Page("CS_Main_ExternalWeb", "example.test/web"));
            try
            {
                Start(main => WaitFor(() => PageLog().Split('\n').Count(l => l.StartsWith("return\t") && l.Contains("CS_Main_ExternalWeb")) == 2));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(key, false);
            }

            string[] asked = PageLog().Split('\n').Where(l => l.Contains("PC.cstojs_doLoadOnlineServer")).ToArray();
            Assert.Equal(3, asked.Length);
            Assert.Contains("\"url\":\"https://example.test/survey\"", asked[0]);
            Assert.Contains("\"url\":\"https://example.test/inspect\"", asked[1]);
            Assert.Contains("\"url\":\"https://example.test/web\"", asked[2]);
            Assert.All(asked, a => Assert.Contains("\"firefox\"", a));
            Assert.Equal(new[] { "URL不能为空！" }, dialogs);
        }
    }
}
