using GalviRia;
using GalviRia.Common;
using GalviRia.Common.RequestArgs.inputArgs;
using GalviRia.Forms;
using GalviRia.Util;
using Newtonsoft.Json.Linq;
using PririVio.Tests.Programs;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PririVio.Tests.Start
{
    using Global = GalviRia.Common.Global;

    /// <summary>
    /// GalviRia's start (Program's entrances) against the server stand-in started on a free port:
    /// each start runs its message loop until the first window is up, then the test reads it.
    /// </summary>
    [Collection("GalviRia statics")]
    public class StartTests : IDisposable
    {
        private readonly Process server;
        private readonly string data = Path.Combine(Path.GetTempPath(), "startTests" + Guid.NewGuid().ToString("N"));
        private readonly string url;
        // The login record lies beside the running program (the test runner): kept and put back.
        private readonly string loginIni = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "config", "login.ini");
        private readonly string savedLoginIni;
        private readonly ServerUrls urls;
        private readonly Form[] before = Application.OpenForms.Cast<Form>().ToArray();

        public StartTests()
        {
            server = ServerStandIn.Start(data, out url);

            // The shipped config names the usual port: this run's server goes in its place.
            urls = new ServerUrls(url);
            savedLoginIni = File.Exists(loginIni) ? File.ReadAllText(loginIni) : null;
            File.Delete(loginIni);
            Global.loginout = null;
            Global.WakeUpArgs = null;
            Global.WakeUpDownloadFiles = null;
            Fresh<FrmMain>();
            Application.ThreadException += IgnoreThreadException;
        }

        public void Dispose()
        {
            Application.ThreadException -= IgnoreThreadException;
            // The start's own windows; the main window's helper windows are singletons the next start reuses.
            foreach (Form form in Application.OpenForms.Cast<Form>().Except(before).Where(f => f is FrmMain || f is FrmLogin).ToList())
            {
                form.Dispose();
            }
            Fresh<FrmMain>();
            if (savedLoginIni != null) File.WriteAllText(loginIni, savedLoginIni);
            else File.Delete(loginIni);
            urls.Dispose();
            server.Kill();
            server.WaitForExit();
            Directory.Delete(data, true);
        }

        // Program.Main hands UI-thread exceptions to its logger; under Mono the main window's Load
        // handler is one of them (it names the WPF transfer window).
        private static void IgnoreThreadException(object sender, ThreadExceptionEventArgs e)
        {
        }

        /// <summary>
        /// Runs one of Program's entrances; when its first window is up, act on it, then end the loop.
        /// Gives the window that is visible at the end; a failure inside act is thrown after the loop.
        /// </summary>
        private Form Start(string entrance, object[] args, Action<Form> act = null)
        {
            Form shown = null;
            Exception failure = null;
            EventHandler idle = null;
            idle = (s, e) =>
            {
                Application.Idle -= idle;
                try
                {
                    act?.Invoke(Visible());
                    shown = Visible();
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                Application.ExitThread();
            };
            Application.Idle += idle;
            try
            {
                typeof(FrmMain).Assembly.GetType("GalviRia.Program").GetMethod(entrance, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
            if (failure != null)
            {
                throw failure;
            }
            return shown;
        }

        // Only the windows this test's start opened (earlier tests may leave theirs open).
        private Form Visible() => Application.OpenForms.Cast<Form>().Except(before).Last(f => f.Visible && (f is FrmMain || f is FrmLogin));

        // A new main window, and new helper windows for its Shown handler (ending a start's loop closes the last ones).
        private static void Fresh<T>() where T : Form
        {
            typeof(T).GetField("Instance").SetValue(null, new Lazy<T>(() => (T)Activator.CreateInstance(typeof(T), true)));
            if (typeof(T) == typeof(FrmMain))
            {
                Fresh<FrmPicturePreview>();
                Fresh<FrmMessageCenter>();
            }
        }

        private static T Get<T>(Form form, string field) => (T)form.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

        private static void Click(Form form, string handler) =>
            form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });

        private string Post(string path, JObject body)
        {
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                return Encoding.UTF8.GetString(client.UploadData(url + path, Encoding.UTF8.GetBytes(body.ToString())));
            }
        }

        private static void Remember(string password, string firstLoginTime, string autoLoginType = "1", string token = "")
        {
            ToolUtils.saveLoginInfo("tester", password, "true", "true", "true", "10001", token, autoLoginType, firstLoginTime);
        }

        private static string TokenWorks(string token) =>
            ToolUtils.getJson(ServerOperation.GetUserInfoByToken(token), ConstOperation.KeyOfCode);

        [Fact]
        public void FirstStart_PasswordLoginOpensTheMainWindow()
        {
            Form shown = Start("initEnterance", new object[0], login =>
            {
                Assert.IsType<FrmLogin>(login);
                Get<TextBox>(login, "txt_user").Text = "tester";
                Get<TextBox>(login, "txt_pwd").Text = "Test@1234";
                Get<CheckBox>(login, "cb_autologin").Checked = true;
                Click(login, "btn_login_Click");
            });

            Assert.IsType<FrmMain>(shown);
            Assert.Equal("10001", ((FrmMain)shown).main_userId);
            Assert.Equal(ServerResultCodes.C0, TokenWorks(ConstOperation.ParaTokenValue));
            string[] saved = ToolUtils.getLoginInfo(null);
            Assert.Equal(new[] { "tester", "Test@1234", "true", "true" }, saved.Take(4));
            Assert.Equal("1", saved[5]);
        }

        [Fact]
        public void SmsLogin_TheCodeTheServerSentLogsIn()
        {
            string[] areaCodes = null;
            string sentMessage = null, wrongCodeMessage = null;
            bool sendAgainEnabled = true;
            Form shown = Start("initEnterance", new object[0], login =>
            {
                areaCodes = Get<ComboBox>(login, "cmb_area").Items.Cast<string>().ToArray();
                Click(login, "lk_sms_Click");
                Get<TextBox>(login, "txt_mobile").Text = "13800000000";
                Click(login, "btn_getcode_Click");
                sentMessage = Get<Label>(login, "lb_msg").Text;
                sendAgainEnabled = Get<Button>(login, "btn_getcode").Enabled;
                string code = (string)JObject.Parse(Post("/_stub/smsCode", new JObject { ["mobile"] = "13800000000" }))["data"];
                Get<TextBox>(login, "txt_code").Text = code == "000000" ? "111111" : "000000";
                Click(login, "btn_smslogin_Click");
                wrongCodeMessage = Get<Label>(login, "lb_msg").Text;
                Get<TextBox>(login, "txt_code").Text = code;
                Click(login, "btn_smslogin_Click");
            });

            Assert.Equal(new[] { "86", "852", "853", "886" }, areaCodes);
            Assert.Equal("验证码已发送", sentMessage);
            Assert.False(sendAgainEnabled);
            Assert.Equal("验证码错误或已过期", wrongCodeMessage);
            Assert.IsType<FrmMain>(shown);
            Assert.Equal("10001", Global.LoginUserId);
            Assert.Equal(ServerResultCodes.C0, TokenWorks(ConstOperation.ParaTokenValue));
            Assert.Equal("2", ToolUtils.getLoginInfo("13800000000")[5]);
        }

        [Fact]
        public void QrLogin_LogsInOnceAPhoneConfirmsTheCode()
        {
            bool codeShown = false, waitingBeforeConfirm = false;
            Form shown = Start("initEnterance", new object[0], login =>
            {
                Click(login, "lk_qr_Click");
                codeShown = Get<PictureBox>(login, "pb_qr").Image != null;
                Click(login, "timer_qr_Tick");
                waitingBeforeConfirm = Global.loginout == null;
                Post("/_stub/confirmQr", new JObject { ["unique"] = Get<string>(login, "qrUnique"), ["loginName"] = "tester" });
                Click(login, "timer_qr_Tick");
            });

            Assert.True(codeShown);
            Assert.True(waitingBeforeConfirm);
            Assert.IsType<FrmMain>(shown);
            Assert.Equal(ConstOperation.ParaTokenValue, Global.loginout.data.token);
            Assert.Equal(ServerResultCodes.C0, TokenWorks(ConstOperation.ParaTokenValue));
            Assert.Equal("2", ToolUtils.getLoginInfo("10001")[5]);
        }

        [Fact]
        public void AutoLogin_OpensTheMainWindowUntilThirtyDaysAfterTheFirstLogin()
        {
            string tenDaysAgo = ((long)(DateTime.UtcNow.AddDays(-10) - new DateTime(1970, 1, 1)).TotalMilliseconds).ToString();
            Remember("Test@1234", tenDaysAgo);
            Form shown = Start("initEnterance", new object[0]);
            Assert.IsType<FrmMain>(shown);
            Assert.Equal(ServerResultCodes.C0, TokenWorks(Global.loginout.data.token));
            Assert.Equal(tenDaysAgo, ToolUtils.getLoginInfo("tester")[6]);
            shown.Dispose();

            Fresh<FrmMain>();
            Global.loginout = null;
            string daysAgo31 = ((long)(DateTime.UtcNow.AddDays(-31) - new DateTime(1970, 1, 1)).TotalMilliseconds).ToString();
            Remember("Test@1234", daysAgo31);
            shown = Start("initEnterance", new object[0]);
            FrmLogin login = Assert.IsType<FrmLogin>(shown);
            Assert.Equal("tester", Get<TextBox>(login, "txt_user").Text);
            Assert.Equal("Test@1234", Get<TextBox>(login, "txt_pwd").Text);
            Assert.False(Get<CheckBox>(login, "cb_autologin").Checked);
            Assert.Null(Global.loginout);
        }

        [Fact]
        public void TokenLogin_StoredTypeTwoLogsInWithTheStoredToken()
        {
            // A token the server issued earlier (as an SMS or QR login leaves it), no password kept.
            string key = ToolUtils.getJson(ServerOperation.GetRAS(null), ConstOperation.KeyOfDatas);
            string loginJson = ServerOperation.Login(new LoginInputArgs { data = new LoginInfo { username = "tester", password = RSAEnDecrypy.Encrypt("Test@1234", key), publicKey = key } });
            string token = ToolUtils.getJson(ToolUtils.getJson(loginJson, ConstOperation.KeyOfDatas), "token");
            Remember("", "", "2", token);

            Form shown = Start("initEnterance", new object[0]);

            Assert.IsType<FrmMain>(shown);
            Assert.Equal(token, Global.loginout.data.token);
            Assert.Equal(token, ToolUtils.getLoginInfo("tester")[7]);
        }

        [Fact]
        public void RefusedLogin_StoredPasswordRefusedGivesTheLoginWindowAndItsMessage()
        {
            Remember("Wrong@1234", "");
            var messages = new System.Collections.Generic.List<string>();
            Form shown = Start("initEnterance", new object[0], login =>
            {
                Assert.IsType<FrmLogin>(login);
                // the window's own checks, then the server out of reach, then the server's refusal
                Get<TextBox>(login, "txt_user").Text = "";
                Click(login, "btn_login_Click");
                messages.Add(Get<Label>(login, "lb_msg").Text);
                Get<TextBox>(login, "txt_user").Text = "tester";
                Get<TextBox>(login, "txt_pwd").Text = "";
                Click(login, "btn_login_Click");
                messages.Add(Get<Label>(login, "lb_msg").Text);
                Get<TextBox>(login, "txt_pwd").Text = "Wrong@1234";
                ConstOperation.SYS_URL = "http://127.0.0.1:" + LocalHttpServer.FreePort();
                Click(login, "btn_login_Click");
                messages.Add(Get<Label>(login, "lb_msg").Text);
                ConstOperation.SYS_URL = url;
                Click(login, "btn_login_Click");
            });

            Assert.Equal(new[] { "请输入账号", "请输入密码", Request.NetworkError }, messages);
            FrmLogin refused = Assert.IsType<FrmLogin>(shown);
            // the pre-check's refusal stops the window before the login call
            using (var log = new StreamReader(new FileStream(Path.Combine(data, "server.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                Assert.DoesNotContain(" /global/login/login ->", log.ReadToEnd());
            }
            Assert.Equal("账号或密码错误", Get<Label>(refused, "lb_msg").Text);
            Assert.Null(Global.loginout);
        }

        [Fact]
        public void WakeUpStart_LogsInTheLinkUserAndKeepsTheFilesItNames()
        {
            Remember("Test@1234", "");
            JObject wakeUp = (JObject)JObject.Parse(Post("/_stub/wakeUp", new JObject
            {
                ["loginName"] = "tester",
                ["source"] = "0",
                ["datas"] = new JArray(new JObject { ["id"] = 1, ["type"] = 0, ["name"] = "招股说明书.docx" }),
                ["userdata"] = new JObject()
            }))["data"];
            string link = wakeUp["link"].ToString();
            Assert.StartsWith(ConstOperation.Protocol, link);

            Form shown = Start("WakeUpLogin", new object[] { link });

            Assert.IsType<FrmMain>(shown);
            Assert.Equal(link, Global.WakeUpArgs);
            Assert.Equal("招股说明书.docx", JObject.Parse(Global.WakeUpDownloadFiles)["datas"][0]["name"].ToString());
            Assert.Equal("10001", Global.loginout.data.userinfo.crmId);
        }

        [Fact]
        public void Logout_MakesTheTokenInvalid()
        {
            Remember("Test@1234", "");
            Start("initEnterance", new object[0]);
            string token = ConstOperation.ParaTokenValue;
            Assert.Equal(ServerResultCodes.C0, TokenWorks(token));

            // What relogin (logout / switch account) sends first.
            ServerOperation.logOut(new LogOutInputArgs());

            Assert.NotEqual(ServerResultCodes.C0, TokenWorks(token));
        }
    }
}
