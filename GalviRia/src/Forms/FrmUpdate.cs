/*
 * Shows an update prompt as one shared form in the bottom-right corner of the working area, owned
 * by the main form, and tracks its visibility in the static UpdateState. ShowForm opens it only
 * from None, ActivateForm reopens it from Show or Hide, and HideForm hides it only from Show. The
 * cancel and close buttons hide it and set NextRemind, after which ShowForm and ActivateForm no
 * longer open it. The OK button asks the main form to relogin.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GalviRia.Common;
using GalviRia.UC;

namespace GalviRia.Forms
{
    public class FrmUpdate : FrmBaseFormEx
    {
        private static FrmUpdate _instance;
        public static UpdateState UpdateState;

        private ExPanel exPanel2;
        private ExButton btnCancle;
        private ExButton btnOK;
        private Panel panel2;
        private ExPanel exPanel1;
        private Label label1;
        private PictureBox pictureBox1;

        private IContainer components = null;

        public static FrmUpdate GetInstance()
        {
            // A disposed instance is replaced, so once the form has been closed, callers receive a
            // fresh form.
            if (_instance == null || _instance.IsDisposed) _instance = new FrmUpdate();
            return _instance;
        }

        #region 露出方法

        /// <summary>
        ///     显示窗体
        /// </summary>
        public static void ShowForm()
        {
            if (UpdateState == UpdateState.None) OpenForm();
        }

        /// <summary>
        ///     激活窗体
        /// </summary>
        public static void ActivateForm()
        {
            if (UpdateState == UpdateState.Show || UpdateState == UpdateState.Hide) OpenForm();
        }

        private static void OpenForm()
        {
            var frm = GetInstance();
            frm.Activate();
            frm.Owner = FrmMain.GetInstance();
            frm.Show();
            UpdateState = UpdateState.Show;
        }

        /// <summary>
        ///     隐藏窗体
        /// </summary>
        public static void HideForm()
        {
            if (UpdateState == UpdateState.Show)
            {
                var frm = GetInstance();
                frm.Hide();
                UpdateState = UpdateState.Hide;
            }
        }

  
        /// <summary>
        ///     改变窗体位置
        /// </summary>
        public static void ChangeLocation()
        {
            if (UpdateState == UpdateState.Show || UpdateState == UpdateState.Hide)
            {
                var frm = GetInstance();
                frm.SetPostion();
            }
        }
        #endregion

        #region 窗体加载，绘制，定位

        public FrmUpdate()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer, true);
            InitializeComponent();
        }

        private void FrmUpdate_Load(object sender, EventArgs e)
        {
            SetPostion();
        }

        private void SetPostion()
        {
            // Places the form flush with the right and bottom of the working area: a 1920 x 1040
            // area and a form 526 wide and 236 high give a Location of (1394, 804).
            var ss = Screen.GetWorkingArea(this);
            var width = ss.Width;
            var height = ss.Height;
            var x = width - Width;
            var y = height - Height;
            Location = new Point(x, y);
        }

        /// <summary>
        ///     重绘窗体边框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmAlert_Paint(object sender, PaintEventArgs e)
        {
            var borderColor = Color.FromArgb(200, 200, 200);
            BaseDraw.DrawBorder(e, ClientRectangle, borderColor, 1);
        }

        private bool canMove = false;

        Point mouseOffset = new Point();

        /// <summary>
        ///     标题栏鼠标按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void panel_title_MouseDown(object sender, MouseEventArgs e)
        {
            // Stores the press point relative to the title panel. MouseMove subtracts it from the
            // screen cursor position so the grabbed point stays under the cursor: a press at (40,
            // 10) with the cursor at (600, 300) gives Left 560 and Top 290.
            if (e.Button == MouseButtons.Left)
            {
                canMove = true;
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
                Top = MousePosition.Y - mouseOffset.Y;
                Left = MousePosition.X - mouseOffset.X;
            }
        }
        #endregion

        #region 界面交互

        /// <summary>
        ///     确定更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            FrmMain.GetInstance().relogin();
        }

        private void btnCancle_Click(object sender, EventArgs e)
        {
            // HideForm acts only while UpdateState is Show, so it must run before UpdateState is
            // set to NextRemind.
            HideForm();
            UpdateState = UpdateState.NextRemind;
        }

        /// <summary>
        /// The base class also subscribes its own handler to pb_close.Click, and that handler runs
        /// first and calls Close.
        /// </summary>
        private void pb_close_Click(object sender, EventArgs e)
        {
            HideForm();
            UpdateState = UpdateState.NextRemind;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// Adjusts the inherited title-bar controls created by the base constructor, then fills
        /// Panel2 with a white message area above a bottom button bar. Load and Click both run
        /// FrmUpdate_Load, so clicking the form snaps it back to the corner.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(FrmUpdate));
            exPanel2 = new ExPanel();
            btnCancle = new ExButton();
            btnOK = new ExButton();
            panel2 = new Panel();
            exPanel1 = new ExPanel();
            label1 = new Label();
            pictureBox1 = new PictureBox();
            ((ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            ((ISupportInitialize)pb_close).BeginInit();
            exPanel2.SuspendLayout();
            panel2.SuspendLayout();
            exPanel1.SuspendLayout();
            ((ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // splitContainer1
            // 
            splitContainer1.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Location = new Point(1, 0);
            splitContainer1.Margin = new Padding(3, 4, 3, 4);
            splitContainer1.Panel1.BackColor = Color.FromArgb(0, 97, 169);
            splitContainer1.Panel1.Padding = new Padding(0, 0, 15, 0);
            splitContainer1.Panel2.BackColor = Color.FromArgb(247, 247, 247);
            splitContainer1.Panel2.Controls.Add(panel2);
            splitContainer1.Panel2.Controls.Add(exPanel2);
            splitContainer1.Size = new Size(524, 235);
            splitContainer1.SplitterDistance = 29;
            // 
            // lblTitle
            // 
            lblTitle.Margin = new Padding(3, 0, 3, 0);
            lblTitle.Size = new Size(126, 25);
            lblTitle.Text = "荣大智慧云更新";
            // 
            // pb_close
            // 
            pb_close.Click += pb_close_Click;
            // 
            // exPanel2
            // 
            exPanel2.BackColor = Color.FromArgb(247, 247, 247);
            exPanel2.BorderColor = Color.FromArgb(8, 160, 241);
            exPanel2.Controls.Add(btnCancle);
            exPanel2.Controls.Add(btnOK);
            exPanel2.Dock = DockStyle.Bottom;
            exPanel2.Font = new Font("微软雅黑", 9F);
            exPanel2.ForeColor = Color.FromArgb(90, 99, 120);
            exPanel2.Location = new Point(0, 144);
            exPanel2.Margin = new Padding(3, 4, 3, 4);
            exPanel2.Name = "exPanel2";
            exPanel2.PanelStyle = PanelStyle.Top;
            exPanel2.Size = new Size(524, 61);
            exPanel2.TabIndex = 11;
            // 
            // btnCancle
            // 
            btnCancle.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCancle.BackColor = Color.FromArgb(247, 249, 253);
            btnCancle.BorderColor = Color.FromArgb(221, 229, 239);
            btnCancle.FlatAppearance.BorderSize = 0;
            btnCancle.FlatAppearance.MouseDownBackColor = Color.FromArgb(231, 244, 253);
            btnCancle.FlatAppearance.MouseOverBackColor = Color.FromArgb(231, 244, 253);
            btnCancle.FlatStyle = FlatStyle.Flat;
            btnCancle.Font = new Font("微软雅黑", 11F);
            btnCancle.ForeColor = Color.FromArgb(90, 99, 120);
            btnCancle.InvalidTime = 2500;
            btnCancle.Location = new Point(400, 14);
            btnCancle.Margin = new Padding(3, 4, 3, 4);
            btnCancle.Name = "btnCancle";
            btnCancle.ShowBorder = true;
            btnCancle.Size = new Size(105, 38);
            btnCancle.TabIndex = 2;
            btnCancle.Text = "稍后重启 ";
            btnCancle.UseVisualStyleBackColor = false;
            btnCancle.Click += btnCancle_Click;
            // 
            // btnOK
            // 
            btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnOK.BackColor = Color.FromArgb(0, 97, 169);
            btnOK.BorderColor = SystemColors.Control;
            btnOK.FlatAppearance.BorderSize = 0;
            btnOK.FlatAppearance.MouseDownBackColor = Color.FromArgb(2, 138, 230);
            btnOK.FlatAppearance.MouseOverBackColor = Color.FromArgb(2, 138, 230);
            btnOK.FlatStyle = FlatStyle.Flat;
            btnOK.Font = new Font("微软雅黑", 11F);
            btnOK.ForeColor = Color.White;
            btnOK.InvalidTime = 2500;
            btnOK.Location = new Point(272, 14);
            btnOK.Margin = new Padding(4, 5, 4, 5);
            btnOK.Name = "btnOK";
            btnOK.ShowBorder = false;
            btnOK.Size = new Size(105, 35);
            btnOK.TabIndex = 0;
            btnOK.Text = "立刻重启";
            btnOK.UseVisualStyleBackColor = false;
            btnOK.Click += btnOK_Click;
            // 
            // panel2
            // 
            panel2.BackColor = Color.White;
            panel2.Controls.Add(exPanel1);
            panel2.Dock = DockStyle.Fill;
            panel2.Location = new Point(0, 0);
            panel2.Margin = new Padding(4, 5, 4, 5);
            panel2.Name = "panel2";
            panel2.Padding = new Padding(19, 18, 19, 18);
            panel2.Size = new Size(524, 144);
            panel2.TabIndex = 12;
            // 
            // exPanel1
            // 
            exPanel1.BackColor = Color.FromArgb(247, 249, 253);
            exPanel1.BorderColor = Color.FromArgb(8, 160, 241);
            exPanel1.Controls.Add(label1);
            exPanel1.Controls.Add(pictureBox1);
            exPanel1.Dock = DockStyle.Fill;
            exPanel1.Font = new Font("微软雅黑", 12F);
            exPanel1.ForeColor = Color.FromArgb(90, 99, 120);
            exPanel1.Location = new Point(19, 18);
            exPanel1.Margin = new Padding(4, 5, 4, 5);
            exPanel1.Name = "exPanel1";
            exPanel1.PanelStyle = PanelStyle.Back;
            exPanel1.Size = new Size(486, 108);
            exPanel1.TabIndex = 9;
            // 
            // label1
            // 
            label1.Font = new Font("微软雅黑", 11F);
            label1.ForeColor = Color.FromArgb(90, 99, 120);
            label1.Location = new Point(64, 9);
            label1.Margin = new Padding(4, 0, 4, 0);
            label1.Name = "label1";
            label1.Size = new Size(406, 89);
            label1.TabIndex = 7;
            label1.Text = "检测到新版本，建议重启智慧云体验新版！";
            label1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // pictureBox1
            // 
            pictureBox1.Image = (Image)resources.GetObject("pictureBox1.Image");
            pictureBox1.InitialImage = null;
            pictureBox1.Location = new Point(14, 40);
            pictureBox1.Margin = new Padding(4);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(32, 29);
            pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox1.TabIndex = 6;
            pictureBox1.TabStop = false;
            // 
            // FrmUpdate
            // 
            AutoScaleDimensions = new SizeF(9F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            ClientSize = new Size(526, 236);
            KeyPreview = true;
            Margin = new Padding(3, 4, 3, 4);
            Name = "FrmUpdate";
            Padding = new Padding(1, 0, 1, 1);
            Text = "荣大智慧云更新";
            Load += FrmUpdate_Load;
            Click += FrmUpdate_Load;
            Paint += FrmAlert_Paint;
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel1.PerformLayout();
            splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            ((ISupportInitialize)pb_close).EndInit();
            exPanel2.ResumeLayout(false);
            panel2.ResumeLayout(false);
            exPanel1.ResumeLayout(false);
            ((ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
