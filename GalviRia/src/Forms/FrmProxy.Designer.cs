using System.Drawing;
using System.Windows.Forms;
using GalviRia.Properties;
using GalviRia.UC;
namespace GalviRia.Forms
{
    partial class FrmProxy
    {
        private System.ComponentModel.IContainer components = null;

        private ExLabel name;
        private ExLabel labelEx1;
        private ExTextBox txt_pwd;
        private ExTextBox txt_port;
        private ExTextBox txt_address;
        private ExLabel labelEx3;
        private ExTextBox txt_name;
        private ExLabel address;
        private ExLabel labelEx2;
        private ExImageButton btn_test;
        private CheckBox checkBox_Proxy;
        private PictureBox img_loading;
        private ExPanel exPanel2;
        private Label msg_test;
        private Panel panel2;
        private ExPanel exPanel4;
        private ExButton btn_ok;
        private ExButton btnCancel;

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
            this.name = new ExLabel();
            this.txt_pwd = new ExTextBox();
            this.labelEx1 = new ExLabel();
            this.txt_port = new ExTextBox();
            this.labelEx3 = new ExLabel();
            this.txt_address = new ExTextBox();
            this.txt_name = new ExTextBox();
            this.img_loading = new PictureBox();
            this.btn_test = new ExImageButton();
            this.labelEx2 = new ExLabel();
            this.address = new ExLabel();
            this.checkBox_Proxy = new CheckBox();
            this.exPanel2 = new ExPanel();
            this.msg_test = new Label();
            this.panel2 = new Panel();
            this.exPanel4 = new ExPanel();
            this.btnCancel = new ExButton();
            this.btn_ok = new ExButton();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pb_close)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.img_loading)).BeginInit();
            this.exPanel2.SuspendLayout();
            this.panel2.SuspendLayout();
            this.exPanel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Font = new Font("微软雅黑", 9F);
            this.splitContainer1.Margin = new Padding(3, 4, 3, 4);
            this.splitContainer1.Panel1.Font = new Font("微软雅黑", 9F);
            this.splitContainer1.Panel1.Padding = new Padding(0, 0, 13, 0);
            this.splitContainer1.Panel2.Controls.Add(this.panel2);
            this.splitContainer1.Panel2.Controls.Add(this.exPanel4);
            this.splitContainer1.Panel2.Controls.Add(this.labelEx3);
            this.splitContainer1.Size = new Size(759, 416);
            this.splitContainer1.SplitterDistance = 41;
            // 
            // lblTitle
            // 
            this.lblTitle.Margin = new Padding(3, 0, 3, 0);
            this.lblTitle.Text = "代理设置";
            // 
            // name
            // 
            this.name.Anchor = AnchorStyles.Right;
            this.name.AutoSize = true;
            this.name.Font = new Font("微软雅黑", 11F);
            this.name.ForeColor = Color.FromArgb(90, 99, 120);
            this.name.Location = new Point(61, 135);
            this.name.Margin = new Padding(5, 0, 5, 0);
            this.name.Name = "name";
            this.name.Size = new Size(88, 25);
            this.name.TabIndex = 25;
            this.name.Text = "用户名：";
            // 
            // txt_pwd
            // 
            this.txt_pwd.Anchor = AnchorStyles.Left;
            this.txt_pwd.BorderStyle = BorderStyle.FixedSingle;
            this.txt_pwd.Font = new Font("微软雅黑", 11F);
            this.txt_pwd.ForeColor = Color.FromArgb(90, 99, 120);
            this.txt_pwd.HotTrack = false;
            this.txt_pwd.Location = new Point(474, 131);
            this.txt_pwd.Margin = new Padding(5, 5, 5, 5);
            this.txt_pwd.MaxLength = 100;
            this.txt_pwd.Name = "txt_pwd";
            this.txt_pwd.PasswordChar = '*';
            this.txt_pwd.Size = new Size(194, 32);
            this.txt_pwd.TabIndex = 27;
            this.txt_pwd.TextChanged += new System.EventHandler(this.txt_pwd_TextChanged);
            // 
            // labelEx1
            // 
            this.labelEx1.Anchor = AnchorStyles.Right;
            this.labelEx1.AutoSize = true;
            this.labelEx1.Font = new Font("微软雅黑", 11F);
            this.labelEx1.ForeColor = Color.FromArgb(90, 99, 120);
            this.labelEx1.Location = new Point(383, 135);
            this.labelEx1.Margin = new Padding(5, 0, 5, 0);
            this.labelEx1.Name = "labelEx1";
            this.labelEx1.Size = new Size(87, 25);
            this.labelEx1.TabIndex = 28;
            this.labelEx1.Text = "密   码：";
            // 
            // txt_port
            // 
            this.txt_port.Anchor = AnchorStyles.Left;
            this.txt_port.BorderStyle = BorderStyle.FixedSingle;
            this.txt_port.Font = new Font("微软雅黑", 11F);
            this.txt_port.ForeColor = Color.FromArgb(90, 99, 120);
            this.txt_port.HotTrack = false;
            this.txt_port.Location = new Point(474, 81);
            this.txt_port.Margin = new Padding(5, 5, 5, 5);
            this.txt_port.MaxLength = 10;
            this.txt_port.Name = "txt_port";
            this.txt_port.Size = new Size(194, 32);
            this.txt_port.TabIndex = 29;
            this.txt_port.TextChanged += new System.EventHandler(this.txt_port_TextChanged);
            // 
            // labelEx3
            // 
            this.labelEx3.Anchor = AnchorStyles.Right;
            this.labelEx3.AutoSize = true;
            this.labelEx3.Font = new Font("微软雅黑", 9F);
            this.labelEx3.ForeColor = Color.Black;
            this.labelEx3.Location = new Point(3759, -5258);
            this.labelEx3.Margin = new Padding(5, 0, 5, 0);
            this.labelEx3.Name = "labelEx3";
            this.labelEx3.Size = new Size(54, 20);
            this.labelEx3.TabIndex = 31;
            this.labelEx3.Text = "端口：";
            // 
            // txt_address
            // 
            this.txt_address.Anchor = AnchorStyles.Left;
            this.txt_address.BorderStyle = BorderStyle.FixedSingle;
            this.txt_address.Font = new Font("微软雅黑", 11F);
            this.txt_address.ForeColor = Color.FromArgb(90, 99, 120);
            this.txt_address.HotTrack = false;
            this.txt_address.Location = new Point(157, 81);
            this.txt_address.Margin = new Padding(5, 5, 5, 5);
            this.txt_address.MaxLength = 32;
            this.txt_address.Name = "txt_address";
            this.txt_address.Size = new Size(186, 32);
            this.txt_address.TabIndex = 32;
            this.txt_address.TextChanged += new System.EventHandler(this.txt_address_TextChanged);
            // 
            // txt_name
            // 
            this.txt_name.Anchor = AnchorStyles.Left;
            this.txt_name.BorderStyle = BorderStyle.FixedSingle;
            this.txt_name.Font = new Font("微软雅黑", 11F);
            this.txt_name.ForeColor = Color.FromArgb(90, 99, 120);
            this.txt_name.HotTrack = false;
            this.txt_name.Location = new Point(157, 131);
            this.txt_name.Margin = new Padding(5, 5, 5, 5);
            this.txt_name.MaxLength = 100;
            this.txt_name.Name = "txt_name";
            this.txt_name.Size = new Size(186, 32);
            this.txt_name.TabIndex = 33;
            this.txt_name.TextChanged += new System.EventHandler(this.txt_name_TextChanged);
            // 
            // img_loading
            // 
            this.img_loading.Image = Resources.loading1;
            this.img_loading.Location = new Point(190, 185);
            this.img_loading.Margin = new Padding(5, 5, 5, 5);
            this.img_loading.Name = "img_loading";
            this.img_loading.Size = new Size(44, 38);
            this.img_loading.SizeMode = PictureBoxSizeMode.StretchImage;
            this.img_loading.TabIndex = 40;
            this.img_loading.TabStop = false;
            this.img_loading.Visible = false;
            // 
            // btn_test
            // 
            this.btn_test.BackColor = Color.FromArgb(248, 248, 248);
            this.btn_test.BackgroundImage = Resources.btn_Normal;
            this.btn_test.ButtonText = "测试";
            this.btn_test.DisplayType = null;
            this.btn_test.Font = new Font("微软雅黑", 11F);
            this.btn_test.ImageHover = Resources.btn_Hover;
            this.btn_test.ImagePress = Resources.btn_Press;
            this.btn_test.Location = new Point(60, 187);
            this.btn_test.Margin = new Padding(5, 5, 5, 5);
            this.btn_test.Name = "btn_test";
            this.btn_test.Size = new Size(82, 34);
            this.btn_test.TabIndex = 37;
            this.btn_test.Click += new ExImageButton.ClickEventHandler(this.btn_test_Click);
            // 
            // labelEx2
            // 
            this.labelEx2.Anchor = AnchorStyles.Right;
            this.labelEx2.AutoSize = true;
            this.labelEx2.Font = new Font("微软雅黑", 11F);
            this.labelEx2.ForeColor = Color.FromArgb(90, 99, 120);
            this.labelEx2.Location = new Point(384, 84);
            this.labelEx2.Margin = new Padding(5, 0, 5, 0);
            this.labelEx2.Name = "labelEx2";
            this.labelEx2.Size = new Size(87, 25);
            this.labelEx2.TabIndex = 35;
            this.labelEx2.Text = "端   口：";
            // 
            // address
            // 
            this.address.Anchor = AnchorStyles.Right;
            this.address.AutoSize = true;
            this.address.Font = new Font("微软雅黑", 11F);
            this.address.ForeColor = Color.FromArgb(90, 99, 120);
            this.address.Location = new Point(61, 84);
            this.address.Margin = new Padding(5, 0, 5, 0);
            this.address.Name = "address";
            this.address.Size = new Size(93, 25);
            this.address.TabIndex = 34;
            this.address.Text = "地    址：";
            // 
            // checkBox_Proxy
            // 
            this.checkBox_Proxy.AutoSize = true;
            this.checkBox_Proxy.Cursor = Cursors.Hand;
            this.checkBox_Proxy.Font = new Font("微软雅黑", 11F);
            this.checkBox_Proxy.Location = new Point(60, 22);
            this.checkBox_Proxy.Margin = new Padding(5, 5, 5, 5);
            this.checkBox_Proxy.Name = "checkBox_Proxy";
            this.checkBox_Proxy.Size = new Size(171, 29);
            this.checkBox_Proxy.TabIndex = 2;
            this.checkBox_Proxy.Text = "使用 HTTP 代理";
            this.checkBox_Proxy.UseVisualStyleBackColor = true;
            this.checkBox_Proxy.Click += new System.EventHandler(this.checkBox_Proxy_Click);
            // 
            // exPanel2
            // 
            this.exPanel2.BackColor = Color.FromArgb(247, 249, 253);
            this.exPanel2.BorderColor = Color.FromArgb(8, 160, 241);
            this.exPanel2.Controls.Add(this.msg_test);
            this.exPanel2.Controls.Add(this.img_loading);
            this.exPanel2.Controls.Add(this.checkBox_Proxy);
            this.exPanel2.Controls.Add(this.btn_test);
            this.exPanel2.Controls.Add(this.txt_port);
            this.exPanel2.Controls.Add(this.name);
            this.exPanel2.Controls.Add(this.labelEx2);
            this.exPanel2.Controls.Add(this.txt_pwd);
            this.exPanel2.Controls.Add(this.address);
            this.exPanel2.Controls.Add(this.labelEx1);
            this.exPanel2.Controls.Add(this.txt_name);
            this.exPanel2.Controls.Add(this.txt_address);
            this.exPanel2.Dock = DockStyle.Fill;
            this.exPanel2.Font = new Font("微软雅黑", 10F);
            this.exPanel2.ForeColor = Color.FromArgb(90, 99, 120);
            this.exPanel2.Location = new Point(19, 18);
            this.exPanel2.Margin = new Padding(5, 5, 5, 5);
            this.exPanel2.Name = "exPanel2";
            this.exPanel2.Size = new Size(721, 277);
            this.exPanel2.TabIndex = 35;
            // 
            // msg_test
            // 
            this.msg_test.AutoSize = true;
            this.msg_test.ForeColor = Color.Red;
            this.msg_test.Location = new Point(157, 221);
            this.msg_test.Margin = new Padding(5, 0, 5, 0);
            this.msg_test.Name = "msg_test";
            this.msg_test.Size = new Size(0, 23);
            this.msg_test.TabIndex = 41;
            // 
            // panel2
            // 
            this.panel2.AutoSize = true;
            this.panel2.BackColor = Color.White;
            this.panel2.Controls.Add(this.exPanel2);
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Font = new Font("微软雅黑", 10F);
            this.panel2.Location = new Point(0, 0);
            this.panel2.Margin = new Padding(0);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new Padding(19, 18, 19, 18);
            this.panel2.Size = new Size(759, 313);
            this.panel2.TabIndex = 37;
            // 
            // exPanel4
            // 
            this.exPanel4.BackColor = Color.FromArgb(247, 247, 247);
            this.exPanel4.BorderColor = Color.FromArgb(8, 160, 241);
            this.exPanel4.Controls.Add(this.btnCancel);
            this.exPanel4.Controls.Add(this.btn_ok);
            this.exPanel4.Dock = DockStyle.Bottom;
            this.exPanel4.Font = new Font("微软雅黑", 10F);
            this.exPanel4.ForeColor = Color.FromArgb(90, 99, 120);
            this.exPanel4.Location = new Point(0, 313);
            this.exPanel4.Margin = new Padding(0);
            this.exPanel4.Name = "exPanel4";
            this.exPanel4.PanelStyle = PanelStyle.Top;
            this.exPanel4.Size = new Size(759, 61);
            this.exPanel4.TabIndex = 18;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnCancel.BackColor = Color.FromArgb(247, 249, 253);
            this.btnCancel.BorderColor = Color.FromArgb(221, 229, 239);
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.FlatAppearance.MouseDownBackColor = Color.FromArgb(231, 244, 253);
            this.btnCancel.FlatAppearance.MouseOverBackColor = Color.FromArgb(231, 244, 253);
            this.btnCancel.FlatStyle = FlatStyle.Flat;
            this.btnCancel.Font = new Font("微软雅黑", 11F);
            this.btnCancel.ForeColor = Color.FromArgb(90, 99, 120);
            this.btnCancel.InvalidTime = 2500;
            this.btnCancel.Location = new Point(649, 13);
            this.btnCancel.Margin = new Padding(1, 1, 53, 1);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.ShowBorder = true;
            this.btnCancel.Size = new Size(90, 35);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btn_cancel_Click);
            // 
            // btn_ok
            // 
            this.btn_ok.BackColor = Color.FromArgb(0, 97, 169);
            this.btn_ok.BorderColor = SystemColors.Control;
            this.btn_ok.FlatAppearance.MouseDownBackColor = Color.FromArgb(2, 138, 230);
            this.btn_ok.FlatAppearance.MouseOverBackColor = Color.FromArgb(2, 138, 230);
            this.btn_ok.FlatStyle = FlatStyle.Flat;
            this.btn_ok.Font = new Font("微软雅黑", 11F);
            this.btn_ok.ForeColor = Color.White;
            this.btn_ok.InvalidTime = 2500;
            this.btn_ok.Location = new Point(540, 13);
            this.btn_ok.Margin = new Padding(5, 5, 5, 5);
            this.btn_ok.Name = "btn_ok";
            this.btn_ok.ShowBorder = false;
            this.btn_ok.Size = new Size(90, 35);
            this.btn_ok.TabIndex = 0;
            this.btn_ok.Text = "确定";
            this.btn_ok.UseVisualStyleBackColor = false;
            this.btn_ok.Click += new System.EventHandler(this.btn_ok_Click);
            // 
            // FrmProxy
            // 
            this.AutoScaleDimensions = new SizeF(9F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new Size(761, 418);
            this.Margin = new Padding(5, 4, 5, 4);
            this.Name = "FrmProxy";
            this.Padding = new Padding(1);
            this.Text = "代理设置";
            this.Load += new System.EventHandler(this.Proxy_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pb_close)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.img_loading)).EndInit();
            this.exPanel2.ResumeLayout(false);
            this.exPanel2.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.exPanel4.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
