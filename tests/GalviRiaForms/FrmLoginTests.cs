using GalviRia.Common;
using GalviRia.Forms;
using Newtonsoft.Json.Linq;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PririVio.Tests.GalviRiaForms
{
    /// <summary>
    /// FrmLogin's own handlers against a login server on 127.0.0.1: the server hands out an RSA
    /// key, decrypts what the window sends with RSAEnDecrypy and answers {code, msg, data}.
    /// </summary>
    [Collection("GalviRia statics")]
    public class FrmLoginTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string publicKey;
        private readonly string privateKey;
        private readonly List<string> paths = new List<string>();
        private readonly FrmLogin form = new FrmLogin();
        // The login record is written beside the running program (the test runner): kept and put back.
        private readonly string loginIni = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "config", "login.ini");
        private readonly string savedLoginIni;
        private readonly string savedSysUrl = ConstOperation.SYS_URL;
        private string smsCode;
        private int qrPolls;

        public FrmLoginTests()
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            AsymmetricCipherKeyPair pair = generator.GenerateKeyPair();
            publicKey = Convert.ToBase64String(SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(pair.Public).GetDerEncoded());
            privateKey = Convert.ToBase64String(PrivateKeyInfoFactory.CreatePrivateKeyInfo(pair.Private).GetDerEncoded());

            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            ConstOperation.SYS_URL = $"http://127.0.0.1:{port}";
            GalviRia.Common.Global.loginout = null;
            savedLoginIni = File.Exists(loginIni) ? File.ReadAllText(loginIni) : null;
            new Thread(Serve) { IsBackground = true }.Start();
            Call("FrmLogin_Load");
        }

        public void Dispose()
        {
            if (savedLoginIni != null) File.WriteAllText(loginIni, savedLoginIni);
            else if (File.Exists(loginIni)) File.Delete(loginIni);
            ConstOperation.SYS_URL = savedSysUrl;
            listener.Close();
            form.Dispose();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                string path = context.Request.Url.AbsolutePath;
                lock (paths) paths.Add(path);
                byte[] answer = Encoding.UTF8.GetBytes(Answer(path, body == "" ? new JObject() : JObject.Parse(body)));
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        private string Answer(string path, JObject args)
        {
            string login = "{\"code\":\"0\",\"msg\":\"\",\"data\":{\"token\":\"tok-" + path.Length + "\",\"userinfo\":{\"crmId\":\"crm7\",\"name\":\"张三\",\"loginTime\":\"1700000000000\"}}}";
            switch (path)
            {
                case "/global/login/getRsaKey":
                    return Ok("\"" + publicKey + "\"");
                case "/global/login/getAreaCodeConfig":
                    return Ok("[{\"name\":\"中国\",\"internationalAreaCode\":\"86\"},{\"name\":\"中国香港\",\"internationalAreaCode\":\"852\"}]");
                case "/global/login/loginChecked":
                    var user = args["data"]["user"];
                    if (user["username"].ToString() == "zhangsan" && RSAEnDecrypy.Decrypt(user["password"].ToString(), privateKey) == "secret")
                        return Ok("true");
                    return "{\"code\":\"1001\",\"msg\":\"账号或密码错误\",\"data\":false}";
                case "/global/login/login":
                    return RSAEnDecrypy.Decrypt(args["data"]["password"].ToString(), privateKey) == "secret" ? login : "{\"code\":\"1001\",\"msg\":\"账号或密码错误\"}";
                case "/global/login/sendVerificationCode":
                    if (RSAEnDecrypy.Decrypt(args["cipher"].ToString(), privateKey) != args["data"]["mobile"].ToString())
                        return "{\"code\":\"1002\",\"msg\":\"非法请求\"}";
                    smsCode = "246810";
                    return Ok("null");
                case "/global/login/loginVerificationChecked":
                    return Ok(args["data"]["userLogin"]["authCode"].ToString() == smsCode ? "true" : "false");
                case "/global/login/verificationLogin":
                    return login;
                case "/global/login/getQrCode":
                    return Ok("{\"uniqueCode\":\"qr-42\"}");
                case "/global/login/queryQrCodeState":
                    // The first poll is still waiting for the phone; the second carries the login.
                    return ++qrPolls == 1 ? Ok("{\"loginQRCode\":{\"uniqueCode\":\"qr-42\",\"status\":0,\"expired\":0}}") : login;
                case "/global/login/loginQrCodeChecked":
                    return Ok(args["data"]["qrLogin"]["unique"].ToString() == "qr-42" ? "true" : "false");
                default:
                    return Ok("null");
            }
        }

        private static string Ok(string data) => "{\"code\":\"0\",\"msg\":\"\",\"data\":" + data + "}";

        private T Get<T>(string field) => (T)typeof(FrmLogin).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);

        private void Call(string handler)
        {
            try
            {
                typeof(FrmLogin).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        private string Message => Get<Label>("lb_msg").Text;

        private void AssertLoggedIn(string loginName, string autoLoginType)
        {
            Assert.Equal("crm7", GalviRia.Common.Global.loginout.data.userinfo.crmId);
            Assert.Equal(GalviRia.Common.Global.loginout.data.token, ConstOperation.ParaTokenValue);
            Assert.Equal("crm7", GalviRia.Common.Global.LoginUserId);
            string[] saved = GalviRia.Util.ToolUtils.getLoginInfo(loginName);
            Assert.Equal(loginName, saved[0]);
            Assert.Equal(autoLoginType, saved[5]);
        }

        [Fact]
        public void PasswordLogin_ChecksEncryptedPasswordAndLogsIn()
        {
            Assert.Equal(new[] { "86", "852" }, Get<ComboBox>("cmb_area").Items.Cast<string>());
            Get<TextBox>("txt_user").Text = "zhangsan";
            Get<TextBox>("txt_pwd").Text = "secret";
            Get<CheckBox>("cb_remember").Checked = true;
            Call("btn_login_Click");
            Assert.Equal("", Message);
            Assert.Contains("/global/login/login", paths);
            AssertLoggedIn("zhangsan", "1");
            Assert.Equal("secret", GalviRia.Util.ToolUtils.getLoginInfo("zhangsan")[1]);
        }

        [Fact]
        public void PasswordLogin_ShowsTheCheckOrServerMessage()
        {
            Call("btn_login_Click");
            Assert.Equal("请输入账号", Message);
            Get<TextBox>("txt_user").Text = "zhangsan";
            Call("btn_login_Click");
            Assert.Equal("请输入密码", Message);
            Get<TextBox>("txt_pwd").Text = "wrong";
            Call("btn_login_Click");
            Assert.Equal("账号或密码错误", Message);
            Assert.DoesNotContain("/global/login/login", paths);
            listener.Stop();
            Call("btn_login_Click");
            Assert.Equal(Request.NetworkError, Message);
        }

        [Fact]
        public void SmsLogin_SendsCodeThenLogsInWithIt()
        {
            Call("lk_sms_Click");
            Get<TextBox>("txt_mobile").Text = "13800000000";
            Call("btn_getcode_Click");
            Assert.Equal("验证码已发送", Message);
            Assert.False(Get<Button>("btn_getcode").Enabled);
            Get<TextBox>("txt_code").Text = "000000";
            Call("btn_smslogin_Click");
            Assert.Equal("登录校验未通过", Message);
            Get<TextBox>("txt_code").Text = "246810";
            Call("btn_smslogin_Click");
            Assert.Contains("/global/login/verificationLogin", paths);
            AssertLoggedIn("13800000000", "2");
        }

        [Fact]
        public void QrLogin_ShowsCodeAndPollsUntilThePhoneConfirms()
        {
            Call("lk_qr_Click");
            Assert.NotNull(Get<PictureBox>("pb_qr").Image);
            Call("timer_qr_Tick");
            Assert.Null(GalviRia.Common.Global.loginout);
            Call("timer_qr_Tick");
            Assert.Contains("/global/login/loginQrCodeChecked", paths);
            AssertLoggedIn("crm7", "2");
        }
    }
}
