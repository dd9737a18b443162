/*
 * Hosts the chat message page in a borderless Chromium window and gives other code show, hide,
 * maximize, minimize, restore and bring-to-front operations, each marshalled onto the UI thread
 * with Invoke. The maximize, minimize, restore, show and bring-to-front operations report the new
 * state to the "main" page through ChromeMain and store it in a shared static list that
 * WindowStatus reads; hide only stores it. FrmChatMsg_Load builds the browser, SetClose disposes
 * it, and SetShow rebuilds it when it is null. Resizing is done by hand through four 10-pixel
 * border panels. Size changes of the drag strip become "windowSizeChange" messages by way of
 * CustomState and FormWindowStateChanged.
 */
using CefSharp;
using CefSharp.WinForms;
using GalviRia.Common;
using GalviRia.Extend;
using GalviRia.Extend.CEF;
using GalviRia.Extend.Frm;
using GalviRia.Hotupdate;
using GalviRia.Module;
using GalviRia.UC;
using GalviRia.Util;
using PririVio.Model;
using PririVio.SeqNlog;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
namespace GalviRia.Forms
{
    public partial class FrmChatMsg : Form
    {
        /// <summary>
        /// Null until FrmChatMsg_Load runs and again after SetClose. SetShow and the focus handlers
        /// test for null before using it.
        /// </summary>
        public ChromiumWebBrowser MessageChatBrowser;//智能云主界面
   
        private readonly int minWidth = 1200;//窗体最小宽度
        private readonly int minHeight = 768;//窗体最小高度
        private int defaultWidth = 1200;
        private int defaultHeight = 768;
        private string screenname = "";
        public static bool Is1stTime = true;
        private bool pageLoadEnd = false;
        private bool isMouseDown = false;
        private MouseDirection direction = MouseDirection.None;
        /// <summary>
        /// Matches the 10-pixel thickness of the four border panels, so a corner counts as the last
        /// 10 pixels of a border panel.
        /// </summary>
        private int tuozhuaiArea = 10;//边框拖拽区域宽度
        /// <summary>
        /// Filled only by SetMax, so SetNormal restores a saved size and position only after a
        /// maximize has happened.
        /// </summary>
        private Size? normalSize;
        private Point? normalLocation;
        /// <summary>
        /// The last state reported through NotifyChromeStateChanged. SetTop uses it to restore the
        /// window, treating Minimized as Normal.
        /// </summary>
        private FormWindowState formWindowState;
        /// <summary>
        /// Raised only by the CustomState setter, and only when the value differs from the stored
        /// one.
        /// </summary>
        public EventHandler<FormWindowState> FormWindowStateChanged;
        private FormWindowState customState;
        /// <summary>
        /// Every caller shares one window. ExecutionAndPublication lets only one thread run the
        /// constructor, even if several threads touch Instance at once.
        /// </summary>
        public static Lazy<FrmChatMsg> Instance = new Lazy<FrmChatMsg>(() => { return new FrmChatMsg(); }, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
        /// <summary>
        /// After any Set* call it holds exactly one entry, the latest status. Each call clears it
        /// before adding, and WindowStatus returns that entry, or Normal while the list is empty.
        /// </summary>
        public static List<WindowStatusEnum> windowStatusEnumslist = new List<WindowStatusEnum>();

        /// <summary>
        /// Written by BottonPanel_MouseMove and read by ResizeWindow. The diagonal values only mean
        /// "some corner"; ResizeWindow finds the actual corner again from the cursor position.
        /// </summary>
        private enum MouseDirection
        {
            Herizontal = 0,//水平方向拖拽
            Vertical = 1,//垂直方向拖拽
            LeftDeclining = 2,//左斜方向拖拽
            RightDeclining = 3,//右斜方向拖拽
            None = 4,//不拖拽
        }

        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndlnsertAfter,int X, int Y, int cx, int cy, uint Flags);
        public const uint FLASHW_TRAY = 2;            //窗口在任务栏闪烁
        public const uint FLASHW_TIMERNOFG = 12;

        [StructLayoutAttribute(LayoutKind.Sequential)]
        public struct FLASHWINFO
        {
            public uint cbSize;
            public IntPtr hwnd;
            public uint dwFlags;
            public uint uCount;
            public uint dwTimeout;
        }
        [DllImport(@"User32.dll", CharSet = CharSet.Unicode)]
        static extern void FlashWindowEx(ref FLASHWINFO pwfi);
        /// <summary>
        /// Flashes the taskbar button three times at 500 ms intervals. Invoke is needed because
        /// Handle must be read on the thread that owns the window.
        /// </summary>
        public void FlashWin()
        {
            Logger.Default.Info("智慧云触发闪烁" + DateTime.Now.ToString());
            this.Invoke(new Action(() =>
             {
                 FLASHWINFO fInfo = new FLASHWINFO();
                 // FlashWindowEx requires cbSize to hold the size of the marshalled structure.
                 fInfo.cbSize = Convert.ToUInt32(Marshal.SizeOf(fInfo));
                 fInfo.hwnd = Handle;
                 fInfo.dwFlags = FLASHW_TRAY | FLASHW_TIMERNOFG;
                 fInfo.uCount = 3;
                 fInfo.dwTimeout = 500;
                 FlashWindowEx(ref fInfo);
             }));
        }
        public void noTop()
        {
            this.Invoke(new Action(() =>
            {
                this.TopMost = false;
            }));
        }
        /// <summary>
        /// Set to true by FrmChatMsg_Activated and to false by FrmChatMsg_Deactivate.
        /// </summary>
        public bool IsActive
        {
            get;
            set;
        }
        public FrmChatMsg()
        {
            InitializeComponent();
            // The form starts topmost. SetShow, SetTop, noTop and Deactivate later clear this.
            TopMost = true;
            // Runs before any handle-dependent code and uses the designer size, 804x644.
            SetLocation();
            //自绘边框拖拽
            bottonPanel.MouseDown += (_s, _e) => this.isMouseDown = true;
            bottonPanel.MouseUp += (_s, _e) => { this.isMouseDown = false; this.direction = MouseDirection.None; };
            bottonPanel.MouseMove += BottonPanel_MouseMove;

            topPanel.MouseDown += (_s, _e) => this.isMouseDown = true;
            topPanel.MouseUp += (_s, _e) => { this.isMouseDown = false; this.direction = MouseDirection.None; };
            topPanel.MouseMove += BottonPanel_MouseMove;

            leftPanel.MouseDown += (_s, _e) => this.isMouseDown = true;
            leftPanel.MouseUp += (_s, _e) => { this.isMouseDown = false; this.direction = MouseDirection.None; };
            leftPanel.MouseMove += BottonPanel_MouseMove;

            rightPanel.MouseDown += (_s, _e) => this.isMouseDown = true;
            rightPanel.MouseUp += (_s, _e) => { this.isMouseDown = false; this.direction = MouseDirection.None; };
            rightPanel.MouseMove += BottonPanel_MouseMove;

            // Completes the chain dragPanel.SizeChanged → contentPanel_SizeChanged → CustomState →
            // NotifyChromeStateChanged.
            this.FormWindowStateChanged += NotifyChromeStateChanged;

            dragPanel.MouseUp += (object s, MouseEventArgs e) =>
            {
                // Remembers the screen the window was dropped on. WndProc compares it on a
                // display-change message to decide whether to close.
                screenname = Screen.FromControl(this).DeviceName;
            };
        }

        /// <summary>
        /// 鼠标移动事件处理,给边框设置鼠标样式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BottonPanel_MouseMove(object sender, MouseEventArgs e)
        {
            // Location is in panel coordinates. The top and bottom panels span the full form
            // width, so comparing X with this.Width finds the ends. For example, with a width of
            // 1200, X = 1195 is at least 1190 and counts as a corner.
            Control c = sender as Control;
            if (c.Name == "bottonPanel")
            {
                if (e.Location.X >= this.Width - tuozhuaiArea)
                {
                    this.Cursor = Cursors.SizeNWSE;
                    direction = MouseDirection.LeftDeclining;
                }
                else if (e.Location.X < tuozhuaiArea)
                {
                    this.Cursor = Cursors.SizeNESW;
                    direction = MouseDirection.RightDeclining;
                }
                else
                {
                    this.Cursor = Cursors.SizeNS;
                    direction = MouseDirection.Vertical;
                }
            }

            else if (c.Name == "topPanel")
            {
                if (e.Location.X < tuozhuaiArea)
                {
                    this.Cursor = Cursors.SizeNWSE;
                    direction = MouseDirection.LeftDeclining;
                }
                else if (e.Location.X >= this.Width - tuozhuaiArea)
                {
                    this.Cursor = Cursors.SizeNESW;
                    direction = MouseDirection.RightDeclining;
                }
                else
                {
                    this.Cursor = Cursors.SizeNS;
                    direction = MouseDirection.Vertical;
                }
            }

            else if (c.Name == "rightPanel" || c.Name == "leftPanel")
            {
                this.Cursor = Cursors.SizeWE;
                direction = MouseDirection.Herizontal;
            }
            // Resizing happens only while the left button is held during the move. isMouseDown is
            // not consulted here.
            if (e.Button == MouseButtons.Left) ResizeWindow();
        }

        /// <summary>
        /// 关闭并隐藏
        /// </summary>
        internal void SetClose()
        {
            //先隐藏窗体，然后释放浏览器
            Task.Factory.StartNew(() =>
            {
                // The hide and the dispose run through a background task, so the list update below
                // can happen before the window is actually hidden.
                this.Invoke(new Action(() =>
                {
                    this.Visible = false;
                    this.WindowState = FormWindowState.Normal;
                    if (MessageChatBrowser != null)
                    {
                        // Disposing the browser and nulling the field makes the next SetShow call
                        // FrmChatMsg_Load to build a fresh one.
                        MessageChatBrowser.Dispose();
                        MessageChatBrowser = null;
                    }
                }));
            });
            windowStatusEnumslist.Clear();
            windowStatusEnumslist.Add(WindowStatusEnum.close);
        }
        /// <summary>
        /// Reads the shared static list, so every caller sees the latest status set by any Set*
        /// method.
        /// </summary>
        public WindowStatusEnum WindowStatus()
        {
            if (windowStatusEnumslist.Count > 0)
            {
                return windowStatusEnumslist[0];
            }
            else
                return WindowStatusEnum.Normal;
        }
        /// <summary>
        /// 最大化
        /// </summary>
        internal void SetMax()
        {
            this.Invoke(new Action(() =>
            {
                // When already maximized, nothing is resized, but the Maximum status is still sent
                // and stored below.
                if (this.WindowState == FormWindowState.Maximized)
                {
                }
                else
                {
                    // Saved before the state changes so that SetNormal can put the window back
                    // where it was.
                    normalSize = this.Size;
                    normalLocation = this.Location;
                    this.WindowState = FormWindowState.Maximized;
                    Rectangle workingArea = Screen.GetWorkingArea(this);//获取窗体所在屏幕的可用工作区域
                    // Capping MaximumSize at the working area keeps the maximized form from
                    // covering the taskbar.
                    this.MaximumSize = workingArea.Size;//设置窗体大小为工作区域大小
                    // The drag strip always stops 300 px short of the right edge. The same rule is
                    // used in every place that resizes the form.
                    this.dragPanel.Width = this.MaximumSize.Width - 300;
                    // Places the window exactly on the working area of the screen it is on.
                    SetWindowPos(this.Handle, System.IntPtr.Zero, workingArea.Left, workingArea.Top, workingArea.Width, workingArea.Height, 0);
                }
            }));

            // Runs after Invoke returns, so the page hears about the maximize only after the
            // resize has been applied.
            ChromeMain.Instance.Value.sendMessage(new CEFMessage()
            {
                targetWindow = "main",
                functionName = "windowStatusListen",
                payload = WindowStatusEnum.Maximum.ToString()
            });
            windowStatusEnumslist.Clear();
            windowStatusEnumslist.Add(WindowStatusEnum.Maximum);
        }

        /// <summary>
        /// 恢复正常大小
        /// </summary>
        internal void SetNormal()
        {
            ChromeMain.Instance.Value.sendMessage(new CEFMessage()
            {
                targetWindow = "main",
                functionName = "windowStatusListen",
                payload = WindowStatusEnum.Normal.ToString()
            }); 
            windowStatusEnumslist.Clear();
            windowStatusEnumslist.Add(WindowStatusEnum.Normal);
            // The status is sent and stored before the window is restored. If SetMax never ran,
            // only WindowState changes, with no explicit size or position.
            this.Invoke(new Action(() =>
            {
                this.WindowState = FormWindowState.Normal;
                //恢复正常大小  
                if (normalSize.HasValue && normalLocation.HasValue)
                {
                    SetWindowPos(this.Handle, System.IntPtr.Zero, normalLocation.Value.X, normalLocation.Value.Y, normalSize.Value.Width, normalSize.Value.Height, 0);
                }
            }));
        }

        /// <summary>
        /// 最小化
        /// </summary>
        internal void SetMin()
        {
            this.Invoke(new Action(() => this.WindowState = FormWindowState.Minimized));
            ChromeMain.Instance.Value.sendMessage(new CEFMessage()
            {
                targetWindow = "main",
                functionName = "windowStatusListen",
                payload = WindowStatusEnum.Mini.ToString()
            });
            windowStatusEnumslist.Clear();
            windowStatusEnumslist.Add(WindowStatusEnum.Mini);
        }

        /// <summary>
        /// The Invoke target is an async lambda, so Invoke returns at the first await. The Show
        /// message and list update below can therefore run before the size and position are
        /// applied.
        /// </summary>
        public void SetShow(int width,int height)
        {
            this.Invoke(new Action(async () =>
            {
                if (MessageChatBrowser == null)
                {
                    // Builds the browser again when SetClose has disposed it, or on the first
                    // show.
                    this.FrmChatMsg_Load(null, null);
                }
                if (Is1stTime)
                {
                   // Only on the first show, waits 500 ms before sizing so the newly created
                   // browser has a moment to settle.
                   await  Task.Delay(500);
                    Is1stTime = false;
                }
                dragPanel.Width = width - 300;
                this.Height = height;
                this.Width = width;
                // Makes the requested size the smallest size allowed. ResizeWindow uses
                // MinimumSize as its lower bound.
                this.MinimumSize = new Size(width, height);
                Rectangle workingArea = Screen.GetWorkingArea(this);//获取窗体所在屏幕的可用工作区域
                this.MaximumSize = workingArea.Size;//设置窗体大小为工作区域大小
                this.WindowState = FormWindowState.Normal;
                // Centres the window using only the working area's size. For example, with
                // 1920x1040 and a 1200x768 window, it goes to (360, 136).
                SetWindowPos(this.Handle, System.IntPtr.Zero, (workingArea.Width - width) / 2, (workingArea.Height - height) / 2, width, height, 0);
                this.ShowInTaskbar = true;
                // The window stays topmost for another 500 ms after it is placed, and only then
                // drops to normal z-order.
                await Task.Delay(500);
                this.TopMost = false;
                this.Enabled = true; 
            }));
            ChromeMain.Instance.Value.sendMessage(new CEFMessage()
            {
                targetWindow = "main",
                functionName = "windowStatusListen",
                payload = WindowStatusEnum.Show.ToString()
            });
            windowStatusEnumslist.Clear();
            windowStatusEnumslist.Add(WindowStatusEnum.Show);
        }
        public void SetTop()
        {
            this.Invoke(new Action(() =>
            {
                // A window last reported as minimized is brought back as Normal, so this call
                // always ends with a visible window.
                if (formWindowState == FormWindowState.Minimized)
                {
                    formWindowState = FormWindowState.Normal;
                }
                this.WindowState = formWindowState;
                this.TopLevel = true;
                // Setting TopMost to true and then false raises the window above others without
                // leaving it pinned. The Activated handler in between sends the focus message.
                this.TopMost = true;
                FrmChatMsg_Activated(null, null);
                this.TopMost = false;
            }));
            ChromeMain.Instance.Value.sendMessage(new CEFMessage()
            {
                targetWindow = "main",
                functionName = "windowStatusListen",
                payload = WindowStatusEnum.Top.ToString()
            });
            windowStatusEnumslist.Clear();
            windowStatusEnumslist.Add(WindowStatusEnum.Top);
        }


        /// <summary>
        /// Stores the state for SetTop, then sends the form's current WindowState to the
        /// "messagechatCenter" page.
        /// </summary>
        private void NotifyChromeStateChanged(object sender, FormWindowState e)
        {
            formWindowState = e;
            ChromeMain.Instance.Value.sendMessage(new CEFMessage()
            {
                targetWindow = "messagechatCenter",
                functionName = "windowSizeChange",
                payload = this.WindowState.ToString()
            });
        }

        private void DragPanel_MouseHover(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// Wired to dragPanel's MouseMove, so it runs on every move. It starts a drag only while
        /// the left button is down.
        /// </summary>
        private void dragPanel_MouseDown(object sender, MouseEventArgs e)
        {
            //让无边框窗体可以移动
            if (e.Button == MouseButtons.Left) this.DragMoveOn();
            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// 拉伸窗体
        /// </summary>
        private void ResizeWindow()
        {
            // Rebuilds four 10x10 corner squares in client coordinates and checks which one holds
            // the cursor. A diagonal direction outside all four just resets the cursor.
            if (direction == MouseDirection.LeftDeclining || direction == MouseDirection.RightDeclining)
            {
                Rectangle LeftDecliningArea = new Rectangle(0, 0, tuozhuaiArea, tuozhuaiArea);//左上角拖拽区域
                Rectangle RightDecliningArea = new Rectangle(this.Width - tuozhuaiArea, 0, tuozhuaiArea, tuozhuaiArea);//右上角拖拽区域
                Rectangle ButtomLeftDecliningArea = new Rectangle(0, this.Height - tuozhuaiArea, tuozhuaiArea, tuozhuaiArea);//左下角拖拽区域
                Rectangle ButtomRightDecliningArea = new Rectangle(this.Width - tuozhuaiArea, this.Height - tuozhuaiArea, tuozhuaiArea, tuozhuaiArea);//右下角拖拽区域
                if (LeftDecliningArea.Contains(this.PointToClient(Control.MousePosition)))
                {
                    // Releasing capture before sending the system command lets Windows take over
                    // the mouse and run its own sizing loop for that corner.
                    Win32.ReleaseCapture();
                    Win32.SendMessage(this.Handle, 0x112, 0xf004, 0);
                    this.Cursor = Cursors.Arrow;
                }
                else if (RightDecliningArea.Contains(this.PointToClient(Control.MousePosition)))
                {
                    Win32.ReleaseCapture();
                    Win32.SendMessage(this.Handle, 0x112, 0xf005, 0);
                    this.Cursor = Cursors.Arrow;
                }
                else if (ButtomLeftDecliningArea.Contains(this.PointToClient(Control.MousePosition)))
                {
                    Win32.ReleaseCapture();
                    Win32.SendMessage(this.Handle, 0x112, 0xf001 + 0x6, 0);
                    this.Cursor = Cursors.Arrow;
                }
                else if (ButtomRightDecliningArea.Contains(this.PointToClient(Control.MousePosition)))
                {
                    Win32.ReleaseCapture();
                    Win32.SendMessage(this.Handle, 0x112, 0xf001 + 0x7, 0);
                    this.Cursor = Cursors.Arrow;
                }
                else
                {
                    this.Cursor = Cursors.Arrow;
                }
            }
            //水平方向拖拽
            if (direction == MouseDirection.Herizontal)
            {
                this.Cursor = Cursors.SizeWE;//窗体设置为窗体水平拖拽形状
                // Grows from the left edge when the cursor is more than MinimumSize.Width right of
                // it. For example, with Left 100, a minimum width of 1200 and the cursor at 1400,
                // 1300 is greater than 1200, so Width becomes 1300 and dragPanel becomes 1000.
                if (Control.MousePosition.X - this.Left > this.MinimumSize.Width)
                {
                    this.Width = Control.MousePosition.X - Left;
                    dragPanel.Width = this.Width - 300;
                }
                else if (this.Right - Control.MousePosition.X > this.MinimumSize.Width && this.Right - Control.MousePosition.X < this.MaximumSize.Width)
                {
                    int change = this.Location.X - Control.MousePosition.X;
                    this.Location = new Point(Control.MousePosition.X, this.Location.Y);
                    this.Width += change;
                    dragPanel.Width = this.Width - 300;
                }
            }
            //垂直方向拖拽
            else if (direction == MouseDirection.Vertical)
            {
                this.Cursor = Cursors.SizeNS;//窗体设置为窗体垂直拖拽形状
                // Same rule as the horizontal case, applied to height: it extends downward from
                // Top, or otherwise moves the top edge to the cursor while Bottom stays fixed.
                if (Control.MousePosition.Y - this.Top > this.MinimumSize.Height)
                {
                    this.Height = Control.MousePosition.Y - this.Top;
                }
                else if (this.Bottom - Control.MousePosition.Y > this.MinimumSize.Height && this.Bottom - Control.MousePosition.Y < this.MaximumSize.Height)
                {
                    var change = this.Location.Y - Control.MousePosition.Y;
                    this.Location = new Point(Location.X, Control.MousePosition.Y);
                    Height += change;
                }
            }
            else this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// 监听窗体状态改变事件 向智慧云触发
        /// </summary>
        public FormWindowState CustomState
        {
            get
            {
                return customState;
            }
            // Raises FormWindowStateChanged only on a real change, so repeated size changes within
            // one state send nothing.
            set
            {
                if (!customState.Equals(value))
                {
                    customState = value;
                    FormWindowStateChanged?.Invoke(this, value);
                }
            }
        }

        protected override void WndProc(ref Message m)
        {
            // On this message, IsShutdown is set so that FrmChatMsg_FormClosing stops cancelling
            // the close.
            const int WM_QUERYENDSESSION = 0x11; //系统关闭或系统重启
            switch (m.Msg)
            {
                case WM_QUERYENDSESSION: //系统关闭，系统重启
                    ConstOperation.IsShutdown = true; //将能否关闭程序的标记设为真，这样下面的FormClosing就不受影响了
                    base.WndProc(ref m);
                    break;
                // This message is not passed to base. If the window is now on a screen other than
                // the one recorded at the last drag release, it is hidden through SetClose.
                case 0x7E://获取屏幕改变通知
                    Screen screen = Screen.FromControl(this);
                    if (screen.DeviceName != screenname)
                    {
                        this.SetClose();
                    }
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }
        /// <summary>
        /// Places the window 15 px from the bottom-right corner of the working area of the screen
        /// under the cursor. For example, with 1920x1040 at (0,0) and an 804x644 form, it goes to
        /// (1101, 381).
        /// </summary>
        private void SetLocation()
        {
            Screen screen = Screen.FromPoint(new Point(Cursor.Position.X, Cursor.Position.Y));
            int bottom = screen.WorkingArea.X + screen.WorkingArea.Width - this.Width - 15;
            int top = screen.WorkingArea.Y + screen.WorkingArea.Height - this.Height - 15;
            this.Location = new Point(bottom, top);
        }
        private void dragPanel_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking the drag strip toggles between Normal and Maximized. Any other
            // state, such as Minimized, becomes Normal.
            this.WindowState=this.WindowState == FormWindowState.Normal?FormWindowState.Maximized:FormWindowState.Normal;
        }
        private async void contentPanel_SizeChanged(object sender, EventArgs e)
        {
            // Uses the drag strip's size changes as the trigger, because FrmChatMsg_SizeChanged
            // resizes the strip whenever the form resizes.
            this.CustomState = this.WindowState;
        }
        private void FrmChatMsg_Load(object sender, EventArgs e)
        {
            //设置loding初始状态
            Task task = new TaskFactory().StartNew(new Action(() =>
            {
                // Shows the loading image roughly centred, at (Width/2 - 100, Height/2). For
                // example, a 1200x768 form puts it at (500, 384).
                this.Invoke(new Action(() =>
                {
                    var image = Properties.Resources.loading_100;
                    pictureBox1.Image = image;
                    panel2.Location = new System.Drawing.Point(this.Width / 2 - 100, this.Height / 2);
                    panel2.Visible = true;
                }));
            }));
            //创建新的实例
            MessageChatBrowser = new ChromiumWebBrowser(HotupdateManger.hotHostHtml.ChatFreeWindowHtml)
            {
                //拦截键盘事件，禁用ctrl+R刷新操作
                KeyboardHandler = new KeyBoardHander(),
                //禁用右键
                MenuHandler = new CustomMenuHandler(),
                Dock = DockStyle.Fill,
                RequestHandler = new ExampleRequestHandler()
            };
            MessageChatBrowser.DownloadHandler = new CEFDownLoadFileHandler();
            // A null converter makes the bound object's members appear in JavaScript under their
            // .NET names, with no camel-casing.
            MessageChatBrowser.JavascriptObjectRepository.NameConverter = null;
            MessageChatBrowser.BrowserSettings.JavascriptDomPaste = CefState.Enabled;
            MessageChatBrowser.BrowserSettings.UniversalAccessFromFileUrls = CefState.Enabled;
            MessageChatBrowser.BrowserSettings.FileAccessFromFileUrls = CefState.Enabled;
            MessageChatBrowser.BrowserSettings.JavascriptAccessClipboard = CefState.Enabled;
            //提供JavaScript侧交互的API
            MessageChatBrowser.JavascriptObjectRepository.Register("ChatChromeMain", MessageChat.Instance.Value, true, BindingOptions.DefaultBinder);

            // The browser fills panel1. The loading panel2 was added earlier, so it stays visible
            // above the browser until it is hidden.
            this.panel1.Controls.Add(MessageChatBrowser);
            //添加网页加载完成事件
            MessageChatBrowser.FrameLoadEnd += new EventHandler<FrameLoadEndEventArgs>(async (_s, _e) =>
            {
                // Fires for each loaded frame. After one second it hides the loading panel and
                // attaches more Activated and Deactivate handlers.
                pageLoadEnd = true;
                await Task.Delay(TimeSpan.FromSeconds(1));
                this.Invoke(new Action(() =>
                {
                    panel2.Visible = false;
                }));
                this.Deactivate += (__s, __e) =>
                {
                    this.Enabled = false;
                    this.Enabled = true;
                };
                this.Activated += (__s, __e) => this.Enabled = true;
            });
            // Sends the focus message right away. This only takes effect if Global.IsChromeBack is
            // already true.
            this.FrmChatMsg_Activated(null, null);
        }
        private void FrmChatMsg_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Unless the system is shutting down, every close is cancelled and the form is hidden
            // and disabled instead, so the single Instance stays reusable.
            if (ConstOperation.IsShutdown == false)//CLOSE标记系统重启或关机
            {
                switch (e.CloseReason)
                {
                    case CloseReason.None:
                    case CloseReason.MdiFormClosing:
                    case CloseReason.UserClosing:
                    case CloseReason.TaskManagerClosing:
                    case CloseReason.FormOwnerClosing:
                    case CloseReason.ApplicationExitCall:
                        e.Cancel = true;
                        break;
                    default:
                        break;
                }
                this.Invoke(new Action(() =>
                {
                    this.Visible = false;
                    this.Enabled = false;
                }));
                e.Cancel = true;//拦截关闭
            }
            // Sent in every case, including during shutdown, so the main page always learns that
            // the window closed.
            var message = new CEFMessage()
            {
                targetWindow = "main",
                functionName = "windowStatusListen",
                payload = WindowStatusEnum.close.ToString()
            };
            ChromeMain.Instance.Value.sendMessage(message);
        }
        private void FrmChatMsg_Deactivate(object sender, EventArgs e)
        {
            IsActive = false;
            try
            {
                // The focus message goes out only when a browser exists and Global.IsChromeBack is
                // set. Any exception while sending is swallowed.
                if (this.MessageChatBrowser != null && Global.IsChromeBack)
                {
                    var message = new CEFMessage()
                    {
                        targetWindow = "main",
                        functionName = "windowFocusListen",
                        payload = "{\"isFocus\": \"false\",\"focusWindow\":\"1\"}"
                    };
                    ChromeMain.Instance.Value.sendMessage(message);
                }
                // Losing focus also drops topmost, so a window shown topmost does not stay above
                // other applications.
                this.TopMost = false;
            }
            catch { }
        }
        private void FrmChatMsg_Activated(object sender, EventArgs e)
        {
            IsActive = true;
            try
            {
                if (this.MessageChatBrowser != null && Global.IsChromeBack)
                {
                    var message = new CEFMessage()
                    {
                        targetWindow = "main",
                        functionName = "windowFocusListen",
                        payload = "{\"isFocus\": \"true\",\"focusWindow\":\"1\"}"
                };
                    ChromeMain.Instance.Value.sendMessage(message);
                }
            }
            catch { }
        }
        private void FrmChatMsg_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the drag strip 300 px narrower than the form. This also triggers
            // contentPanel_SizeChanged, which reports the window state.
            this.dragPanel.Width = this.Width - 300;
        }
    }
}
