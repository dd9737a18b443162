/*
 * Provides a borderless form with a painted one-pixel grey border and a custom blue title bar. The
 * title bar is the top panel of a horizontal SplitContainer and holds the title label and a close
 * picture box. The constructor builds the controls, turns on double-buffered user painting, and
 * records the close button's designer size as its unscaled baseline. OnSizeChanged records the
 * horizontal auto-scale factor, and Load uses it to move the title and to resize and move the
 * close button; at factor 1 the designer layout is kept. Hover, leave and press on the close
 * button swap its image through virtual hooks that subclasses can override.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using GalviRia.Common;
using GalviRia.Properties;

namespace GalviRia.Forms
{
    /// <summary>
    /// FrmBaseFormEx
    /// </summary>
    public class FrmBaseFormEx : FormBase
    {
        private readonly ToolTip _toolTip;

        public SplitContainer splitContainer1;
        protected Label lblTitle;
        protected PictureBox pb_close;

        readonly int closeWidth = 0;
        readonly int closeHeight = 0;
        readonly double factorHeight = 1f;
        double factorWidth = 1f;

        private IContainer components = null;

        public CursorHelper CursorHelper = new CursorHelper();
        #region 构造函数

        /// <summary>
        /// Initializes a new instance of the <see cref="FrmBaseFormEx"/> class.
        /// </summary>
        public FrmBaseFormEx()
        {
            // InitializeComponent must run first because pb_close only exists after it. closeWidth
            // and closeHeight read the button's designer size (20 x 20) as the baseline that
            // SetClosetBtnLocation later multiplies by the scale factor.
            InitializeComponent();
            SetStyles();
            _toolTip = new ToolTip();

            Paint += BaseTest_Paint;
            Load += Basetest_Load;

            closeWidth = pb_close.Width;
            closeHeight = pb_close.Height;
        }

        #endregion        
        #region 标题
        /// <summary>
        /// 获取或设置窗体标题
        /// </summary>
        public override string Text
        {
            get => base.Text;
            // Also copies the text into lblTitle, so setting Text relies on lblTitle having been
            // created by InitializeComponent.
            set
            {
                base.Text = value;
                lblTitle.Text = Text;
            }
        }

        /// <summary>
        /// 窗体大小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Basetest_Load(object sender, EventArgs e)
        {
            // Skipped in the designer so the layout shown there is not rearranged.
            if (!DesignMode)
            {
                SetTopLocation();
                ToolTip.SetToolTip(pb_close, "关闭");
            }
        }
        #endregion

        #region 关闭按钮
        internal ToolTip ToolTip => _toolTip;

        private void pb_close_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void pb_close_MouseEnter(object sender, EventArgs e)
        {
            OnHoverCloseBtn(pb_close);
        }


        /// <summary>
        /// 鼠标hover关闭按钮
        /// </summary>
        /// <param name="pb"></param>
        public virtual void OnHoverCloseBtn(PictureBox pb)
        {
            ImageHelper.PictureBoxImageSwitch(pb, ButtonType.Close, ButtonStatus.Hover);
        }

        private void pb_close_MouseLeave(object sender, EventArgs e)
        {
            OnLeaveCloseBtn(pb_close);
        }

        /// <summary>
        /// 离开关闭按钮
        /// </summary>
        /// <param name="pb"></param>
        public virtual void OnLeaveCloseBtn(PictureBox pb)
        {
            ImageHelper.PictureBoxImageSwitch(pb, ButtonType.Close, ButtonStatus.Normal);
        }

        private void pb_close_MouseDown(object sender, MouseEventArgs e)
        {
            OnCloseBtnDown(pb_close);
        }

        /// <summary>
        /// 按下关闭按钮
        /// </summary>
        /// <param name="pb"></param>
        public virtual void OnCloseBtnDown(PictureBox pb)
        {
            ImageHelper.PictureBoxImageSwitch(pb, ButtonType.Close, ButtonStatus.Press);
        }
        #endregion     
        #region 窗体事件
        /// <summary>
        /// 标题栏鼠标按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void panel_Title_MouseDown(object sender, MouseEventArgs e)
        {
            // Only a left-button press on the title panel hands the form to
            // RenderHelper.MoveWindow; other buttons are ignored.
            if (e.Button == MouseButtons.Left)
            {
                RenderHelper.MoveWindow(this);
            }     
        }
        /// <summary>
        /// 防止闪烁
        /// </summary>
        /// <returns></returns>
        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                if (!DesignMode)
                {
                    //防止闪烁
                    cp.ExStyle |= 0x02000000;
                    //绘制阴影边框 比如我们在标题栏后面在放一个label1，默认情况下label1会遮挡阴影 0x00020000
                    cp.ClassStyle |= 0x00020000;
                }
                return cp;
            }
        }
       
        /// <summary>
        /// The form has no system border, so a 1-pixel grey frame is drawn around the whole client
        /// area on each paint; ResizeRedraw, set in SetStyles, makes it repaint after a resize.
        /// </summary>
        private void BaseTest_Paint(object sender, PaintEventArgs e)
        {
            var borderColor = Color.FromArgb(200, 200, 200);
            BaseDraw.DrawBorder(e, ClientRectangle, borderColor, 1);
        }
        #endregion

        #region 窗体自适应

        private void SetStyles()
        {
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            UpdateStyles();
        }


        /// <summary>
        /// Keeps the last horizontal AutoScaleFactor that differs from 1; SetTopLocation reads it
        /// on Load and does nothing while it is still 1.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            if (AutoScaleFactor.Width == 1f)
                return;
            factorWidth = AutoScaleFactor.Width;
        }

        private void SetTopLocation()
        {
            if (factorWidth == 1f)
                return;

            // Centers the title vertically in the title panel and moves its left edge from 20 to
            // 20 times the factor, e.g. 30 at factor 1.5.
            int top = (splitContainer1.Panel1.Height - lblTitle.Height) / 2;
            int left = Convert.ToInt32(20 * factorWidth);
            lblTitle.Location = new Point(left, top);
            SetClosetBtnLocation();
        }

        /// <summary>
        /// 标题栏的关闭按钮位置
        /// </summary>
        public virtual void SetClosetBtnLocation()
        {
            // Scales the button's designer size and right-aligns it with a scaled 10-pixel gap. At
            // factor 1.5 the 20 x 20 button becomes 30 x 30 and left is Panel1.Width - 15 - 30; in
            // a 54-pixel-high panel, top is (54 - 30) / 2 = 12. Convert.ToInt32 rounds halves to
            // even, so 10 * 1.25 = 12.5 gives a 12-pixel gap.
            int closeBtnHeight = Convert.ToInt32(closeHeight * factorWidth);
            int closeBtnWidth = Convert.ToInt32(closeWidth * factorWidth);
            pb_close.Size = new Size(closeBtnWidth, closeBtnHeight);

            int top = (splitContainer1.Panel1.Height - closeBtnHeight) / 2;
            int left = splitContainer1.Panel1.Width - Convert.ToInt32(10 * factorWidth) - closeBtnWidth;
            pb_close.Location = new Point(left, top);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// Lays out a 36-pixel blue title panel (Panel1) over a light grey content panel (Panel2)
        /// that derived forms fill. The splitter is fixed, and the title panel's MouseDown and the
        /// close button's mouse events are wired to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            splitContainer1 = new SplitContainer();
            pb_close = new PictureBox();
            lblTitle = new Label();
            ((ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.SuspendLayout();
            ((ISupportInitialize)pb_close).BeginInit();
            SuspendLayout();
            // 
            // splitContainer1
            // 
            splitContainer1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            splitContainer1.BackColor = SystemColors.Control;
            splitContainer1.Font = new Font("微软雅黑", 10.5F);
            splitContainer1.IsSplitterFixed = true;
            splitContainer1.Location = new Point(1, 1);
            splitContainer1.Margin = new Padding(2, 3, 2, 3);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Orientation = Orientation.Horizontal;
            splitContainer1.Panel1.BackColor = Color.FromArgb(0, 97, 169);
            splitContainer1.Panel1.Controls.Add(pb_close);
            splitContainer1.Panel1.Controls.Add(lblTitle);
            splitContainer1.Panel1.Padding = new Padding(0, 0, 10, 0);
            splitContainer1.Panel1.MouseDown += panel_Title_MouseDown;
            splitContainer1.Panel2.BackColor = Color.FromArgb(248, 248, 248);
            splitContainer1.Size = new Size(291, 296);
            splitContainer1.SplitterDistance = 36;
            splitContainer1.SplitterWidth = 1;
            splitContainer1.TabIndex = 0;
            // 
            // pb_close
            // 
            pb_close.BackgroundImageLayout = ImageLayout.None;
            pb_close.Image = Resources.btnClose_Normal;
            pb_close.Location = new Point(265, 9);
            pb_close.Margin = new Padding(2);
            pb_close.MinimumSize = new Size(20, 20);
            pb_close.Name = "pb_close";
            pb_close.Size = new Size(20, 20);
            pb_close.SizeMode = PictureBoxSizeMode.StretchImage;
            pb_close.TabIndex = 1;
            pb_close.TabStop = false;
            pb_close.Click += pb_close_Click;
            pb_close.MouseDown += pb_close_MouseDown;
            pb_close.MouseEnter += pb_close_MouseEnter;
            pb_close.MouseLeave += pb_close_MouseLeave;
            // 
            // lblTitle
            // 
            lblTitle.AutoSize = true;
            lblTitle.Font = new Font("微软雅黑", 11F);
            lblTitle.ForeColor = Color.White;
            lblTitle.Location = new Point(20, 8);
            lblTitle.Margin = new Padding(2, 0, 2, 0);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(88, 25);
            lblTitle.TabIndex = 0;
            lblTitle.Text = "测试窗体";
            // 
            // FrmBaseFormEx
            // 
            AutoScaleDimensions = new SizeF(9F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            ClientSize = new Size(292, 298);
            Controls.Add(splitContainer1);
            Font = new Font("微软雅黑", 9F);
            FormBorderStyle = FormBorderStyle.None;
            Margin = new Padding(2);
            Name = "FrmBaseFormEx";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel1.PerformLayout();
            ((ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            ((ISupportInitialize)pb_close).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
