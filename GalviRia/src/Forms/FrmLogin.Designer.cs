using System.Drawing;
using System.Windows.Forms;

namespace GalviRia.Forms
{
    partial class FrmLogin
    {
        private System.ComponentModel.IContainer components = null;
        private PictureBox pb_logo;
        private LinkLabel lk_pwd;
        private LinkLabel lk_sms;
        private LinkLabel lk_qr;
        private Panel pnlPassword;
        private TextBox txt_user;
        private TextBox txt_pwd;
        private CheckBox cb_remember;
        private CheckBox cb_autologin;
        private Button btn_login;
        private LinkLabel lk_forget;
        private Panel pnlSms;
        private ComboBox cmb_area;
        private TextBox txt_mobile;
        private TextBox txt_code;
        private Button btn_getcode;
        private Label lb_newpwd;
        private TextBox txt_newpwd;
        private Button btn_smslogin;
        private Panel pnlQr;
        private PictureBox pb_qr;
        private Label lb_qrtip;
        private Label lb_msg;
        public LinkLabel proxy;
        private Timer timer_code;
        private Timer timer_qr;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pb_logo = new PictureBox();
            this.lk_pwd = new LinkLabel();
            this.lk_sms = new LinkLabel();
            this.lk_qr = new LinkLabel();
            this.pnlPassword = new Panel();
            this.txt_user = new TextBox();
            this.txt_pwd = new TextBox();
            this.cb_remember = new CheckBox();
            this.cb_autologin = new CheckBox();
            this.btn_login = new Button();
            this.lk_forget = new LinkLabel();
            this.pnlSms = new Panel();
            this.cmb_area = new ComboBox();
            this.txt_mobile = new TextBox();
            this.txt_code = new TextBox();
            this.btn_getcode = new Button();
            this.lb_newpwd = new Label();
            this.txt_newpwd = new TextBox();
            this.btn_smslogin = new Button();
            this.pnlQr = new Panel();
            this.pb_qr = new PictureBox();
            this.lb_qrtip = new Label();
            this.lb_msg = new Label();
            this.proxy = new LinkLabel();
            this.timer_code = new Timer(this.components);
            this.timer_qr = new Timer(this.components);
            this.SuspendLayout();
            //
            // 标志与登录方式
            //
            this.pb_logo.Image = Properties.Resources.logo;
            this.pb_logo.SizeMode = PictureBoxSizeMode.Zoom;
            this.pb_logo.Bounds = new Rectangle(150, 16, 100, 60);
            this.lk_pwd.Text = "密码登录";
            this.lk_pwd.Bounds = new Rectangle(40, 90, 100, 24);
            this.lk_pwd.Click += new System.EventHandler(this.lk_pwd_Click);
            this.lk_sms.Text = "验证码登录";
            this.lk_sms.Bounds = new Rectangle(150, 90, 100, 24);
            this.lk_sms.Click += new System.EventHandler(this.lk_sms_Click);
            this.lk_qr.Text = "扫码登录";
            this.lk_qr.Bounds = new Rectangle(280, 90, 100, 24);
            this.lk_qr.Click += new System.EventHandler(this.lk_qr_Click);
            //
            // 账号密码
            //
            this.txt_user.Bounds = new Rectangle(0, 0, 320, 28);
            this.txt_pwd.Bounds = new Rectangle(0, 44, 320, 28);
            this.txt_pwd.UseSystemPasswordChar = true;
            this.cb_remember.Text = "记住密码";
            this.cb_remember.Bounds = new Rectangle(0, 84, 100, 24);
            this.cb_autologin.Text = "自动登录";
            this.cb_autologin.Bounds = new Rectangle(110, 84, 100, 24);
            this.cb_autologin.CheckedChanged += new System.EventHandler(this.cb_autologin_CheckedChanged);
            this.lk_forget.Text = "忘记密码";
            this.lk_forget.Bounds = new Rectangle(240, 88, 80, 24);
            this.lk_forget.Click += new System.EventHandler(this.lk_forget_Click);
            this.btn_login.Text = "登录";
            this.btn_login.Bounds = new Rectangle(0, 120, 320, 36);
            this.btn_login.Click += new System.EventHandler(this.btn_login_Click);
            this.pnlPassword.Bounds = new Rectangle(40, 130, 320, 170);
            this.pnlPassword.Controls.AddRange(new Control[] { this.txt_user, this.txt_pwd, this.cb_remember, this.cb_autologin, this.lk_forget, this.btn_login });
            //
            // 短信验证码（也用于重置密码）
            //
            this.cmb_area.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmb_area.Bounds = new Rectangle(0, 0, 70, 28);
            this.txt_mobile.Bounds = new Rectangle(80, 0, 240, 28);
            this.txt_code.Bounds = new Rectangle(0, 40, 200, 28);
            this.btn_getcode.Text = "获取验证码";
            this.btn_getcode.Bounds = new Rectangle(210, 38, 110, 30);
            this.btn_getcode.Click += new System.EventHandler(this.btn_getcode_Click);
            this.lb_newpwd.Text = "新密码";
            this.lb_newpwd.Bounds = new Rectangle(0, 84, 60, 24);
            this.lb_newpwd.Visible = false;
            this.txt_newpwd.Bounds = new Rectangle(80, 80, 240, 28);
            this.txt_newpwd.UseSystemPasswordChar = true;
            this.txt_newpwd.Visible = false;
            this.btn_smslogin.Text = "登录";
            this.btn_smslogin.Bounds = new Rectangle(0, 120, 320, 36);
            this.btn_smslogin.Click += new System.EventHandler(this.btn_smslogin_Click);
            this.pnlSms.Bounds = new Rectangle(40, 130, 320, 170);
            this.pnlSms.Visible = false;
            this.pnlSms.Controls.AddRange(new Control[] { this.cmb_area, this.txt_mobile, this.txt_code, this.btn_getcode, this.lb_newpwd, this.txt_newpwd, this.btn_smslogin });
            //
            // 二维码
            //
            this.pb_qr.SizeMode = PictureBoxSizeMode.Zoom;
            this.pb_qr.Bounds = new Rectangle(80, 0, 160, 160);
            this.pb_qr.Click += new System.EventHandler(this.lk_qr_Click);
            this.lb_qrtip.TextAlign = ContentAlignment.MiddleCenter;
            this.lb_qrtip.Bounds = new Rectangle(0, 162, 320, 24);
            this.pnlQr.Bounds = new Rectangle(40, 124, 320, 190);
            this.pnlQr.Visible = false;
            this.pnlQr.Controls.AddRange(new Control[] { this.pb_qr, this.lb_qrtip });
            //
            // 提示与代理
            //
            this.lb_msg.ForeColor = Color.Red;
            this.lb_msg.Bounds = new Rectangle(40, 318, 320, 40);
            this.proxy.Text = "代理设置";
            this.proxy.Bounds = new Rectangle(40, 366, 120, 24);
            this.proxy.Click += new System.EventHandler(this.proxy_Click);
            this.timer_code.Interval = 1000;
            this.timer_code.Tick += new System.EventHandler(this.timer_code_Tick);
            this.timer_qr.Interval = 2000;
            this.timer_qr.Tick += new System.EventHandler(this.timer_qr_Tick);
            //
            // FrmLogin
            //
            this.AcceptButton = this.btn_login;
            this.BackColor = Color.White;
            this.ClientSize = new Size(400, 400);
            this.Font = new Font("微软雅黑", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Icon = Properties.Resources.normal;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "登录";
            this.Controls.AddRange(new Control[] { this.pb_logo, this.lk_pwd, this.lk_sms, this.lk_qr, this.pnlPassword, this.pnlSms, this.pnlQr, this.lb_msg, this.proxy });
            this.Load += new System.EventHandler(this.FrmLogin_Load);
            this.ResumeLayout(false);
        }
    }
}
