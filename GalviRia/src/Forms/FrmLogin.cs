using GalviRia.Common;
using GalviRia.Common.RequestArgs.inputArgs;
using GalviRia.Common.RequestArgs.outputArgs;
using GalviRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GalviRia.Forms
{
    /// <summary>
    /// 登录窗口：账号密码登录、短信验证码登录、扫码登录，忘记密码/修改密码，代理设置。
    /// 登录成功后做 Program.Login 登录后的同样的事，并显示主窗口。
    /// </summary>
    public partial class FrmLogin : Form
    {
        /// <summary>
        /// 主窗口浏览器已加载（登录窗口交给主窗口后为 true），ServerOperation.IsShowActivityTip 读取
        /// </summary>
        public static bool LoadChormFlag = false;

        public string LoginName { get; set; } = "";
        public string Password { get; set; } = "";
        public bool IsRemember { get; set; } = false;
        public bool IsUserRemember { get; set; } = true;
        public bool IsAutoLogin { get; set; } = false;
        /// <summary>
        /// 网络是否连通；为 false 时窗口打开即提示网络异常
        /// </summary>
        public bool IsDialog { get; set; } = true;

        //自动登录类型：1 账号密码（记住的密码再登录），2 令牌（短信、扫码登录后用 token 再登录）
        private const string AutoLoginByPassword = "1";
        private const string AutoLoginByToken = "2";
        //重置密码模式：短信面板用于验证手机号后设置新密码
        private bool isResetMode = false;
        private string qrUnique = "";
        private int codeCountdown = 0;

        public FrmLogin()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 重新读取配置文件中的服务地址
        /// </summary>
        public void updateDomain()
        {
            ConstOperation.DOC_URL = UserLocalConfigSettings.Instance.ReadSetting(ConfigPara.DOC_URL);
            ConstOperation.SYS_URL = UserLocalConfigSettings.Instance.ReadSetting(ConfigPara.SYS_URL);
            ConstOperation.INFO_URL = UserLocalConfigSettings.Instance.ReadSetting(ConfigPara.INFO_URL);
        }

        private void FrmLogin_Load(object sender, EventArgs e)
        {
            txt_user.Text = LoginName;
            txt_pwd.Text = IsRemember ? Password : "";
            cb_remember.Checked = IsRemember;
            cb_autologin.Checked = IsAutoLogin;
            proxy.Text = FrmProxy.isOpenProxy ? "代理使用中" : "代理设置";
            if (!IsDialog)
            {
                ShowMsg("网络连接异常，请检查网络设置");
            }
            // 区号列表：data 为 [{ "name": "中国", "internationalAreaCode": "86" }, ...]
            cmb_area.Items.Clear();
            string areaJson = ServerOperation.GetAreaCodeConfig();
            string areas = ToolUtils.getJson(areaJson, ConstOperation.KeyOfDatas);
            if (IsSuccess(areaJson, false) && areas.StartsWith("["))
            {
                foreach (JToken item in JArray.Parse(areas))
                {
                    cmb_area.Items.Add(item["internationalAreaCode"]?.ToString());
                }
            }
            if (cmb_area.Items.Count == 0)
            {
                cmb_area.Items.Add("86");
            }
            cmb_area.SelectedIndex = 0;
        }

        #region 提示与结果判断
        private void ShowMsg(string msg)
        {
            lb_msg.Text = msg;
        }

        /// <summary>
        /// 成功码为 "0"；否则提示服务端的 msg，取不到 msg 时（网络异常、非 JSON）提示网络异常
        /// </summary>
        private bool IsSuccess(string json, bool show = true)
        {
            string code = ToolUtils.getJson(json, ConstOperation.KeyOfCode);
            string msg = ToolUtils.getJson(json, ConstOperation.KeyOfMsg);
            if (ServerResultCodes.C0.Equals(code))
            {
                return true;
            }
            if (show)
            {
                ShowMsg(string.IsNullOrEmpty(msg) ? Request.NetworkError : msg);
            }
            return false;
        }

        /// <summary>
        /// 校验接口：成功码且 data 为 true 才通过
        /// </summary>
        private bool IsChecked(string json)
        {
            if (!IsSuccess(json)) return false;
            bool pass;
            if (bool.TryParse(ToolUtils.getJson(json, ConstOperation.KeyOfDatas), out pass) && pass) return true;
            string msg = ToolUtils.getJson(json, ConstOperation.KeyOfMsg);
            ShowMsg(string.IsNullOrEmpty(msg) ? "登录校验未通过" : msg);
            return false;
        }

        private string GetPublicKey()
        {
            string rasJson = ServerOperation.GetRAS(null);
            return IsSuccess(rasJson) ? ToolUtils.getJson(rasJson, ConstOperation.KeyOfDatas) : null;
        }
        #endregion

        #region 账号密码登录
        private void btn_login_Click(object sender, EventArgs e)
        {
            string loginName = txt_user.Text.Trim();
            string password = txt_pwd.Text;
            if (string.IsNullOrEmpty(loginName))
            {
                ShowMsg("请输入账号");
                return;
            }
            if (string.IsNullOrEmpty(password))
            {
                ShowMsg("请输入密码");
                return;
            }
            ShowMsg("");
            string publicKey = GetPublicKey();
            if (publicKey == null) return;
            LoginCheckedInputArgs checkedArgs = new LoginCheckedInputArgs()
            {
                data = new LoginCheckedInfo()
                {
                    environmentType = ConstOperation.EnvironmentType,
                    user = new LoginUser() { username = loginName, password = RSAEnDecrypy.Encrypt(password, publicKey), publicKey = publicKey }
                }
            };
            if (!IsChecked(ServerOperation.LoginChecked(checkedArgs))) return;

            Global.getSysVersion();
            publicKey = GetPublicKey();
            if (publicKey == null) return;
            LoginInputArgs loginArgs = new LoginInputArgs()
            {
                data = new LoginInfo()
                {
                    username = loginName,
                    password = RSAEnDecrypy.Encrypt(password, publicKey),
                    publicKey = publicKey,
                    autoLoginType = AutoLoginByPassword
                }
            };
            string loginoutjson = ServerOperation.Login(loginArgs);
            if (!IsSuccess(loginoutjson)) return;
            LoginSucceeded(loginoutjson, loginName, password, AutoLoginByPassword);
        }

        private void cb_autologin_CheckedChanged(object sender, EventArgs e)
        {
            //自动登录需要记住密码
            if (cb_autologin.Checked) cb_remember.Checked = true;
        }
        #endregion

        #region 短信验证码登录、重置密码
        private void lk_sms_Click(object sender, EventArgs e)
        {
            SwitchMode(pnlSms, false);
        }

        private void lk_pwd_Click(object sender, EventArgs e)
        {
            SwitchMode(pnlPassword, false);
        }

        private void btn_getcode_Click(object sender, EventArgs e)
        {
            string mobile = txt_mobile.Text.Trim();
            if (string.IsNullOrEmpty(mobile))
            {
                ShowMsg("请输入手机号");
                return;
            }
            ShowMsg("");
            string publicKey = GetPublicKey();
            if (publicKey == null) return;
            LoginVerificationArgs args = new LoginVerificationArgs()
            {
                data = new LoginVerificationArgsData() { mobile = mobile, internationalAreaCode = cmb_area.Text },
                cipher = RSAEnDecrypy.Encrypt(mobile, publicKey),
                publicKey = publicKey
            };
            if (!IsSuccess(ServerOperation.GetVerification(args))) return;
            ShowMsg("验证码已发送");
            codeCountdown = 60;
            btn_getcode.Enabled = false;
            btn_getcode.Text = codeCountdown + "s";
            timer_code.Start();
        }

        private void timer_code_Tick(object sender, EventArgs e)
        {
            codeCountdown--;
            if (codeCountdown > 0)
            {
                btn_getcode.Text = codeCountdown + "s";
                return;
            }
            timer_code.Stop();
            btn_getcode.Enabled = true;
            btn_getcode.Text = "获取验证码";
        }

        private void btn_smslogin_Click(object sender, EventArgs e)
        {
            string mobile = txt_mobile.Text.Trim();
            string authCode = txt_code.Text.Trim();
            if (string.IsNullOrEmpty(mobile))
            {
                ShowMsg("请输入手机号");
                return;
            }
            if (string.IsNullOrEmpty(authCode))
            {
                ShowMsg("请输入验证码");
                return;
            }
            if (isResetMode && string.IsNullOrEmpty(txt_newpwd.Text))
            {
                ShowMsg("请输入新密码");
                return;
            }
            ShowMsg("");
            VerificationLoginCheckedArgs checkedArgs = new VerificationLoginCheckedArgs()
            {
                data = new VerificationArgsLoginChekedData()
                {
                    environmentType = ConstOperation.EnvironmentType,
                    userLogin = new VerificationArgsLoginChekedUserData() { mobile = mobile, authCode = authCode }
                }
            };
            if (!IsChecked(ServerOperation.LoginVChecked(checkedArgs))) return;

            if (isResetMode)
            {
                UpdatePasswordInputArgs updateArgs = new UpdatePasswordInputArgs()
                {
                    data = new UpdatePasswordInfo() { mobile = mobile, newPassword = txt_newpwd.Text }
                };
                if (!IsSuccess(ServerOperation.UpdatePassword(updateArgs))) return;
                SwitchMode(pnlPassword, false);
                txt_user.Text = mobile;
                txt_pwd.Text = "";
                ShowMsg("密码修改成功，请重新登录");
                return;
            }

            Global.getSysVersion();
            VerificationLoginArgs loginArgs = new VerificationLoginArgs()
            {
                data = new VerificationArgsLoginData() { mobile = mobile, authCode = authCode, internationalAreaCode = cmb_area.Text }
            };
            string loginoutjson = ServerOperation.VerificationLogin(loginArgs);
            if (!IsSuccess(loginoutjson)) return;
            LoginSucceeded(loginoutjson, mobile, "", AutoLoginByToken);
        }

        /// <summary>
        /// 忘记密码：服务端给出找回密码的页面地址时在浏览器打开，否则在本窗口用手机验证码设置新密码
        /// </summary>
        private void lk_forget_Click(object sender, EventArgs e)
        {
            string json = ServerOperation.GetForgetPwd();
            if (!IsSuccess(json)) return;
            string url = ToolUtils.getJson(json, ConstOperation.KeyOfDatas);
            if (!string.IsNullOrEmpty(url) && url.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                System.Diagnostics.Process.Start(url);
                return;
            }
            SwitchMode(pnlSms, true);
        }

        private void SwitchMode(Panel panel, bool resetMode)
        {
            timer_qr.Stop();
            isResetMode = resetMode;
            pnlPassword.Visible = panel == pnlPassword;
            pnlSms.Visible = panel == pnlSms;
            pnlQr.Visible = panel == pnlQr;
            txt_newpwd.Visible = lb_newpwd.Visible = resetMode;
            btn_smslogin.Text = resetMode ? "确定" : "登录";
            ShowMsg("");
        }
        #endregion

        #region 扫码登录
        private void lk_qr_Click(object sender, EventArgs e)
        {
            SwitchMode(pnlQr, false);
            string json = ServerOperation.IsQrLogin();
            if (!IsSuccess(json)) return;
            string datas = ToolUtils.getJson(json, ConstOperation.KeyOfDatas);
            qrUnique = ToolUtils.getJson(datas, "uniqueCode");
            pb_qr.Image = QrEncoder.code(qrUnique, -1, 6, null, 0, 0, true);
            lb_qrtip.Text = "请使用手机扫码登录";
            timer_qr.Start();
        }

        /// <summary>
        /// 轮询扫码状态：过期换成过期图片；手机确认后（带回 token）校验并登录
        /// </summary>
        private void timer_qr_Tick(object sender, EventArgs e)
        {
            QRCodeArg arg = new QRCodeArg() { data = new QrData() { unique = qrUnique } };
            string loginoutjson = ServerOperation.QRCodewhile(arg);
            if (!IsSuccess(loginoutjson))
            {
                timer_qr.Stop();
                return;
            }
            LoginOutputArgs state = JsonConvert.DeserializeObject<LoginOutputArgs>(loginoutjson);
            if (state.data?.loginQRCode != null && state.data.loginQRCode.expired == 1)
            {
                timer_qr.Stop();
                pb_qr.Image = Properties.Resources.Qrerror;
                lb_qrtip.Text = "二维码已过期，点击刷新";
                return;
            }
            if (string.IsNullOrEmpty(state.data?.token)) return;
            timer_qr.Stop();
            QRCodeCheckedArg checkedArg = new QRCodeCheckedArg()
            {
                data = new QrDataChecked()
                {
                    environmentType = ConstOperation.EnvironmentType,
                    qrLogin = new QrDataCheckedLogin() { unique = qrUnique }
                }
            };
            if (!IsChecked(ServerOperation.LoginQChecked(checkedArg))) return;
            Global.getSysVersion();
            LoginSucceeded(loginoutjson, state.data.userinfo.crmId, "", AutoLoginByToken);
        }
        #endregion

        private void proxy_Click(object sender, EventArgs e)
        {
            FrmProxy frmProxy = FrmProxy.GetInstance();
            frmProxy.login = this;
            frmProxy.ShowDialog(this);
        }

        /// <summary>
        /// 登录成功：与 Program.Login 登录后相同，保存登录信息，然后显示主窗口
        /// </summary>
        private void LoginSucceeded(string loginoutjson, string loginName, string password, string autoLoginType)
        {
            LoginOutputArgs loginout = JsonConvert.DeserializeObject<LoginOutputArgs>(loginoutjson);
            Global.loginout = loginout;
            ConstOperation.ServerDateTime = loginout.data.userinfo.loginTime;
            ToolUtils.TimeAllow(15);
            SystemConfig.SetAddress(loginoutjson);
            ConstOperation.ServiceTime = ToolUtils.getJson(loginoutjson, "currenttime");
            ConstOperation.ParaTokenValue = loginout.data.token;
            string userId = loginout.data.userinfo.crmId;
            bool remember = autoLoginType == AutoLoginByToken || cb_remember.Checked;
            ToolUtils.saveLoginInfo(loginName, remember ? password : "", remember.ToString().ToLower(), IsUserRemember.ToString().ToLower(),
                cb_autologin.Checked.ToString().ToLower(), userId, ConstOperation.ParaTokenValue, autoLoginType, ConstOperation.ServerDateTime);
            EnvironmentLocal.Save(userId);
            Global.LoginUserId = userId;

            FrmMain frmMain = FrmMain.GetInstance();
            frmMain.main_userId = userId;
            frmMain.loginoutjson = loginoutjson;
            frmMain.main_loginName = loginName;
            //是否客服/客户账号：有返回记录时主窗口显示客户在线状态
            IsCustomerArg customerArg = new IsCustomerArg();
            customerArg.data = new Customer() { crmIds = new List<string>() { userId } };
            string customerJson = ServerOperation.IsCustomer(customerArg);
            frmMain.iscustomer = IsSuccess(customerJson, false) && ToolUtils.getJson(customerJson, ConstOperation.KeyOfDatas).Trim().Length > 2;
            //新功能提示状态
            string functionJson = ServerOperation.GetNewFunctionState();
            if (IsSuccess(functionJson, false))
            {
                ServerOperation.SetIsShowActivityTip(ToolUtils.getJson(functionJson, ConstOperation.KeyOfDatas));
            }
            LoadChormFlag = true;
            this.Hide();
            frmMain.Show();
        }
    }
}
