/*
 * Shows a borderless, always-on-top prompt with a message, an OK button and a Cancel button, and
 * reports the choice through DialogResult. One shared instance is created lazily by Initance, and
 * callers set its text through MsgContent. Dragging the blue title panel moves the window. Because
 * KeyPreview is on, the form handles Escape as Cancel on key-down, and Enter on key-up as
 * whichever button is focused.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using GalviRia.Common;
using GalviRia.UC;

namespace GalviRia.Forms
{
    /// <summary>
    /// 提醒框
    /// </summary>
    public class FrmWarmming : Form
    {
        private static FrmWarmming initance;
        private Panel panel1;
        private PictureBox pictureBox1;
        private Label lb_title;
        private Panel panel_title;
        private Label label1;
        public ImageList imageList1;
        private ExButton bt_cancel;
        private ExButton bt_ok;
        private PictureBox pb_close;
        /// <summary>
        /// When true, the next Enter release does not trigger OK. It is cleared after every Enter
        /// release that does not land on Cancel, so it suppresses only one Enter.
        /// </summary>
        public bool nosort = false;
        /// <summary>
        /// Set only while the left button is held on the title panel, so the window follows the
        /// mouse only during a drag.
        /// </summary>
        private bool canMove = false;
        private Point mouseOffset;
        private IContainer components = null;

        private FrmWarmming()
        {
            // ResizeRedraw repaints the whole client area on resize, so the one-pixel border drawn
            // in Paint stays aligned. Double buffering reduces flicker.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            InitializeComponent();
            FormFontSet.SetFont(this.Controls);
        }


        /// <summary>
        /// Created on first access and reused after that.
        /// </summary>
        public static FrmWarmming Initance
        {
            get
            {
                if (initance == null)
                    initance = new FrmWarmming();
                return initance;
            }
        }

        /// <summary>
        /// Write-only; the text replaces the default message in label1.
        /// </summary>
        public string MsgContent
        {
            set
            {
                label1.Text = value;
            }
        }

        private void bt_ok_Click(object sender, EventArgs e)
        {
            // For a form shown with ShowDialog, setting DialogResult closes it and returns this
            // value.
            this.DialogResult = DialogResult.OK;
        }

        private void bt_cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void panel_title_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                canMove = true;
                // Saves the press point relative to the title panel, so the window keeps the same
                // spot under the cursor.
                mouseOffset.X = e.X;
                mouseOffset.Y = e.Y;
            }
        }

        private void panel_title_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                canMove = false;
            }
        }

        private void panel_title_MouseMove(object sender, MouseEventArgs e)
        {
            if (canMove)
            {
                // Example: press at (100,20) in the title, then the cursor moves to screen
                // (600,300); the form moves to Left 500, Top 280.
                this.Top = Control.MousePosition.Y - mouseOffset.Y;
                this.Left = Control.MousePosition.X - mouseOffset.X;
            }
        }

        private void FrmWarmming_EnterDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // If Cancel has focus, Enter acts as Cancel. Otherwise it acts as OK unless nosort
                // is set.
                if (this.ActiveControl == bt_cancel)
                {
                    bt_cancel_Click(sender, e);
                }
                else
                {
                    if (!nosort)
                    {
                        bt_ok_Click(sender, e);
                    }
                    nosort = false;
                }
            }
        }

        private void Alert_EscDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                bt_cancel_Click(sender, e);
            }
        }

        private void FrmAlert_Paint(object sender, PaintEventArgs e)
        {
            Color borderColor = Color.FromArgb(200, 200, 200);
            // The form's Padding (1,0,1,1) keeps the docked panels from covering this border.
            BaseDraw.DrawBorder(e, this.ClientRectangle, borderColor, 1);
        }

        private static Point okLocation = new Point(237, 121);

        /// <summary>
        /// With isDefault false, the button is centred horizontally and keeps its Y. Example: panel
        /// width 543 and button width 126 give X = (543-126)/2 = 208.
        /// </summary>
        private static void SetOKLocation(Button bt_ok, Panel panel1, bool isDefault)
        {
            if (isDefault)
            {
                bt_ok.Location = okLocation;
            }
            else
            {
                Point p = new Point();
                p.X = (panel1.Width - bt_ok.Width) / 2;
                p.Y = bt_ok.Location.Y;
                bt_ok.Location = p;
            }
        }

        private void pb_close_Click(object sender, EventArgs e)
        {
            this.Close();
        }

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
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FrmWarmming));
            this.panel1 = new Panel();
            this.bt_ok = new ExButton();
            this.bt_cancel = new ExButton();
            this.label1 = new Label();
            this.pictureBox1 = new PictureBox();
            this.lb_title = new Label();
            this.panel_title = new Panel();
            this.pb_close = new PictureBox();
            this.imageList1 = new ImageList(this.components);
            this.panel1.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel_title.SuspendLayout();
            ((ISupportInitialize)(this.pb_close)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.FromArgb(248, 248, 248);
            this.panel1.Controls.Add(this.bt_ok);
            this.panel1.Controls.Add(this.bt_cancel);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(1, 45);
            this.panel1.Margin = new Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(543, 205);
            this.panel1.TabIndex = 6;
            // 
            // bt_ok
            // 
            this.bt_ok.BackColor = Color.FromArgb(0, 97, 169);
            this.bt_ok.BorderColor = SystemColors.Control;
            this.bt_ok.FlatAppearance.BorderSize = 0;
            this.bt_ok.FlatAppearance.MouseDownBackColor = Color.FromArgb(2, 138, 230);
            this.bt_ok.FlatAppearance.MouseOverBackColor = Color.FromArgb(2, 138, 230);
            this.bt_ok.FlatStyle = FlatStyle.Flat;
            this.bt_ok.Font = new Font("微软雅黑", 11F);
            this.bt_ok.ForeColor = Color.White;
            this.bt_ok.InvalidTime = 2500;
            this.bt_ok.Location = new Point(132, 139);
            this.bt_ok.Margin = new Padding(1, 4, 1, 4);
            this.bt_ok.Name = "bt_ok";
            this.bt_ok.ShowBorder = false;
            this.bt_ok.Size = new Size(126, 38);
            this.bt_ok.TabIndex = 9;
            this.bt_ok.Text = "重新登录";
            this.bt_ok.UseVisualStyleBackColor = false;
            this.bt_ok.Click += new EventHandler(this.bt_ok_Click);
            // 
            // bt_cancel
            // 
            this.bt_cancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.bt_cancel.BackColor = Color.FromArgb(247, 249, 253);
            this.bt_cancel.BorderColor = Color.FromArgb(221, 229, 239);
            this.bt_cancel.FlatAppearance.BorderSize = 0;
            this.bt_cancel.FlatAppearance.MouseDownBackColor = Color.FromArgb(231, 244, 253);
            this.bt_cancel.FlatAppearance.MouseOverBackColor = Color.FromArgb(231, 244, 253);
            this.bt_cancel.FlatStyle = FlatStyle.Flat;
            this.bt_cancel.Font = new Font("微软雅黑", 11F);
            this.bt_cancel.ForeColor = Color.FromArgb(90, 99, 120);
            this.bt_cancel.InvalidTime = 2500;
            this.bt_cancel.Location = new Point(278, 139);
            this.bt_cancel.Margin = new Padding(27, 4, 1, 4);
            this.bt_cancel.Name = "bt_cancel";
            this.bt_cancel.ShowBorder = true;
            this.bt_cancel.Size = new Size(126, 38);
            this.bt_cancel.TabIndex = 10;
            this.bt_cancel.Text = "取消";
            this.bt_cancel.UseVisualStyleBackColor = false;
            this.bt_cancel.Click += new EventHandler(this.bt_cancel_Click);
            // 
            // label1
            // 
            this.label1.Font = new Font("微软雅黑", 11F);
            this.label1.ForeColor = Color.FromArgb(90, 99, 120);
            this.label1.Location = new Point(96, 16);
            this.label1.Margin = new Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(421, 95);
            this.label1.TabIndex = 5;
            this.label1.Text = "当前运行环境不是推荐配置，建议您把电脑缩放比调整为100%；显示效果最佳！";
            this.label1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.InitialImage = null;
            this.pictureBox1.Location = new Point(44, 49);
            this.pictureBox1.Margin = new Padding(4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(33, 31);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // lb_title
            // 
            this.lb_title.AutoSize = true;
            this.lb_title.Font = new Font("微软雅黑", 11F);
            this.lb_title.ForeColor = Color.White;
            this.lb_title.Location = new Point(9, 9);
            this.lb_title.Margin = new Padding(4, 0, 4, 0);
            this.lb_title.Name = "lb_title";
            this.lb_title.Size = new Size(50, 25);
            this.lb_title.TabIndex = 8;
            this.lb_title.Text = "提示";
            // 
            // panel_title
            // 
            this.panel_title.BackColor = Color.FromArgb(0, 97, 169);
            this.panel_title.Controls.Add(this.pb_close);
            this.panel_title.Controls.Add(this.lb_title);
            this.panel_title.Dock = DockStyle.Top;
            this.panel_title.Location = new Point(1, 0);
            this.panel_title.Margin = new Padding(0);
            this.panel_title.Name = "panel_title";
            this.panel_title.Size = new Size(543, 45);
            this.panel_title.TabIndex = 5;
            this.panel_title.MouseDown += new MouseEventHandler(this.panel_title_MouseDown);
            this.panel_title.MouseMove += new MouseEventHandler(this.panel_title_MouseMove);
            this.panel_title.MouseUp += new MouseEventHandler(this.panel_title_MouseUp);
            // 
            // pb_close
            // 
            this.pb_close.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.pb_close.BackColor = Color.Transparent;
            this.pb_close.Image = Properties.Resources.Warmingclose;
            this.pb_close.Location = new Point(495, 8);
            this.pb_close.Margin = new Padding(4, 2, 4, 2);
            this.pb_close.Name = "pb_close";
            this.pb_close.Size = new Size(30, 32);
            this.pb_close.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pb_close.TabIndex = 9;
            this.pb_close.TabStop = false;
            this.pb_close.Tag = "2";
            this.pb_close.Click += new EventHandler(this.pb_close_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "btnormal.png");
            this.imageList1.Images.SetKeyName(1, "bthover.png");
            this.imageList1.Images.SetKeyName(2, "btdown.png");
            // 
            // FrmWarmming
            // 
            this.AutoScaleDimensions = new SizeF(8F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new Size(545, 251);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel_title);
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.Margin = new Padding(4);
            this.Name = "FrmWarmming";
            this.Padding = new Padding(1, 0, 1, 1);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "提示信息";
            this.TopMost = true;
            this.Paint += new PaintEventHandler(this.FrmAlert_Paint);
            this.KeyDown += new KeyEventHandler(this.Alert_EscDown);
            this.KeyUp += new KeyEventHandler(this.FrmWarmming_EnterDown);
            this.panel1.ResumeLayout(false);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel_title.ResumeLayout(false);
            this.panel_title.PerformLayout();
            ((ISupportInitialize)(this.pb_close)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
