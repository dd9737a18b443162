/*
 * Shows a borderless, single-instance window that hosts a shared embedded Chromium control for
 * image preview. A pub/sub subscription calls Show when an "initData" message for "imagePreview"
 * reaches its end state; Show then sizes the window from the DPI scale and the screen working
 * area, centers it and makes it visible. Closing is turned into hiding unless WndProc has flagged
 * a system shutdown. The window is moved from dragPanel and resized by hand from contentPanel
 * mouse events near the right and bottom edges. dragPanel's size is recomputed from page element
 * measurements taken by JavaScript, and window state changes pass through CustomState to calls
 * into the page.
 */
using CefSharp.WinForms;
using Prism.Events;
using GalviRia.Common;
using GalviRia.Extend.CEF;
using GalviRia.Extend.Frm;
using GalviRia.UC;
using GalviRia.Util;
using PririVio.Utils.Events;
using PririVio.Model.EventModels;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace GalviRia.Forms
{
    public class FrmPicturePreview : Form
    {
        /// <summary>
        /// This flag is static and shared by the process, so only the very first Show waits an
        /// extra 500 ms before sizing the window.
        /// </summary>
        public static bool Is1stTime = true;//初次加载动浏览器后，会短暂无法显示图片
        /// <summary>
        /// ExecutionAndPublication builds exactly one instance even if several threads read Value
        /// at once; the constructor is private, so this is the only way to get the form.
        /// </summary>
        public static Lazy<FrmPicturePreview> Instance = new Lazy<FrmPicturePreview>(() => new FrmPicturePreview(), System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);

        #region 窗体逻辑
        /// <summary>最小窗口大小 </summary>
        private int minWidth = 960;
        private int minHeight = 640;

        /// <summary>
        /// 默认窗口大小
        /// </summary>
        private int defaultWidth = 960;
        private int defaultHeight = 640;

        /// <summary>
        /// SetMax saves the bounds here and SetNormal restores them; until the first SetMax they
        /// stay null and SetNormal only changes WindowState.
        /// </summary>
        private System.Nullable<System.Drawing.Size> normalSize;
        private System.Nullable<System.Drawing.Point> normalLocation;

        /// <summary>
        /// Hides instead of closing and resets the size to the default. Invoke runs the body on the
        /// UI thread, so callers on other threads can use it once the handle exists.
        /// </summary>
        internal void SetClose()
        {
            Invoke(new Action(() =>
            {
                this.WindowState = FormWindowState.Normal;
                this.Visible = false;
                this.Width = defaultWidth;
                this.Height = defaultHeight;
            }));
        }
        internal void SetMax()
        {
            Invoke(new Action(() =>
            {
                // Returning early keeps the saved normal bounds from being overwritten with
                // maximized bounds.
                if (this.WindowState == FormWindowState.Maximized)
                {
                    return;
                }

                normalSize = this.Size;
                normalLocation = this.Location;
                this.WindowState = FormWindowState.Maximized;

                // MaximumSize is capped to the working area and SetWindowPos covers exactly that
                // area, so the maximized borderless window leaves the taskbar visible; IntPtr.Zero
                // as insert-after is HWND_TOP.
                var workingArea = Screen.GetWorkingArea(this);
                this.MaximumSize = workingArea.Size;
                SetWindowPos(this.Handle, IntPtr.Zero,
                    workingArea.Left,
                    workingArea.Top,
                    workingArea.Width,
                    workingArea.Height,
                    0);
            }));
        }
        internal void SetNormal()
        {
            Invoke(new Action(() =>
            {
                this.WindowState = FormWindowState.Normal;
                if (normalSize.HasValue && normalLocation.HasValue)
                {
                    SetWindowPos(this.Handle, IntPtr.Zero,
                        normalLocation.Value.X,
                        normalLocation.Value.Y,
                        normalSize.Value.Width,
                        normalSize.Value.Height,
                        0);
                }
            }));
        }
        internal void SetMin()
        {
            Invoke(new Action(() => this.WindowState = FormWindowState.Minimized));
        }

        /// <summary>
        /// The subscription filter limits calls to imagePreview initData end messages, and
        /// ThreadOption.UIThread delivers them on the UI thread.
        /// </summary>
        private async void Show(CEFMessageLifeEvent x)
        {
            if (Is1stTime)
            {
                await Task.Delay(500);
                Is1stTime = false;
            }

            float scale = this.GetWinScaling();
            Rectangle workingArea = Screen.GetWorkingArea(this);
            // Clamps the scaled minimum to the screen: at scale 1.5, 960 becomes 1440, but on a
            // 1366 px wide working area minWidth becomes 1366.
            this.minWidth = 960f * scale < workingArea.Width ? (int)(960f * scale) : workingArea.Width;
            this.minHeight = 640f * scale < workingArea.Height ? (int)(640f * scale) : workingArea.Height;
            this.defaultWidth = minWidth;
            this.defaultHeight = minHeight;
            this.MinimumSize = new Size(minWidth, minHeight);
            this.MaximumSize = workingArea.Size;
            this.WindowState = FormWindowState.Normal;

            // Centers using only the working area size, e.g. (1920 - 1440) / 2 = 240.
            SetWindowPos(this.Handle, IntPtr.Zero,
                (workingArea.Width - defaultWidth) / 2,
                (workingArea.Height - defaultHeight) / 2,
                defaultWidth,
                defaultHeight,
                0);
            this.Visible = true;
            ShowInTaskbar = true;
            await Task.Delay(500);
            // ReSizeTitleBar measures page elements, so it runs only after the window is visible
            // at its new size.
            ReSizeTitleBar();
            this.BringToFront();
            this.Enabled = true;
        }

        [DllImport("user32.dll")]
        static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndlnsertAfter,
          int X, int Y, int cx, int cy, uint Flags);

        /// <summary>
        /// Divides DpiX by the 96 DPI baseline, so 120 DPI gives 1.25 and 144 gives 1.5.
        /// </summary>
        public float GetWinScaling()
        {
            Graphics graphics = this.CreateGraphics();
            int graphicsX = (int)graphics.DpiX;
            return graphicsX / 96.0f;
        }

        /// <summary>
        /// cef页面是否加载完成
        /// </summary>
        private bool PageLoadEnd { get; set; } = false;

        //鼠标按下
        private bool isMouseDown = false;
        //鼠标移动方向
        private MouseDirection direction = MouseDirection.None;

        #endregion

        private FrmPicturePreview()
        {
            InitializeComponent();
            // Unless a shutdown was flagged, every close is cancelled and the form is hidden and
            // disabled, so the singleton survives for the next Show.
            this.FormClosing += (_s, _e) => {
                if (ConstOperation.IsShutdown)
                {
                }
                else
                {
                    switch (_e.CloseReason)
                    {
                        case CloseReason.MdiFormClosing:
                        case CloseReason.UserClosing:
                        case CloseReason.TaskManagerClosing:
                        case CloseReason.FormOwnerClosing:
                        case CloseReason.ApplicationExitCall:
                        case CloseReason.None:
                            {
                                _e.Cancel = true;
                            }
                            break;
                        default: break;
                    }
                    this.Invoke(new Action(() =>
                    {
                        this.Visible = false;
                        this.Enabled = false;
                    }));

                    _e.Cancel = true;
                }
            };

            #region 内嵌并边缘吸附
            // The browser is a shared ChromWeb instance; dragPanel was added to contentPanel
            // earlier in InitializeComponent.
            this.contentPanel.Controls.Add(ChromWeb.Instance.ImagePrivew);
            ChromWeb.Instance.ImagePrivew.FrameLoadEnd += async (_s, _e) =>
            {
                // Setting PageLoadEnd first lets ReSizeTitleBar run its measurements; before it is
                // set, that method does nothing.
                this.PageLoadEnd = true;
                this.ReSizeTitleBar();
                await Task.Delay(TimeSpan.FromSeconds(10));
                this.Deactivate += (__s, __e) =>
                {
                    this.Enabled = false;
                    Task.Delay(500);
                    this.Enabled = true;
                };

                this.Activated += (__s, __e) => this.Enabled = true;
            };
            // The filter uses null-conditional access, so events with a null message or state are
            // simply skipped; true keeps the subscriber reference alive.
            EventHelper.GetEvent<PubSubEvent<CEFMessageLifeEvent>>().Subscribe(Show, ThreadOption.UIThread, true, x => x?.Message?.targetWindow == "imagePreview" && x?.Message?.functionName == "initData" && x?.State == CEFMessageLifeState.end);
            #endregion

            #region 边界移动改变大小
            // Resizing is a small state machine: MouseDown sets isMouseDown, MouseMove picks a
            // direction and resizes while it is set, and MouseUp clears both.
            this.contentPanel.MouseDown += (_s, _e) => isMouseDown = true;
            this.contentPanel.MouseUp += (_s, _e) =>
            {
                this.isMouseDown = false;
                this.direction = MouseDirection.None;
            };
            this.contentPanel.MouseMove += Form4_MouseMove;
            #endregion

            #region 实现边缘大小改变/页面加载后的重绘
            // Recomputes the drag area once after the first showing.
            this.Shown += async (_s, _e) =>
            {
                await Task.Delay(500);
                ReSizeTitleBar();
            };
            this.dragPanel.MouseHover += DragPanel_MouseHover;

            //捕捉前端数据，通知状态调整
            this.FormWindowStateChanged += NotifyChromeStateChanged;
            #endregion
        }

        /// <summary>
        /// Raised only from the CustomState setter, and only when the value changes.
        /// </summary>
        public EventHandler<FormWindowState> FormWindowStateChanged;
        private FormWindowState customState = FormWindowState.Normal;
        /// <summary>
        /// contentPanel_SizeChanged assigns the current WindowState here on every resize; repeated
        /// equal values raise nothing.
        /// </summary>
        public FormWindowState CustomState
        {
            get
            {
                return customState;
            }
            set
            {
                if (customState != value)
                {
                    customState = value;
                    FormWindowStateChanged?.Invoke(this, value);
                }
            }
        }

        internal void SetTitle(string title)
        {
            Invoke(new Action(() => this.Text = title));
        }

        /// <summary>
        /// Maps Maximized and Normal to page functions; Minimized triggers no script.
        /// </summary>
        private void NotifyChromeStateChanged(object sender, FormWindowState e)
        {
            if (e == FormWindowState.Maximized)
            {
                ChromWeb.Instance.ImagePrivew.ExecuteJavaScriptAsync("PC.enlargeWindowHandle()");
            }
            else if (e == FormWindowState.Normal)
            {
                ChromWeb.Instance.ImagePrivew.ExecuteJavaScriptAsync("PC.reductionHandle()");
            }
        }


        private void DragPanel_MouseHover(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        const int WM_QUERYENDSESSION = 0x11;

        /// <summary>
        /// The flag is set before base handling, so a FormClosing caused by the session ending is
        /// not cancelled.
        /// </summary>
        protected override void WndProc(ref Message m)
        {

            switch (m.Msg)
            {
                case WM_QUERYENDSESSION:// 操作系统关机前会发出 WM_QUERYENDSESSION 信息要求确认是否能够关闭。
                    ConstOperation.IsShutdown = true; // 我们响应 WM_QUERYENDSESSION 信息并设置一个类的成员变量为当前应用程序即将退出，无需最小化
                    break;
                default:
                    break;
            }

            base.WndProc(ref m);
        }

        private void dragPanel_MouseDown(object sender, MouseEventArgs e)
        {
            // dragPanel acts as the title bar: pressing it starts moving the window through
            // DragMoveOn.
            this.DragMoveOn();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Hit zones are 5 px strips along the right and bottom edges, corner checked first: with
        /// Width 960, X at 956 or more counts as the right edge. Elsewhere the cursor becomes an
        /// arrow but direction keeps its last value until MouseUp.
        /// </summary>
        private void Form4_MouseMove(object sender, MouseEventArgs e)
        {

            if (e.Location.X >= this.Width - 5 && e.Location.Y > this.Height - 5)
            {
                this.Cursor = Cursors.SizeNWSE;
                direction = MouseDirection.Declining;
            }
            else if (e.Location.X >= this.Width - 5)
            {
                this.Cursor = Cursors.SizeWE;
                direction = MouseDirection.Herizontal;
            }
            else if (e.Location.Y >= this.Height - 5)
            {
                this.Cursor = Cursors.SizeNS;
                direction = MouseDirection.Vertical;
            }
            else this.Cursor = Cursors.Arrow;
            ResizeWindow();
        }

        /// <summary>
        /// 调整窗体大小
        /// </summary>
        private void ResizeWindow()
        {
            // Only resizes while the button is held on contentPanel.
            if (!isMouseDown) return;

            if (direction == MouseDirection.Declining)
            {
                this.Cursor = Cursors.SizeNWSE;
                // The new width is the screen mouse X minus the form's Left and is applied only
                // above minWidth: Left 100 and mouse X 1200 give 1100, which exceeds 960.
                if (MousePosition.X - this.Left > minWidth)
                {
                    this.Width = MousePosition.X - this.Left;
                }
                if (MousePosition.Y - this.Top > minHeight)
                {
                    this.Height = MousePosition.Y - this.Top;
                }
            }
            if (direction == MouseDirection.Herizontal)
            {
                this.Cursor = Cursors.SizeWE;
                if (MousePosition.X - this.Left > minWidth)
                {
                    this.Width = MousePosition.X - this.Left;
                }
            }
            else if (direction == MouseDirection.Vertical)
            {
                this.Cursor = Cursors.SizeNS;
                if (MousePosition.Y - this.Top > minHeight)
                {
                    this.Height = MousePosition.Y - this.Top;
                }
            }
            else this.Cursor = Cursors.Arrow;
        }

        private void dragPanel_DoubleClick(object sender, EventArgs e)
        {
            this.WindowState = this.WindowState == FormWindowState.Normal ? FormWindowState.Maximized : FormWindowState.Maximized;
        }


        /// <summary>
        /// contentPanel fills the form, so this fires on every form resize; it refreshes the drag
        /// area and republishes the window state.
        /// </summary>
        private async void contentPanel_SizeChanged(object sender, EventArgs e)
        {
            this.ReSizeTitleBar();
            CustomState = WindowState;
        }

        private async void ReSizeTitleBar()
        {
            if (this.PageLoadEnd)
            {
                try
                {
                    // resultX is the fraction of page width left of the first operationBtn plus a
                    // 16 px gap: button width 184 in a 1000 px page gives 1 - 200/1000 = 0.8, so a
                    // 960 px form gets a 768 px wide dragPanel.
                    dynamic resultX = (await ChromWeb.Instance.ImagePrivew.EvaluateScriptAsync("(1-(document.getElementsByClassName('operationBtn')[0].getBoundingClientRect().width+16)/window.innerWidth)"))?.Result;
                    // resultY is the fraction of page height not taken by the first preview
                    // element, scaled by form height in the same way.
                    dynamic resultY = (await ChromWeb.Instance.ImagePrivew.EvaluateScriptAsync("1-(document.getElementsByClassName('preview')[0].getBoundingClientRect().height)/window.innerHeight"))?.Result;
                    // Both fractions must lie strictly between 0 and 1; otherwise dragPanel keeps
                    // its current size. Any exception, such as a missing element, is swallowed
                    // with the same result.
                    if (resultX > 0 && resultX < 1 && resultY > 0 && resultY < 1)
                    {
                        dragPanel.Height = (int)(Math.Ceiling(resultY * this.Height));
                        dragPanel.Width = (int)(Math.Ceiling(resultX * this.Width));
                    }
                }
                catch (Exception e) { }
            }
        }


        #region InitializeComponent
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.ComponentModel.IContainer components = null;
        private Panel contentPanel;
        OpacityPanel dragPanel;
        /// <summary>
        /// Chosen in Form4_MouseMove and read by ResizeWindow; None means no resize.
        /// </summary>
        private enum MouseDirection
        {
            Herizontal, //水平方向拖动，只改变窗体大小
            Vertical, //垂直方向拖动，只改变窗体大小
            Declining, //斜方向拖动，可"等比"改变窗体大小
            None //不拖动
        }
        /// <summary>
        /// Builds the borderless layout: contentPanel fills the form with 2 px padding and holds
        /// dragPanel at the top-left; Show later replaces the initial size and position.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmPicturePreview));
            contentPanel = new Panel();
            dragPanel = new OpacityPanel();
            contentPanel.SuspendLayout();
            SuspendLayout();
            // 
            // contentPanel
            // 
            contentPanel.BackColor = Color.Transparent;
            contentPanel.Controls.Add(dragPanel);
            contentPanel.Dock = DockStyle.Fill;
            contentPanel.Location = new Point(0, 0);
            contentPanel.Name = "contentPanel";
            contentPanel.Padding = new Padding(2);
            contentPanel.Size = new Size(1200, 800);
            contentPanel.TabIndex = 0;
            contentPanel.SizeChanged += contentPanel_SizeChanged;
            // 
            // dragPanel
            // 
            dragPanel.Location = new Point(0, 0);
            dragPanel.Margin = new Padding(4);
            dragPanel.Name = "dragPanel";
            dragPanel.Size = new Size(250, 125);
            dragPanel.TabIndex = 0;
            dragPanel.DoubleClick += dragPanel_DoubleClick;
            dragPanel.MouseDown += dragPanel_MouseDown;
            // 
            // FrmPicturePreview
            // 
            AutoScaleDimensions = new SizeF(120F, 120F);
            AutoScaleMode = AutoScaleMode.Dpi;
            BackColor = Color.FromArgb(240, 242, 245);
            ClientSize = new Size(1200, 800);
            Controls.Add(contentPanel);
            FormBorderStyle = FormBorderStyle.None;
            Icon = (Icon)resources.GetObject("$this.Icon");
            Location = new Point(9200, 9200);
            Margin = new Padding(4);
            Name = "FrmPicturePreview";
            Text = "图片";
            contentPanel.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion
    }
}
