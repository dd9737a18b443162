/*
 * Shows, tests and saves the HTTP proxy settings. Load copies the static settings into the fields
 * and sets which controls can be used. The checkbox locks or unlocks the fields. The test button
 * passes MainExec.Process one delegate that posts through a proxy built from the fields and a
 * second that reads the result, and only a passing test enables OK. Any text edit disables OK
 * again. OK writes the values as JSON into the config file, copies them into the static fields and
 * Global.proxy, and updates the label on login.
 */
using System;
using System.Net;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalviRia.Common;
using GalviRia.Util;
using PririVio.SeqNlog;
using PririVio.Utils;
using Alphaleonis.Win32.Filesystem;
namespace GalviRia.Forms
{
    public partial class FrmProxy : FrmBaseFormEx
    {
        /// <summary>
        /// The test request is posted here, and the test passes only if the response contains a
        /// fixed marker string.
        /// </summary>
        private readonly string testUrl = "http://www.proxytest.example";
        /// <summary>
        /// These settings are static, so they outlive any one form instance: Load reads them and OK
        /// writes them.
        /// </summary>
        public static bool isOpenProxy = false;
        public static string Proxy_Address = "";
        public static string Proxy_Port = "";
        public static string Proxy_Name = "";
        public static string Proxy_Password = "";
        /// <summary>
        /// Reassigned by each test and kept afterwards; OK builds its own proxy for Global.proxy
        /// rather than reusing this one.
        /// </summary>
        public static WebProxy testProxy = null;

        /// <summary>
        /// Must be set before OK is clicked, because btn_ok_Click writes to login.proxy after the
        /// file and static fields are already saved.
        /// </summary>
        public FrmLogin login = null;
        /// <summary>
        /// Set only when a test passes; Load and unchecking the box clear it.
        /// </summary>
        private bool isTestOk = false;
        private static FrmProxy _instance;
        /// <summary>
        /// Builds the form on the first call and returns that same object on later calls.
        /// </summary>
        public static FrmProxy GetInstance()
        {
            if (_instance == null)
                _instance = new FrmProxy();
            return _instance;
        }
        public FrmProxy()
        {
            InitializeComponent();
        }

        private void Proxy_Load(object sender, EventArgs e)
        {
            // OK starts disabled in both branches, so the user must pass a test, or uncheck an
            // active proxy, before anything can be saved.
            isTestOk = false;
            if (!isOpenProxy)
            {
                checkBox_Proxy.Checked = false;

                txt_address.ReadOnly = true;
                txt_name.ReadOnly = true;
                txt_port.ReadOnly = true;
                txt_pwd.ReadOnly = true;

                txt_address.Text = Proxy_Address;
                txt_name.Text = Proxy_Name;
                txt_port.Text = Proxy_Port;
                txt_pwd.Text = Proxy_Password;

                btn_test.Enabled = false;
                btn_ok.Enabled = false;

            }
            else
            {
                checkBox_Proxy.Checked = true;
                txt_address.Text = Proxy_Address;
                txt_name.Text = Proxy_Name;
                txt_port.Text = Proxy_Port;
                txt_pwd.Text = Proxy_Password;

                btn_ok.Enabled = false;
            }
        }

        private void btn_cancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void checkBox_Proxy_Click(object sender, EventArgs e)
        {
            // Checked already holds the new state here, because the checkbox toggles itself before
            // raising Click.
            if (checkBox_Proxy.Checked)
            {
                if (!isTestOk)
                {
                    txt_address.ReadOnly = false;
                    txt_name.ReadOnly = false;
                    txt_port.ReadOnly = false;
                    txt_pwd.ReadOnly = false;

                    btn_test.Enabled = true;
                    btn_ok.Enabled = false;
                }
            }
            else
            {
                txt_address.ReadOnly = true;
                txt_name.ReadOnly = true;
                txt_port.ReadOnly = true;
                txt_pwd.ReadOnly = true;
                btn_test.Enabled = false;
                isTestOk = false;
                // When the proxy is active, unchecking enables OK so that saving turns it off;
                // when it is already off there is nothing to save.
                if (isOpenProxy)
                {
                    btn_ok.Enabled = true;
                }
            }
        }

        private void btn_ok_Click(object sender, EventArgs e)
        {
            try
            {
                bool ischeck = checkBox_Proxy.Checked;
                string address = txt_address.Text;
                string port = txt_port.Text;
                string name = txt_name.Text;
                string password = txt_pwd.Text;
                string path = Global.getPath(ConstOperation.config) + "\\" + ConstOperation.proxyconfig;

                bool exsit = Doc.existPath(path);
                if (exsit)
                {
                    string jsonStr = SysConfig.ReadValue(path, "System", "Config");
                    var jsonObj = ToolUtils.getJsonObj(jsonStr);
                    // When the box is unchecked, only isOpenProxy is replaced, so the earlier
                    // address, port, name and password stay in the file.
                    jsonObj.Remove("isOpenProxy");
                    jsonObj.Add("isOpenProxy", ischeck);
                    if (ischeck)
                    {
                        jsonObj.Remove("Proxy_Address");
                        jsonObj.Add("Proxy_Address", address);
                        jsonObj.Remove("Proxy_Port");
                        jsonObj.Add("Proxy_Port", port);
                        jsonObj.Remove("Proxy_Name");
                        jsonObj.Add("Proxy_Name", name);
                        jsonObj.Remove("Proxy_Password");
                        jsonObj.Add("Proxy_Password", password);
                    }
                    SysConfig.WriteValue(path, jsonObj.ToString(), "System", "Config");
                }
                else
                {

                    // The handle is closed at once so it is not held open while SysConfig writes
                    // to the same path.
                    System.IO.FileStream f = File.Create(path);
                    f.Close();

                    // A new file gets all five keys, whether or not the box is checked.
                    var jsonObj = ToolUtils.getJsonObj("");
                    jsonObj.Add("isOpenProxy", ischeck);
                    jsonObj.Add("Proxy_Address", address);
                    jsonObj.Add("Proxy_Port", port);
                    jsonObj.Add("Proxy_Name", name);
                    jsonObj.Add("Proxy_Password", password);
                    SysConfig.WriteValue(path, jsonObj.ToString(), "System", "Config");
                }


                isOpenProxy = ischeck;
                Proxy_Address = address;
                Proxy_Name = name;
                Proxy_Port = port;
                Proxy_Password = password;
                if (isOpenProxy)
                {
                    // int.Parse throws on a non-numeric port such as "80a". The catch below then
                    // logs the error and closes the form, but the file and the static fields have
                    // already been updated by then.
                    Global.proxy = new WebProxy(Proxy_Address, int.Parse(Proxy_Port));
                    // Credentials are attached only for a non-empty user name. Here a name of only
                    // spaces counts as non-empty, while the test trims it first.
                    if (Proxy_Name.Length > 0)
                    {
                        Global.proxy.Credentials = new NetworkCredential(Proxy_Name, Proxy_Password);
                    }
                    login.proxy.Text = "代理使用中";
                }
                else
                {
                    Global.proxy = null;
                    login.proxy.Text = "代理设置";
                }
                Close();

            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message,ex);
                Close();
            }
        }

        private void btn_test_Click(object sender, EventArgs e)
        {
            try
            {
                string addr = txt_address.Text;
                string port = txt_port.Text;
                string name = txt_name.Text;
                string password = txt_pwd.Text;

                // A blank or whitespace-only address or port stops the test before any request is
                // made.
                if (addr.Trim().Length == 0 || port.Trim().Length == 0)
                {
                    msg_test.Text = "ip地址,端口不能为空";
                    return;
                }
                string result = "";
                MainExec main = new MainExec();
                msg_test.Text = "";
                img_loading.Visible = true;
                // The fields stay locked while the test runs so the values being tested cannot
                // change.
                txt_address.ReadOnly = true;
                txt_name.ReadOnly = true;
                txt_port.ReadOnly = true;
                txt_pwd.ReadOnly = true;
                main.Process(() =>
                {
                    Request request = new Request();
                    testProxy = new WebProxy(addr, int.Parse(port));
                    if (name.Trim().Length > 0)
                    {
                        testProxy.Credentials = new NetworkCredential(name, password);
                    }
                    // A timeout argument of 5000 and UTF-8 for both encodings are passed to the
                    // request.
                    result = request.PostRequestTest(testUrl, "", 5000, System.Text.Encoding.UTF8, System.Text.Encoding.UTF8, testProxy);
                }, () =>
                {
                    img_loading.Visible = false;
                    // An empty response, or one without the marker, unlocks the fields and shows
                    // the timeout message.
                    if (result.Length > 0 && result.Contains("示例科技"))
                    {
                        msg_test.Text = "测试已通过";
                        // On a pass the fields stay read-only and the test button is disabled, so
                        // changing the values means toggling the checkbox first.
                        btn_ok.Enabled = true;
                        btn_test.Enabled = false;
                        isTestOk = true;
                    }
                    else
                    {
                        txt_address.ReadOnly = false;
                        txt_name.ReadOnly = false;
                        txt_port.ReadOnly = false;
                        txt_pwd.ReadOnly = false;
                        msg_test.Text = "网络连接超时";
                    }
                });
            }
            catch (Exception ex)
            {
                img_loading.Visible = false;
                // Reached for address or port errors raised before or while starting
                // MainExec.Process; the fields locked above are not unlocked here.
                msg_test.Text = "测试失败 请确认填写正确";
                Logger.Default.Error(ex.Message,ex);
            }
        }

        private void txt_pwd_TextChanged(object sender, EventArgs e)
        {
            // Any edit disables OK, so values changed after a passed test cannot be saved
            // untested. isTestOk itself keeps its value.
            btn_ok.Enabled = false;
        }

        private void txt_address_TextChanged(object sender, EventArgs e)
        {
            btn_ok.Enabled = false;

        }

        private void txt_port_TextChanged(object sender, EventArgs e)
        {
            btn_ok.Enabled = false;
        }

        private void txt_name_TextChanged(object sender, EventArgs e)
        {
            btn_ok.Enabled = false;
        }
    }
}
