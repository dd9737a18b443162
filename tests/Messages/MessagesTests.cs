using GalviRia;
using GalviRia.Common;
using GalviRia.Extend;
using GalviRia.Extend.CatchScreen;
using GalviRia.Extend.CEF;
using GalviRia.Extend.ImagePreview;
using GalviRia.Forms;
using GalviRia.Module.filetrans.FileDownload;
using GalviRia.Module.msginfo;
using GalviRia.SystemSet;
using GalviRia.Util;
using Newtonsoft.Json.Linq;
using PririVio.Model.Dto;
using PririVio.WPF.Common;
using PririVio.Model;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

namespace PririVio.Tests.Messages
{
    using Global = GalviRia.Common.Global;

    /// <summary>
    /// The chat, message and tray jobs of the main window, each started by the call its page makes
    /// (or the window event its users use) in GalviRia started against the server stand-in.
    /// </summary>
    [Collection("GalviRia statics")]
    public class MessagesTests : IClassFixture<GalviRiaSession>
    {
        private readonly GalviRiaSession s;

        public MessagesTests(GalviRiaSession session)
        {
            s = session;
        }

        private static T Until<T>(Func<T> read, int timeout = 10000) => GalviRiaSession.Until(read, timeout);

        [Fact]
        public void ChatWindow_OpensFromTheMainPageAndItsPageDrivesIt()
        {
            int mark = s.Mark();
            FrmChatMsg chat = FrmChatMsg.Instance.Value;
            s.Page(() => ChromeMain.Instance.Value.windowStatusModify(WindowTypeEnum.chat, WindowTypeEnum.root, WindowStatusEnum.Show, "{\"width\":1200,\"height\":768}"));

            Assert.True(Until(() => s.UI(() => chat.Visible && chat.Width == 1200 && chat.Height == 768)));
            s.WaitFor(mark, "index.html", "PC.windowStatusListen('Show')");
            Assert.Equal(WindowStatusEnum.Show, s.Page(() => ChromeMain.Instance.Value.windowStatusQuery(WindowTypeEnum.chat, WindowTypeEnum.root)).result);

            // messages between the two pages
            s.Page(() => ChromeMain.Instance.Value.windowCommunicationDuct(WindowTypeEnum.root, WindowTypeEnum.chat, "{\"sessionId\":\"s1\"}"));
            s.WaitFor(mark, "chatFreeWindow.html", "PC.windowCommunicationListen('{\"sessionId\":\"s1\"}')");
            s.Page(() => MessageChat.Instance.Value.windowCommunicationDuct(WindowTypeEnum.chat, WindowTypeEnum.root, "{\"reply\":\"ok\"}"));
            s.WaitFor(mark, "index.html", "PC.windowCommunicationListen('{\"reply\":\"ok\"}')");
            s.Page(() => MessageChat.Instance.Value.sendMessage(new CEFMessage { targetWindow = "main", functionName = "openProject", payload = "{\"projectId\":\"2001\"}", isObject = true }));
            s.WaitFor(mark, "index.html", "PC.openProject({\"projectId\":\"2001\"});");

            // the chat page's window calls (without a window manager X keeps no maximized or
            // minimized state: the state the program records and tells the main page is read)
            MessageChat page = MessageChat.Instance.Value;
            Func<WindowStatusEnum> status = () => s.Page(() => ChromeMain.Instance.Value.windowStatusQuery(WindowTypeEnum.chat, WindowTypeEnum.root)).result;
            s.Page(() => page.windowStatusModify(WindowTypeEnum.chat, WindowTypeEnum.root, WindowStatusEnum.FULL_SCREEN, ""));
            Assert.Equal(WindowStatusEnum.Maximum, status());
            s.WaitFor(mark, "index.html", "PC.windowStatusListen('Maximum')");
            s.Page(() => page.windowStatusModify(WindowTypeEnum.chat, WindowTypeEnum.root, WindowStatusEnum.EXIT_FULL_SCREEN, ""));
            Assert.Equal(WindowStatusEnum.Normal, status());
            s.Page(() => page.windowStatusModify(WindowTypeEnum.chat, WindowTypeEnum.root, WindowStatusEnum.MIN, ""));
            Assert.Equal(WindowStatusEnum.Mini, status());
            s.WaitFor(mark, "index.html", "PC.windowStatusListen('Mini')");
            s.Page(() => page.windowStatusModify(WindowTypeEnum.chat, WindowTypeEnum.root, WindowStatusEnum.TOP, ""));
            Assert.Equal(WindowStatusEnum.Top, status());
            // the main page's cancel-top leaves the window where it is
            s.Page(() => ChromeMain.Instance.Value.windowStatusModify(WindowTypeEnum.chat, WindowTypeEnum.root, WindowStatusEnum.CancelTop, ""));
            Assert.Equal(WindowStatusEnum.Top, status());
            s.Page(() => page.noTop());
            Assert.False(s.UI(() => chat.TopMost));
            s.Page(() => page.windowPupo());
            Assert.True(Until(() => X11.Urgent(s.UI(() => chat.Handle))));
            s.UI(() => s.Main.Hide());
            s.Page(() => page.FrmMainTop());
            Assert.True(s.UI(() => s.Main.Visible));

            // SHOW from the chat page closes it (the page sends the state it leaves)
            s.Page(() => page.windowStatusModify(WindowTypeEnum.chat, WindowTypeEnum.root, WindowStatusEnum.SHOW, ""));
            Assert.True(Until(() => !s.UI(() => chat.Visible)));
            Assert.Equal(WindowStatusEnum.close, status());
        }

        [Fact]
        public void TrayMessages_UnreadSessionsBlinkTheTrayAndFlashTheWindowUntilRead()
        {
            FrmMain main = s.Main;
            // the tray icon stands without its WPF popup and menu
            Assert.NotNull(main.icon);
            string unread = "[{\"sessionId\":\"a\",\"sessionType\":\"1\",\"sessionName\":\"项目群\",\"unreadNum\":\"2\"},{\"sessionId\":\"b\",\"sessionType\":\"2\",\"unreadNum\":\"0\"}]";
            s.Page(() => ChromeMain.Instance.Value.CS_Main_TrayCommunicationDuct("{\"type\":\"0\",\"msgs\":" + unread + "}"));
            Assert.Equal(new[] { "a", "b" }, CachMessage.Instance.MessageList.Select(m => m.sessionId));
            Assert.True(Until(() => main.icon.TrayPopupCanShow));

            // a new message while the main window is not active flashes it
            X11.SetUrgent(s.UI(() => main.Handle), false);
            main.IsActivated = false;
            s.Page(() => ChromeMain.Instance.Value.CS_Main_TrayCommunicationDuct("{\"type\":\"1\",\"originWindow\":\"0\",\"hasAtSelf\":\"1\",\"msgs\":[{\"sessionId\":\"b\",\"sessionType\":\"2\",\"unreadNum\":\"1\"}]}"));
            Assert.Equal("1", CachMessage.Instance.MessageList.Single(m => m.sessionId == "b").unreadNum);
            Assert.True(Until(() => X11.Urgent(s.UI(() => main.Handle))));
            X11.SetUrgent(s.UI(() => main.Handle), false);
            s.Page(() => ChromeMain.Instance.Value.CS_Main_FlashWin("0"));
            Assert.True(Until(() => X11.Urgent(s.UI(() => main.Handle))));

            // the page takes the notice over, then gives it back
            s.Page(() => ChromeMain.Instance.Value.CS_Main_DisableNotify("true"));
            Assert.True(Until(() => !main.icon.TrayPopupCanShow));
            s.Page(() => ChromeMain.Instance.Value.CS_Main_DisableNotify("false"));
            Assert.True(Until(() => main.icon.TrayPopupCanShow));

            s.Page(() => ChromeMain.Instance.Value.UpdateIgnoreList("{\"data\":[\"b\"]}"));
            Assert.Equal(new[] { "b" }, Global.MessageConfig.IgnoreSessionIdList);

            // read: removed, the blinking stops
            s.Page(() => ChromeMain.Instance.Value.CS_Main_TrayCommunicationDuct("{\"type\":\"2\",\"removeSessionIds\":[\"a\",\"b\"]}"));
            Assert.Empty(CachMessage.Instance.MessageList);
            Assert.True(Until(() => !main.icon.TrayPopupCanShow));
            main.IsActivated = true;
        }

        [Fact]
        public void MessageCenter_TakesItsPushesIsReadiedByInitDataAndJumpsIntoTheMainPage()
        {
            int mark = s.Mark();
            s.Page(() => ChromeMain.Instance.Value.AppendMessage("{\"type\":\"4\",\"title\":\"审批通过\"}"));
            s.WaitFor(mark, "internalMsg.html", "PC.relyLogin(JSON.parse(\"{\\\"type\\\":\\\"4\\\",\\\"title\\\":\\\"审批通过\\\"}\"))");
            s.Page(() => MessageChat.Instance.Value.AppendMessage("{\"type\":\"6007\",\"mid\":\"m1\"}"));
            s.WaitFor(mark, "internalMsg.html", "PC.handleReadMsg(JSON.parse(\"{\\\"type\\\":\\\"6007\\\"");

            // initData for it: its page gets the data, its window is sized and made ready
            FrmMessageCenter center = FrmMessageCenter.Instance.Value;
            s.Page(() => ChromeMain.Instance.Value.sendMessage(new CEFMessage { targetWindow = "messageCenter", functionName = "initData", payload = "{\"orgId\":\"1001\"}", isObject = true }));
            s.WaitFor(mark, "internalMsg.html", "PC.initData({\"orgId\":\"1001\"});");
            Assert.True(Until(() => s.UI(() => center.MinimumSize == new Size(328, 480) && center.Enabled && center.ShowInTaskbar)));

            // its page's own calls
            object page = GalviRiaSession.PageObject(ChromWeb.Instance.MessageBrowser, "ChromeMain");
            s.UI(() => center.Show());
            s.Call(page, "Min");
            Assert.Equal(80, s.UI(() => center.Height));
            Thread.Sleep(150);
            s.Call(page, "Normal");
            Assert.Equal(440, s.UI(() => center.Height));
            Thread.Sleep(150);
            s.Call(page, "Close");
            Assert.False(s.UI(() => center.Visible));
            s.UI(() => s.Main.Hide());
            foreach (var jump in new[] { ("logLocation", "PC.logPosition("), ("taskLocation", "PC.locationTask("), ("locationDetails", "PC.lookDetailApp("),
                ("locationDetailsUrl", "PC.lookDetailApp("), ("locationFile", "PC.locationFileHandle("), ("showUnlockFile", "PC.lookUnlockDetailsHandle(") })
            {
                Thread.Sleep(150);
                int before = s.Mark();
                s.Call(page, jump.Item1, "{\"id\":7}");
                s.WaitFor(before, "index.html", jump.Item2 + "JSON.parse(\"{\\\"id\\\":7}\"))");
            }
            Assert.True(s.UI(() => s.Main.Visible));
            Thread.Sleep(150);
            s.Call(page, "realNameAuthHandle");
            s.WaitFor(mark, "index.html", "PC.realNameAuthHandle()");
            // statistics are not held back by the 100 ms between clicks
            int points = s.Mark();
            s.Call(page, "buryingPoint", "{\"a\":1}");
            s.Call(page, "buryingPoint", "{\"a\":2}");
            Assert.Equal(2, Until(() => s.Scripts(points, "index.html").Count(x => x.StartsWith("PC.handlePCBurring(")) == 2 ? 2 : 0));
        }

        [Fact]
        public void PicturePreview_OpensOnInitDataAndSavesThePictureTheServerServes()
        {
            int mark = s.Mark();
            FrmPicturePreview preview = FrmPicturePreview.Instance.Value;
            s.Page(() => MessageChat.Instance.Value.sendMessage(new CEFMessage { targetWindow = "imagePreview", functionName = "initData", payload = "{\"index\":0}", isObject = true }));
            s.WaitFor(mark, "imChatPhotoPreview.html", "PC.initData({\"index\":0});");
            Assert.True(Until(() => s.UI(() => preview.Visible)));

            var page = (ImagePreviewInteraction)GalviRiaSession.PageObject(ChromWeb.Instance.ImagePrivew, "ChromeMain");
            s.Page(() => page.SetTitle("10001.png"));
            Assert.Equal("10001.png", s.UI(() => preview.Text));
            Assert.False(s.Page(() => page.CS_Mian_ChatWindowVisible()).result);

            // download: the save dialog answered, the picture fetched from the server
            string saved = Path.Combine(s.Data, "下载的图片.png");
            var download = Task.Run(() => page.DownloadImage(new Datas { url = s.Url + "/avatar/10001.png" }));
            Form dialog = s.Window("另存为");
            Assert.Equal("10001.png", s.UI(() => dialog.Controls.OfType<ComboBox>().Last(c => c.GetType() == typeof(ComboBox)).Text));
            GalviRiaSession.Answer(dialog, saved);
            Assert.True(download.Wait(10000));
            Assert.Equal(File.ReadAllBytes(Path.Combine(s.Data, "avatar", "10001.png")), File.ReadAllBytes(saved));

            Thread.Sleep(150);
            s.Page(() => page.Close());
            Assert.False(s.UI(() => preview.Visible));
        }

        [Fact]
        public void Clipboard_ThePageReadsWhatIsCopiedAndFilesCopiedElsewhereReachIt()
        {
            string file = Path.Combine(s.Data, "底稿.txt");
            File.WriteAllText(file, "abc");
            ChromeMain main = ChromeMain.Instance.Value;
            int mark = s.Mark();
            s.UI(() => Clipboard.SetText("复制的文字"));
            s.WaitFor(mark, "index.html", "cstojs_chageCopyType('none')");
            Assert.True(s.Page(() => main.CS_Main_ClipBoardHasValue()).result);

            // files copied in another program (a file list as Windows hands it): the clipboard
            // listener's update reaches the page and the record keeps them
            mark = s.Mark();
            s.UI(() => Clipboard.SetData(DataFormats.FileDrop, new[] { file }));
            s.WaitFor(mark, "index.html", "cstojs_chageCopyType('outer')");
            var record = s.Page(() => main.CS_Main_ClipboardRecord()).result;
            Assert.True(record.hasResult);
            Assert.Equal(new[] { file }, record.files);
            Assert.True(s.Page(() => main.CS_Main_CleanClipboardRecord()).result);
            Assert.False(s.Page(() => main.CS_Main_ClipboardRecord()).result.hasResult);

            // the page reads the first file copied (Mono's clipboard gives its own file list form)
            s.UI(() => Clipboard.SetFileDropList(new StringCollection { file }));
            var read = s.Page(() => main.CS_Main_ReadFileByClipboard(100)).result;
            Assert.Equal(ReadFileByClipboardResultModel.ReadState.success, read.state);
            Assert.Equal("abc", Encoding.UTF8.GetString(Convert.FromBase64String(read.data)));
            Assert.Equal(ReadFileByClipboardResultModel.ReadState.overSize, s.Page(() => main.CS_Main_ReadFileByClipboard(2)).result.state);
            s.UI(() => Clipboard.SetData(DataFormats.FileDrop, new StringCollection()));
            Assert.Equal(ReadFileByClipboardResultModel.ReadState.noFile, s.Page(() => main.CS_Main_ReadFileByClipboard(100)).result.state);

            // the page's copy, cut and paste keys reach the field that has the focus
            Form form = null;
            TextBox from = null, to = null;
            s.UI(() =>
            {
                form = new Form { Text = "键入" };
                from = new TextBox { Text = "源文字" };
                to = new TextBox { Top = 40 };
                form.Controls.Add(from);
                form.Controls.Add(to);
                form.Show();
                form.Activate();
                from.Focus();
                from.SelectAll();
            });
            // Keys pressed into a window on a display shared with windows shown before: a key that
            // reaches the field without its Ctrl (another window took the keyboard meanwhile) is
            // pressed again, the field as it was.
            IntPtr typing = s.UI(() => form.Handle);
            Func<TextBox, string, Action, Func<bool>, bool> keys = (field, text, press, done) =>
            {
                for (int attempt = 0; attempt < 3; attempt++)
                {
                    s.UI(() => { field.Text = text; field.Focus(); field.SelectAll(); });
                    Until(() => X11.Focus(typing) && Settled(typing));
                    s.UI(() => field.SelectAll());
                    s.Page(press);
                    if (Until(() => s.UI(done), 3000)) return true;
                }
                return false;
            };
            Assert.True(keys(from, "源文字", () => MessageChat.Instance.Value.CS_Main_CtrlC(), () => Clipboard.GetText() == "源文字"));
            Assert.True(keys(from, "源文字", () => main.CS_Main_CtrlX(), () => from.Text == "" && Clipboard.GetText() == "源文字"));
            Assert.True(keys(to, "", () => main.CS_Main_CtrlV(), () => to.Text == "源文字"));
            s.UI(() => form.Dispose());
        }

        private static bool Settled(IntPtr window)
        {
            Thread.Sleep(500);
            return X11.HasFocus(window);
        }

        [Fact]
        public void HotKeys_TheUsersKeysAreRegisteredAndTheSearchKeyOpensTheSearch()
        {
            // the page has loaded: the keys come from the user's settings on the server
            s.Page(() => ChromeMain.Instance.Value.CS_Main_StopLoadding());
            Label search = GalviRiaSession.Get<Label>(s.Main, "lbFullSearch");
            Assert.Equal("    搜索 (Ctrl+Shift+F)", Until(() => s.UI(() => search.Text)));
            Assert.Equal(new[] { "Ctrl", "Shift", "A" }, s.Page(() => ChromeMain.Instance.Value.CS_Main_GetShortCutMap()).result["CatchScreen"]);

            s.Main.IsActivated = true;
            int mark = s.Mark();
            GalviRiaSession.Press(Keys.ControlKey, Keys.ShiftKey, Keys.F);
            s.WaitFor(mark, "index.html", "PC.setVisibleGlobalSearch('{\"t1\":true,\"t2\":4}')");

            // a key another window holds: the conflict prompt
            Form other = null;
            s.UI(() => { other = new Form(); other.Show(); });
            HotKey.UnregisterHotKey(s.UI(() => s.Main.Handle), HotKey.SendProjectChat);
            Assert.True(HotKey.RegisterHotKey(s.UI(() => other.Handle), 1, KeyModifiers.Ctrl | KeyModifiers.Shift, Keys.Z));
            var setUp = Task.Run(() => ChromeMain.Instance.Value.CS_Main_StopLoadding());
            Form prompt = s.Window("热键冲突");
            Assert.Equal("检测到你有热键被占用", ((FrmMessageBox)prompt).Content);
            prompt.Invoke(new Action(() => GalviRiaSession.Get<Button>(prompt, "bt_no").PerformClick()));
            Assert.True(setUp.Wait(10000));
            s.UI(() => other.Dispose());
        }

        [Fact]
        public void Settings_SavedToTheServerAreReadBackAndTheNewSearchKeyWorks()
        {
            var manage = new SystemSetManage();
            SystemSetInfo info = s.Page(() => manage.GetConfig());
            Assert.Equal("1+F", info.GloablSearch);
            Assert.True(info.FileUnLockNotify);
            info.GloablSearch = "2+S";
            info.FileUnLockNotify = false;
            s.Page(() => manage.SaveConfig(info));
            try
            {
                JToken saved = s.State()["users"][0]["settings"];
                Assert.Equal("2+S", (string)saved["globalSearch"]);
                Assert.Equal(0, (int)saved["fileUnlockReminder"]);
                Assert.Equal("    搜索 (Alt+S)", s.UI(() => GalviRiaSession.Get<Label>(s.Main, "lbFullSearch").Text));
                SystemSetInfo back = s.Page(() => manage.GetConfig());
                Assert.Equal("2+S", back.GloablSearch);
                Assert.False(back.FileUnLockNotify);

                // leaving the settings registers the keys again, from the server
                s.Page(() => manage.CloseBefore());
                s.Main.IsActivated = true;
                int mark = s.Mark();
                GalviRiaSession.Press(Keys.Menu, Keys.S);
                s.WaitFor(mark, "index.html", "PC.setVisibleGlobalSearch(");
            }
            finally
            {
                info.GloablSearch = "1+F";
                info.FileUnLockNotify = true;
                s.Page(() => manage.SaveConfig(info));
                s.Page(() => manage.CloseBefore());
            }
        }

        [Fact]
        public void Screenshot_TheToolStartsTheHiddenWindowComesBackAndNoPictureReachesNoPage()
        {
            // The tool's stand-in goes where the code starts it, the install folder being the
            // runner's; Mono's clipboard carries no picture between processes: the capture ends
            // without one.
            string tool = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "tools", "CatchScreen.exe");
            Directory.CreateDirectory(Path.GetDirectoryName(tool));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "bin", "tools", "CatchScreen.exe"), tool, true);
            File.Delete("CatchScreen.log");
            int mark = s.Mark();
            s.Page(() => ChromeMain.Instance.Value.CS_Main_CatchScreen(CatchType.Hide));
            Assert.Single(File.ReadAllLines("CatchScreen.log"));
            File.Delete("CatchScreen.log");
            Assert.True(s.UI(() => s.Main.Visible && s.Main.Enabled));
            // with the main window in the tray and no chat window open, the tool starts all the same
            // (a capture right after the last one is taken for the same key press)
            Thread.Sleep(500);
            s.UI(() => s.Main.Visible = false);
            try
            {
                s.Page(() => ChromeMain.Instance.Value.CS_Main_CatchScreen(CatchType.Hide));
                Assert.Single(File.ReadAllLines("CatchScreen.log"));
                File.Delete("CatchScreen.log");
            }
            finally
            {
                s.UI(() => s.Main.Visible = true);
            }
            s.Page(() => MessageChat.Instance.Value.CS_Main_CatchScreen(CatchType.Normal));
            Thread.Sleep(500);
            Assert.DoesNotContain(s.Scripts(mark, ".html"), x => x.Contains("pcScreenShots"));
        }

        [Fact]
        public void Proxy_SetInTheLoginWindowIsSavedReadBackAndCarriesRequestsAndDownloads()
        {
            string config = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "config", "proxy.ini");
            string savedConfig = File.Exists(config) ? File.ReadAllText(config) : null;
            int port = new Uri(s.Url).Port;
            // a host name only the proxy knows: a request reaching the server went through it
            string byProxy = "http://galviria.test:" + port;
            FrmLogin login = null;
            using (var proxy = new TestProxy(port))
            {
                try
                {
                    login = s.UI(() => { var window = new FrmLogin(); window.Show(); return window; });
                    s.Main.BeginInvoke(new Action(() => GalviRiaSession.Click(login, "proxy_Click")));
                    Form settings = s.Window("代理设置");
                    s.UI(() =>
                    {
                        GalviRiaSession.Get<CheckBox>(settings, "checkBox_Proxy").Checked = true;
                        GalviRiaSession.Click(settings, "checkBox_Proxy_Click");
                        GalviRiaSession.Get<TextBox>(settings, "txt_address").Text = "127.0.0.1";
                        GalviRiaSession.Get<TextBox>(settings, "txt_port").Text = proxy.Port.ToString();
                        GalviRiaSession.Get<TextBox>(settings, "txt_name").Text = "代理 用户";
                        GalviRiaSession.Click(settings, "btn_test_Click");
                    });
                    Assert.Equal("测试已通过", Until(() => s.UI(() => GalviRiaSession.Get<Label>(settings, "msg_test").Text == "测试已通过" ? "测试已通过" : null)));
                    s.UI(() => GalviRiaSession.Click(settings, "btn_ok_Click"));
                    Assert.Equal("代理使用中", s.UI(() => login.proxy.Text));

                    // the next start reads it back
                    FrmProxy.isOpenProxy = false;
                    FrmProxy.Proxy_Port = "";
                    FrmProxy.Proxy_Name = "";
                    Global.proxy = null;
                    Global.initAllLocalDirs();
                    Assert.True(FrmProxy.isOpenProxy);
                    Assert.Equal(proxy.Port, Global.proxy.Address.Port);
                    Assert.Equal("代理 用户", FrmProxy.Proxy_Name);

                    ConstOperation.SYS_URL = byProxy;
                    Assert.Equal("0", ToolUtils.getJson(ServerOperation.GetUserInfo(), ConstOperation.KeyOfCode));
                    Assert.Contains("POST " + byProxy + "/global/user/getUserInfo", proxy.Requests);
                    // a picture saved from the preview comes through it too
                    var page = (ImagePreviewInteraction)GalviRiaSession.PageObject(ChromWeb.Instance.ImagePrivew, "ChromeMain");
                    string saved = Path.Combine(s.Data, "经代理.png");
                    var download = Task.Run(() => page.DownloadImage(new Datas { url = byProxy + "/avatar/10001.png" }));
                    GalviRiaSession.Answer(s.Window("另存为"), saved);
                    Assert.True(download.Wait(10000));
                    Assert.Equal(File.ReadAllBytes(Path.Combine(s.Data, "avatar", "10001.png")), File.ReadAllBytes(saved));
                    Assert.Contains("GET " + byProxy + "/avatar/10001.png", proxy.Requests);
                }
                finally
                {
                    ConstOperation.SYS_URL = s.Url;
                    FrmProxy.isOpenProxy = false;
                    FrmProxy.Proxy_Name = "";
                    Global.proxy = null;
                    if (savedConfig != null) File.WriteAllText(config, savedConfig);
                    else File.Delete(config);
                    s.UI(() =>
                    {
                        login?.Dispose();
                        FrmProxy.GetInstance().Dispose();
                    });
                    typeof(FrmProxy).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
                }
            }
        }
    }

    /// <summary>
    /// An HTTP proxy on a free port: it notes each request line, answers the proxy test page
    /// itself and hands requests for galviria.test on to the server on the given port.
    /// </summary>
    internal sealed class TestProxy : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly int serverPort;
        public readonly List<string> Requests = new List<string>();

        public TestProxy(int serverPort)
        {
            this.serverPort = serverPort;
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        new Thread(() => Serve(client)) { IsBackground = true }.Start();
                    }
                }
                catch (Exception)
                {
                    // stopped
                }
            }) { IsBackground = true }.Start();
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                var head = new List<string>();
                for (string line = ReadLine(stream); !string.IsNullOrEmpty(line); line = ReadLine(stream))
                {
                    head.Add(line);
                }
                if (head.Count == 0) return;
                string[] request = head[0].Split(' ');
                lock (Requests) Requests.Add(request[0] + " " + request[1]);
                int length = head.Where(h => h.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)).Select(h => int.Parse(h.Substring(15).Trim())).FirstOrDefault();
                byte[] body = new byte[length];
                for (int read = 0; read < length;) read += stream.Read(body, read, length - read);
                var target = new Uri(request[1]);
                byte[] answer;
                if (target.Host == "galviria.test")
                {
                    using (var server = new TcpClient("127.0.0.1", serverPort))
                    using (NetworkStream up = server.GetStream())
                    {
                        var forward = new StringBuilder(request[0] + " " + target.PathAndQuery + " HTTP/1.1\r\n");
                        foreach (string h in head.Skip(1).Where(h => !h.StartsWith("Host:", StringComparison.OrdinalIgnoreCase) && !h.Contains("Connection:")))
                            forward.Append(h + "\r\n");
                        forward.Append("Host: 127.0.0.1:" + serverPort + "\r\nConnection: close\r\n\r\n");
                        byte[] bytes = Encoding.ASCII.GetBytes(forward.ToString());
                        up.Write(bytes, 0, bytes.Length);
                        up.Write(body, 0, body.Length);
                        var all = new MemoryStream();
                        up.CopyTo(all);
                        answer = all.ToArray();
                    }
                }
                else
                {
                    byte[] page = Encoding.UTF8.GetBytes("<html>示例科技</html>");
                    answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/html; charset=utf-8\r\nContent-Length: " + page.Length + "\r\nConnection: close\r\n\r\n").Concat(page).ToArray();
                }
                stream.Write(answer, 0, answer.Length);
            }
        }

        private static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            for (int b = stream.ReadByte(); b >= 0 && b != '\n'; b = stream.ReadByte())
            {
                if (b != '\r') line.Append((char)b);
            }
            return line.ToString();
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }

    /// <summary>
    /// Window manager hints as X keeps them (the Windows API stand-in flashes a window by its
    /// urgency hint).
    /// </summary>
    internal static class X11
    {
        [DllImport("libX11.so.6")] private static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11.so.6")] private static extern int XCloseDisplay(IntPtr display);
        [DllImport("libX11.so.6")] private static extern IntPtr XGetWMHints(IntPtr display, IntPtr window);
        [DllImport("libX11.so.6")] private static extern int XFree(IntPtr data);
        [DllImport("libX11.so.6")] private static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out uint count);

        /// <summary>Whether the top-level window of a Mono window handle has the urgency hint.</summary>
        public static bool Urgent(IntPtr handle)
        {
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            try
            {
                IntPtr window = handle;
                while (XQueryTree(display, window, out IntPtr root, out IntPtr parent, out IntPtr children, out uint count) != 0)
                {
                    if (children != IntPtr.Zero) XFree(children);
                    if (parent == IntPtr.Zero || parent == root) break;
                    window = parent;
                }
                IntPtr hints = XGetWMHints(display, window);
                bool urgent = hints != IntPtr.Zero && (Marshal.ReadInt64(hints) & (1L << 8)) != 0;
                if (hints != IntPtr.Zero) XFree(hints);
                return urgent;
            }
            finally
            {
                XCloseDisplay(display);
            }
        }

        [DllImport("libX11.so.6")] private static extern int XSetInputFocus(IntPtr display, IntPtr window, int revertTo, IntPtr time);
        [DllImport("libX11.so.6")] private static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport("libX11.so.6")] private static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
        [DllImport("libX11.so.6")] private static extern int XGetWindowProperty(IntPtr display, IntPtr window, IntPtr property, IntPtr offset, IntPtr length, bool delete, IntPtr type,
            out IntPtr actualType, out int format, out IntPtr items, out IntPtr after, out IntPtr data);
        [DllImport("libX11.so.6")] private static extern int XGetGeometry(IntPtr display, IntPtr window, out IntPtr root, out int x, out int y, out uint width, out uint height, out uint border, out uint depth);
        [DllImport("libX11.so.6")] private static extern bool XTranslateCoordinates(IntPtr display, IntPtr from, IntPtr to, int x, int y, out int toX, out int toY, out IntPtr child);
        [DllImport("libX11.so.6")] private static extern int XSync(IntPtr display, bool discard);
        [DllImport("libX11.so.6")] private static extern IntPtr XSetErrorHandler(IntPtr handler);

        private delegate int ErrorHandler(IntPtr display, IntPtr error);
        // windows of another program come and go: a request on a gone one is ignored, not fatal
        private static readonly ErrorHandler ignore = (display, error) => 0;
        private static readonly object xLock = new object();

        private static T OnDisplay<T>(Func<IntPtr, T> work)
        {
            lock (xLock)
            {
                IntPtr display = XOpenDisplay(IntPtr.Zero);
                IntPtr previous = XSetErrorHandler(Marshal.GetFunctionPointerForDelegate(ignore));
                try
                {
                    T result = work(display);
                    XSync(display, false);
                    return result;
                }
                finally
                {
                    XSetErrorHandler(previous);
                    XCloseDisplay(display);
                }
            }
        }

        private static string Name(IntPtr display, IntPtr window)
        {
            foreach (string property in new[] { "_NET_WM_NAME", "WM_NAME" })
            {
                if (XGetWindowProperty(display, window, XInternAtom(display, property, false), IntPtr.Zero, (IntPtr)1024, false, IntPtr.Zero,
                    out IntPtr type, out int format, out IntPtr items, out IntPtr after, out IntPtr data) == 0 && data != IntPtr.Zero)
                {
                    byte[] bytes = new byte[items.ToInt32()];
                    Marshal.Copy(data, bytes, 0, bytes.Length);
                    XFree(data);
                    if (bytes.Length > 0) return Encoding.UTF8.GetString(bytes);
                }
            }
            return null;
        }

        /// <summary>The window (of any program on the display) with this name, or zero.</summary>
        public static IntPtr Find(string name) => OnDisplay(display =>
        {
            var stack = new Stack<IntPtr>();
            stack.Push(XDefaultRootWindow(display));
            while (stack.Count > 0)
            {
                IntPtr window = stack.Pop();
                if (Name(display, window) == name) return window;
                if (XQueryTree(display, window, out IntPtr root, out IntPtr parent, out IntPtr children, out uint count) != 0 && children != IntPtr.Zero)
                {
                    for (int i = 0; i < count; i++) stack.Push(Marshal.ReadIntPtr(children, i * IntPtr.Size));
                    XFree(children);
                }
            }
            return IntPtr.Zero;
        });

        [DllImport("libX11.so.6")] private static extern int XGetInputFocus(IntPtr display, out IntPtr focus, out int revertTo);

        public static bool HasFocus(IntPtr handle) => OnDisplay(display => XGetInputFocus(display, out IntPtr focus, out int revertTo) != 0 && focus == handle);

        /// <summary>Gives the keyboard to a window, as a click into it would; whether it has it.</summary>
        public static bool Focus(IntPtr handle) => OnDisplay(display =>
        {
            XSetInputFocus(display, handle, 2, IntPtr.Zero);
            XSync(display, false);
            XGetInputFocus(display, out IntPtr focus, out int revertTo);
            return focus == handle;
        });

        [DllImport("libX11.so.6")] private static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, long[] xevent);

        /// <summary>A left click in the middle of the window, sent to it (whatever lies over it).</summary>
        public static void Click(IntPtr window) => OnDisplay(display =>
        {
            // a control's named window holds its client window, which takes the clicks
            if (XQueryTree(display, window, out IntPtr top, out IntPtr parent, out IntPtr children, out uint count) != 0 && children != IntPtr.Zero)
            {
                if (count > 0) window = Marshal.ReadIntPtr(children, 0);
                XFree(children);
            }
            XGetGeometry(display, window, out IntPtr root, out int x, out int y, out uint width, out uint height, out uint border, out uint depth);
            XTranslateCoordinates(display, window, root, (int)width / 2, (int)height / 2, out int atX, out int atY, out IntPtr child);
            foreach (int type in new[] { 4, 5 })
            {
                // XButtonEvent: type, serial, send_event, display, window, root, subwindow, time,
                // x, y, x_root, y_root, state, button, same_screen
                var xevent = new long[24];
                xevent[0] = type;
                xevent[4] = window.ToInt64();
                xevent[5] = root.ToInt64();
                xevent[8] = ((long)(height / 2) << 32) | (width / 2);
                xevent[9] = ((long)atY << 32) | (uint)atX;
                xevent[10] = ((long)1 << 32) | (type == 5 ? 1L << 8 : 0);
                xevent[11] = 1;
                XSendEvent(display, window, false, (IntPtr)(type == 4 ? 1 << 2 : 1 << 3), xevent);
            }
            return 0;
        });

        [StructLayout(LayoutKind.Sequential)]
        private struct FLASHWINFO { public uint cbSize; public IntPtr hwnd; public uint dwFlags; public uint uCount; public uint dwTimeout; }

        [DllImport("user32.dll")] private static extern bool FlashWindowEx(ref FLASHWINFO info);

        /// <summary>Flashes the window (or stops it) through the Windows API stand-in.</summary>
        public static void SetUrgent(IntPtr handle, bool urgent)
        {
            var info = new FLASHWINFO { hwnd = handle, dwFlags = urgent ? 3u : 0u };
            info.cbSize = (uint)Marshal.SizeOf(info);
            FlashWindowEx(ref info);
        }
    }
}
