/*
 * Hosts a borderless, resizable document window that loads a web page in an embedded Chromium
 * browser and connects it to the desktop side. The constructor builds the browser and registers a
 * script object named ChromeMain. It also wires the four thin edge panels to one shared mouse-move
 * handler and subscribes to hot-key events. Load shows a loading image and navigates to a page
 * built from the organisation, project and source values. The first FrameLoadEnd sets pageLoadEnd,
 * which gates ReSizeTitleBar and the window-state notices sent back to the page. Window commands
 * marshal to the UI thread through Invoke, dropped files are checked against the shared drop model
 * before upload, and closing removes the form from its manager and notifies the main window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using CefSharp;
using CefSharp.WinForms;
using Newtonsoft.Json;
using Prism.Events;
using GalviRia.Common;
using GalviRia.Extend;
using GalviRia.Extend.CEF;
using GalviRia.Extend.Frm;
using GalviRia.UC;
using GalviRia.Util;
using GalviRia.Module.filetrans;
using GalviRia.model.filetrans;
using PririVio.Model.DataModels;
using PririVio.SeqNlog;
using PririVio.Utils.Events;

namespace GalviRia.Forms
{
    public partial class FrmDocument : FormBase
    {
        /// <summary>
        /// Captured by SetMax just before maximizing. SetNormal restores these bounds only when
        /// both are set, so a restore with no earlier SetMax changes nothing but WindowState.
        /// </summary>
        private Size? normalSize;
        private Point? normalLocation;
        private FormWindowState formWindowState;
        /// <summary>
        /// Set true by the Activated handler and false by Deactivate. The hot-key subscriber
        /// returns early while this is false, so among document windows only the active one
        /// forwards shortcuts to its page.
        /// </summary>
        public bool IsActivated { get; set; } = false;
        /// <summary>
        /// Width kept free to the right of headerPanel, which is recomputed as the window width
        /// minus this value. SetShow multiplies the value it already holds by GetWinScaling, while
        /// SetRightWidth scales the width it is given.
        /// </summary>
        public int RightWidth { get; set; } = 200;
        private bool isMouseDown = false;
        /// <summary>
        /// Chosen by BottonPanel_MouseMove from which edge panel the pointer is on and where along
        /// it. ResizeWindow branches on it, and every edge panel's MouseUp resets it to None.
        /// </summary>
        private MouseDirection direction = MouseDirection.None;
        /// <summary>
        /// Size in pixels of the corner zones. For example, on a 1200-wide form the top and bottom
        /// panels treat x below 10 or at 1190 and above as a corner.
        /// </summary>
        int tuozhuaiArea = 10;
        /// <summary>
        /// Stays false until the first FrameLoadEnd. ReSizeTitleBar and FrmDocument_Resize do
        /// nothing before then, so no script is run against a page that has not finished loading.
        /// </summary>
        private bool pageLoadEnd = false;
        /// <summary>
        /// Static, so the value is shared by every FrmDocument in the process. Only the first
        /// SetShow call anywhere waits the extra 500 ms.
        /// </summary>
        public static bool Is1stTime = true;
        /// <summary>
        /// Hold the last size passed to SetShow, which uses them to centre the window in the
        /// working area.
        /// </summary>
        int defaultWidth = 1200;
        int defaultHeight = 768;
        /// <summary>
        /// Device name of the screen the form was on at Load. The WM_DISPLAYCHANGE branch of
        /// WndProc compares the current screen against it.
        /// </summary>
        private string screenname = "";
        /// <summary>
        /// Prism subscription returned by HotKey. It was subscribed with a strong reference (last
        /// argument true), so FormClosing must unsubscribe with it or the static event keeps
        /// calling this form's handler.
        /// </summary>
        private SubscriptionToken hotKeyToken;

        /// <summary>
        /// Created in the constructor and docked into panel1. Every script call and evaluation in
        /// this form goes through it.
        /// </summary>
        public ChromiumWebBrowser DocumentBrowser;

        [DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern bool SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);

        /// <summary>
        /// The organisation and project ids form the load URL, the manager key "orgId-projectId"
        /// and the close message. _ProjectId also drives the project-name lookup.
        /// </summary>
        int _OrgId;
        int _ProjectId;
        string _Source;
        public FrmDocument(int orgId, int projectId, string source)
        {
            // Must run first, because every panel wired below and SetLocation's use of Width and
            // Height depend on the designer having created and sized the controls.
            InitializeComponent();
            _OrgId = orgId;
            _ProjectId = projectId;
            _Source = source;
            // Stays topmost until SetShow clears it at the end of its sequence.
            TopMost = true;
            // Places the form in the bottom-right corner of the screen under the cursor. SetShow
            // later re-centres it.
            SetLocation();
            // Each edge panel gets the same three handlers. MouseDown and MouseUp toggle the flag
            // and reset direction, so a stale direction cannot drive the next drag. The shared
            // MouseMove handler tells the panels apart by Name.
            bottonPanel.MouseDown += (_s, _e) => isMouseDown = true;
            bottonPanel.MouseUp += (_s, _e) =>
            {
                isMouseDown = false;
                direction = MouseDirection.None;
            };
            bottonPanel.MouseMove += BottonPanel_MouseMove;

            topPanel.MouseDown += (_s, _e) => isMouseDown = true;
            topPanel.MouseUp += (_s, _e) =>
            {
                isMouseDown = false;
                direction = MouseDirection.None;
            };
            topPanel.MouseMove += BottonPanel_MouseMove;

            leftPanel.MouseDown += (_s, _e) => isMouseDown = true;
            leftPanel.MouseUp += (_s, _e) =>
            {
                isMouseDown = false;
                direction = MouseDirection.None;
            };
            leftPanel.MouseMove += BottonPanel_MouseMove;

            rightPanel.MouseDown += (_s, _e) => isMouseDown = true;
            rightPanel.MouseUp += (_s, _e) =>
            {
                isMouseDown = false;
                direction = MouseDirection.None;
            };
            rightPanel.MouseMove += BottonPanel_MouseMove;

            // ReSizeTitleBar is a no-op until pageLoadEnd is set, so this delayed call only has
            // effect if the page finished loading within the delay.
            Shown += async (_s, _e) =>
            {
                await Task.Delay(500); //加一点点延迟，不然兼容有问题
                ReSizeTitleBar();
            };

            //CEF加载页面
            DocumentBrowser = new ChromiumWebBrowser("")
            {
                KeyboardHandler = new Module.KeyBoardHander(),
                MenuHandler = new CustomMenuHandler(),
                Dock = DockStyle.Fill,
                RequestHandler = new Module.ExampleRequestHandler(),
            };
            DocumentBrowser.DownloadHandler = new Extend.CEF.CEFDownLoadFileHandler();
            // With the name converter set to null, CefSharp exposes the bound object's member
            // names to JavaScript exactly as declared instead of camel-casing them.
            DocumentBrowser.JavascriptObjectRepository.NameConverter = null;
            //启用剪贴板相关初始化设置
            DocumentBrowser.BrowserSettings.JavascriptDomPaste = CefState.Enabled;
            // These two settings allow scripts on file URLs to reach other file and web origins,
            // alongside the paste and clipboard access enabled around them.
            DocumentBrowser.BrowserSettings.UniversalAccessFromFileUrls = CefState.Enabled;
            DocumentBrowser.BrowserSettings.FileAccessFromFileUrls = CefState.Enabled;
            DocumentBrowser.BrowserSettings.JavascriptAccessClipboard = CefState.Enabled;

            // Exposes a DocumentInteraction that holds this form to page script as ChromeMain. The
            // third argument registers it as an async binding, so calls from the page return
            // promises.
            DocumentBrowser.JavascriptObjectRepository.Register("ChromeMain", new DocumentInteraction(this), true, BindingOptions.DefaultBinder);
            // Added after panel2 and headerPanel, so it sits at the back of panel1's z-order and
            // those two stay drawn over the page.
            panel1.Controls.Add(DocumentBrowser);

            // CefSharp raises FrameLoadEnd off the UI thread and once per frame load, so this body
            // can run several times. Each run, ten seconds later, attaches another Deactivate
            // handler that toggles Enabled and another Activated handler that sets it true.
            DocumentBrowser.FrameLoadEnd += async (_s, _e) =>
            {
                // Set before ReSizeTitleBar so that call actually queries the page.
                pageLoadEnd = true;
                //窗口打开即显
                ReSizeTitleBar();
                // Invoke is needed because the control is touched from the browser's event thread.
                // Hiding panel2 removes the loading image shown by FrmDocument_Load.
                this.Invoke(new Action(() =>
                {
                    panel2.Visible = false;
                }));
                await Task.Delay(TimeSpan.FromSeconds(10));
                Deactivate += (__s, __e) =>
                {
                    this.Enabled = false;
                    Task.Delay(500);
                    this.Enabled = true;
                };
                Activated += (__s, __e) => this.Enabled = true;
            };
            HotKey();
            GetProjectName();
        }

        private void HeaderPanel_MouseUp(object sender, MouseEventArgs e)
        {
            screenname = Screen.FromControl(this).DeviceName;
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        internal void SetClose()
        {
            // Marshals to the UI thread so the method can be called from any thread. Close then
            // runs FrmDocument_FormClosing.
            this.Invoke(new Action(() =>
            {
                this.Close();
            }));
        }

        /// <summary>
        /// 最大化窗口
        /// </summary>
        internal void SetMax()
        {
            this.Invoke(new Action(() =>
            {
                // Does nothing when already maximized. Otherwise it saves the normal bounds for
                // SetNormal, maximizes, and then forces the bounds to the screen's working area.
                if (this.WindowState == FormWindowState.Maximized)
                {
                }
                else
                {
                    //设置正常大小
                    this.normalSize = this.Size;
                    this.normalLocation = this.Location;

                    this.WindowState = FormWindowState.Maximized;

                    // The working area leaves out the taskbar. For a 1920x1080 screen with a 40 px
                    // bottom taskbar it is 1920x1040, and with RightWidth 200 the header becomes
                    // 1720 wide.
                    Rectangle workingArea = Screen.GetWorkingArea(this);
                    this.MaximumSize = workingArea.Size; // 设置窗口大小为工作区域的大小
                    headerPanel.Width = this.MaximumSize.Width - RightWidth;

                    // Explicitly moves and sizes the window to the working area after the state
                    // change; flags 0 means both position and size are applied.
                    Win32.SetWindowPos(this.Handle, IntPtr.Zero, workingArea.Left, workingArea.Top, workingArea.Width, workingArea.Height, 0);



                }
            }));
        }

        /// <summary>
        /// 恢复窗口
        /// </summary>
        internal void SetNormal()
        {
            this.Invoke(new Action(() =>
            {
                // Restores the state first, then reapplies the saved bounds so the window returns
                // exactly to where it was before SetMax.
                this.WindowState = FormWindowState.Normal;
                //恢复正常大小
                if (normalSize.HasValue && normalLocation.HasValue)
                {
                    Win32.SetWindowPos(this.Handle, IntPtr.Zero, normalLocation.Value.X, normalLocation.Value.Y, normalSize.Value.Width, normalSize.Value.Height, 0);
                }
            }));
        }

        /// <summary>
        /// 最小化窗口
        /// </summary>
        internal void SetMin()
        {
            this.Invoke(new Action(() => this.WindowState = FormWindowState.Minimized));
        }

        /// <summary>
        /// 设置宽度
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void SetShow(int width, int height)
        {
            // Invoke runs the async lambda only up to its first await and then returns. The rest
            // continues later on the UI thread, so SetShow returns before the window is sized or
            // visible.
            this.Invoke(new Action(async () =>
            {
                if (Is1stTime)
                {
                    await Task.Delay(500);
                    Is1stTime = false;
                }
                headerPanel.Width = width - RightWidth;
                this.Height = height;
                this.Width = width;
                defaultWidth = width;
                defaultHeight = height;
                // Set after the explicit width and height, and used by ResizeWindow as the lower
                // limit for edge dragging.
                MinimumSize = new Size(1024, 768);
                Rectangle workingArea = Screen.GetWorkingArea(this);
                MaximumSize = workingArea.Size; // 设置窗口大小为工作区域的大小
                this.WindowState = FormWindowState.Normal;
                float bfb = GetWinScaling();
                RightWidth = Convert.ToInt32(RightWidth * bfb);
                // Centres the window in the working area, clamping the offset at 0 when the window
                // is larger. For example, a 1920x1040 area and a 1200x768 size give the position
                // (360, 136).
                Win32.SetWindowPos(this.Handle, IntPtr.Zero, (workingArea.Width - defaultWidth < 0 ? 0 : workingArea.Width - defaultWidth) / 2, (workingArea.Height - defaultHeight < 0 ? 0 : workingArea.Height - defaultHeight) / 2, defaultWidth, defaultHeight, 0);
                // The window becomes visible and appears in the taskbar only here, after sizing
                // and positioning.
                this.Visible = true;
                this.ShowInTaskbar = true;
                await Task.Delay(500);
                ReSizeTitleBar();
                // Once the layout has settled, the topmost flag set by the constructor is dropped
                // and input is re-enabled.
                TopMost = false;
                Enabled = true;
            }));
        }

        /// <summary>
        /// 置顶
        /// </summary>
        public void SetTop()
        {
            // A minimized window is restored first. Turning TopMost on and off brings the form to
            // the front without leaving it on top. Calling the Activated handler directly marks it
            // active for hot keys.
            this.Invoke(new Action(() =>
            {
                if (this.WindowState == FormWindowState.Minimized)
                {
                    this.WindowState = FormWindowState.Normal;
                }
                this.TopMost = true;
                FrmDocument_Activated(null, null);
                this.TopMost = false;
            }));
        }

        public void SetRightWidth(int w)
        {
            // Scales the requested width and reapplies the header width. For example, 250 at
            // scaling 1.25 is 312.5, which Convert.ToInt32 rounds to the even value 312.
            this.Invoke(new Action(() =>
            {
                float bfb = GetWinScaling();
                RightWidth = Convert.ToInt32(w * bfb);
                FrmDocument_SizeChanged(null, null);
            }));
        }

        /// <summary>
        /// Exposes the drop target, which starts hidden in the designer and is hidden again by each
        /// of its handlers here.
        /// </summary>
        public ExMyPanel GetDropPanel()
        {
            return dropPanel;
        }

        private void FrmDocument_Load(object sender, EventArgs e)
        {

            // Hops onto a pool thread only to Invoke back onto the UI thread, so the loading panel
            // is shown after Load returns. A 1200x800 form centres the 103 px panel at (548, 348).
            new TaskFactory().StartNew(() =>
            {
                this.Invoke(new Action(() =>
                {
                    var firstImg = Properties.Resources.loading_100;
                    pictureBox1.Image = firstImg;
                    panel2.Location = new Point((this.Width - panel2.Width) / 2, (this.Height - panel2.Height) / 2);
                    panel2.Visible = true;
                }));
            });

            // Records the starting screen for the display-change check in WndProc.
            screenname = Screen.FromControl(this).DeviceName;
            // The query string is appended to the page address as-is, for example
            // "?orgId=3&projectId=42&source=web".
            DocumentBrowser.Load($"{Hotupdate.HotupdateManger.hotHostHtml.DocFreeWindowHtml}?orgId={_OrgId}&projectId={_ProjectId}&source={_Source}");

        }

        private void FrmDocument_Deactivate(object sender, EventArgs e)
        {
            // Marks the form inactive so the hot-key subscriber ignores shortcuts, and drops
            // TopMost.
            IsActivated = false;
            try
            {
                if (DocumentBrowser != null && Common.Global.IsChromeBack)
                {
                }
                TopMost = false;
            }
            catch
            {

            }
        }

        private void FrmDocument_Activated(object sender, EventArgs e)
        {
            // Set here and also when SetTop calls this handler directly with null arguments.
            this.IsActivated = true;
            try
            {
                if (DocumentBrowser != null && Common.Global.IsChromeBack)
                {
                }
            }
            catch
            {
            }
        }

        private void FrmDocument_SizeChanged(object sender, EventArgs e)
        {
            // The header width follows the window width, for example 1200 - 200 = 1000.
            // SetRightWidth also calls this directly with null arguments.
            headerPanel.Width = this.Width - RightWidth;
        }

        private void headerPanel_DoubleClick(object sender, EventArgs e)
        {
            // From Normal the header double-click maximizes; from any other state it calls
            // SetNormal.
            if (this.WindowState == FormWindowState.Normal)
            {
                SetMax();
            }
            else
            {
                SetNormal();
            }
        }

        private async void headerPanel_SizeChanged(object sender, EventArgs e)
        {
            // Re-measures the page whenever the header changes size. ReSizeTitleBar only assigns a
            // new size when both page ratios are valid.
            ReSizeTitleBar();
        }

        private void headerPanel_MouseDown(object sender, MouseEventArgs e)
        {
            // Wired in the designer to the header's MouseMove, so it runs on every move over the
            // header and hands off to FormExtend.DragMoveOn only while the left button is held.
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
                FormExtend.DragMoveOn(this);
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 设置窗体位置为右下角
        /// </summary>
        private void SetLocation()
        {
            //获取当前屏幕
            Screen scr = Screen.FromPoint(new Point(Cursor.Position.X, Cursor.Position.Y));

            //计算出右下角坐标[这里因为窗体不规则，所以有某些出入]
            int x = scr.WorkingArea.X + scr.WorkingArea.Width - this.Width - 15;
            // The offsets are the working area's right and bottom edges minus the form size minus
            // 15. For example, a 1920x1040 area at the origin and a 1200x800 form give (705, 225).
            int y = scr.WorkingArea.Y + scr.WorkingArea.Height - this.Height - 15;
            Location = new Point(x, y);//设置窗体显示位置
        }

        private void BottonPanel_MouseMove(object sender, MouseEventArgs e)
        {
            // No edge resizing while maximized, and the cursor and direction are left as they
            // were.
            if (WindowState == FormWindowState.Maximized) return;
            var el = sender as Control;
            if (el.Name == "bottonPanel")
            {
                // The bottom and top panels span the full form width, so the panel-relative x
                // matches the form x. The right end of the bottom panel and the left end of the
                // top panel give LeftDeclining; the opposite ends give RightDeclining.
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
            else if (el.Name == "topPanel")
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
            else if (el.Name == "rightPanel" || el.Name == "leftPanel")
            {
                {
                    // The side panels have no corner zones; anywhere on them means horizontal
                    // resizing.
                    this.Cursor = Cursors.SizeWE;
                    direction = MouseDirection.Herizontal;
                }
            }

            // Resizing is driven by the move events themselves and only while the left button is
            // down.
            if (e.Button == MouseButtons.Left) this.ResizeWindow();
        }

        private void ResizeWindow()
        {
            // Both diagonal directions are handled alike. The corner is picked by which 10x10
            // square of the client area holds the cursor; outside all four, only the cursor is
            // reset.
            if (direction == MouseDirection.LeftDeclining || direction == MouseDirection.RightDeclining)
            {
                Rectangle rightRect = new Rectangle(0, 0, tuozhuaiArea, tuozhuaiArea);

                Rectangle leftTop = new Rectangle(this.Width - tuozhuaiArea, 0, tuozhuaiArea, tuozhuaiArea);

                Rectangle leftBottom = new Rectangle(0, this.Height - tuozhuaiArea, tuozhuaiArea, tuozhuaiArea);

                Rectangle rightBottom = new Rectangle(this.Width - tuozhuaiArea, this.Height - tuozhuaiArea, tuozhuaiArea
                    , tuozhuaiArea);
                if (rightRect.Contains(PointToClient(Cursor.Position)))
                {
                    // Mouse capture held by the edge panel is released before the form is sent a
                    // message whose code differs per corner.
                    Win32.ReleaseCapture();
                    Win32.SendMessage(this.Handle, 0x0112, 0xF000 + 4, 0);
                    this.Cursor = Cursors.Arrow;
                }
                else if (leftTop.Contains(PointToClient(Cursor.Position)))
                {
                    Win32.ReleaseCapture();
                    Win32.SendMessage(this.Handle, 0x0112, 0xF000 + 5, 0);
                    this.Cursor = Cursors.Arrow;
                }
                else if (leftBottom.Contains(PointToClient(Cursor.Position)))
                {
                    Win32.ReleaseCapture();
                    Win32.SendMessage(this.Handle, 0x0112, 0xF000 + 7, 0);
                    this.Cursor = Cursors.Arrow;
                }
                else if (rightBottom.Contains(PointToClient(Cursor.Position)))
                {
                    Win32.ReleaseCapture();
                    Win32.SendMessage(this.Handle, 0x0112, 0xF000 + 8, 0);
                    this.Cursor = Cursors.Arrow;
                }
                else
                {
                    this.Cursor = Cursors.Arrow;
                }
            }
            else if (direction == MouseDirection.Herizontal)
            {
                this.Cursor = Cursors.SizeWE;
                // The right edge is being dragged when the cursor is more than MinimumSize.Width
                // right of Left. For example, with Left 100, a minimum of 1024 and the cursor at
                // 1250, the width becomes 1150.
                if (Control.MousePosition.X - this.Left > this.MinimumSize.Width)
                {
                    this.Width = Control.MousePosition.X - this.Left;
                    headerPanel.Width = this.Width - RightWidth;
                }
                else if (this.Right - Control.MousePosition.X > this.MinimumSize.Width && this.Right - Control.MousePosition.X < this.MaximumSize.Width)
                {

                    var MouseOffest = this.Location.X - Control.MousePosition.X;//计算出鼠标偏移量
                    this.Location = new Point(Control.MousePosition.X, this.Location.Y);//修改窗口起点坐标
                    this.Width += MouseOffest; //加上偏移量等于窗口大小不变，且跟随鼠标移动
                    headerPanel.Width = this.Width - RightWidth;
                }
            }
            else if (direction == MouseDirection.Vertical)
            {
                this.Cursor = Cursors.SizeNS;
                // Mirrors the horizontal case: past the minimum height below Top it sets the
                // height; otherwise it moves Top to the cursor and grows by the offset so the
                // bottom edge stays fixed.
                if (Control.MousePosition.Y - this.Top > this.MinimumSize.Height)
                {
                    this.Height = Control.MousePosition.Y - this.Top;
                }
                else if (this.Bottom - Control.MousePosition.Y > this.MinimumSize.Height && this.Bottom - Control.MousePosition.Y < this.MaximumSize.Height)
                {

                    var MouseOffest = this.Location.Y - Control.MousePosition.Y;//计算出鼠标偏移量
                    this.Location = new Point(this.Location.X, Control.MousePosition.Y);//修改窗口起点坐标
                    this.Height += MouseOffest; //加上偏移量等于窗口大小不变，且跟随鼠标移动

                }
            }
            else
                this.Cursor = Cursors.Arrow;
        }

        private async void ReSizeTitleBar()
        {
            // Derives the header size from page layout. re is 1 minus (width of the first
            // .operationBtn + 16) / innerWidth, and reH is 1 minus the height of the first
            // .preview / innerHeight. For example, a 184 px button in a 1200 px view gives 0.8333,
            // so a 1200-wide form gets a 1000-wide header.
            if (pageLoadEnd)
            {
                try
                {
                    dynamic re = (await CEFBrowserExtend.EvaluateScriptAsync(DocumentBrowser, "(1-(document.getElementsByClassName('operationBtn')[0].getBoundingClientRect().width+16)/window.innerWidth)"))?.Result;
                    dynamic reH = (await CEFBrowserExtend.EvaluateScriptAsync(DocumentBrowser, "1-(document.getElementsByClassName('preview')[0].getBoundingClientRect().height)/window.innerHeight"))?.Result;

                    // Both ratios must lie strictly between 0 and 1. A missing element makes the
                    // script fail, and whether that yields a false comparison or an exception
                    // swallowed below, the header keeps its size.
                    if (re > 0 && re < 1 && reH > 0 && reH < 1)
                    {
                        //修改布局大小
                        headerPanel.Height = Convert.ToInt32(Math.Ceiling(this.Height * reH));
                        headerPanel.Width = Convert.ToInt32(Math.Ceiling(this.Width * re));
                    }

                }
                catch (Exception)
                {
                }
            }
        }

        private void dropPanel_Click(object sender, EventArgs e)
        {
            // Clicking the overlay simply dismisses it without uploading.
            dropPanel.Visible = false;
        }

        private void dropPanel_DragDrop(object sender, DragEventArgs e)
        {
            //处理完文件后移除虚线框
            dropPanel.Visible = false;
            // The checks depend on docsource. "0" rejects the search-results page and users
            // without permission. "1" requires a parent folder and permission, and hands the drop
            // to the page when no stage is checked. "2" checks permission only. Other values skip
            // the checks.
            if (Common.Global.dropModel.uploadData.docsource == "0")
            {
                if (!string.IsNullOrEmpty(Common.Global.dropModel.uploadData.isSearchRoot) && Convert.ToBoolean(Common.Global.dropModel.uploadData.isSearchRoot))
                {
                    UC.ExAlert.GetInstance().ShowAlert("搜索结果页不允许上传", this);
                    return;
                }

                if (!Common.Global.dropModel.press)
                {
                    UC.ExAlert.GetInstance().ShowAlert("当前无权限", this);
                    return;
                }

            }
            if (Common.Global.dropModel.uploadData.docsource == "1")
            {

                if (Common.Global.dropModel.uploadData.parentId == "0" || string.IsNullOrEmpty(Common.Global.dropModel.uploadData.parentId))
                {
                    UC.ExAlert.GetInstance().ShowAlert("左侧暂无目录，无法进行上传操作", this);
                    return;
                }

                if (!Common.Global.dropModel.press)
                {
                    UC.ExAlert.GetInstance().ShowAlert("当前无权限", this);
                    return;
                }
                if (!Common.Global.dropModel.isCheckedStage)
                {
                    var data2 = (object)e.Data.GetData(DataFormats.FileDrop);

                    //文件list
                    List<string> list = ((string[])data2).Cast<string>().ToList();
                    // The dropped paths become a JSON array, for example ["C:\\a.txt"], then pass
                    // through parseStr before being embedded in the script string. The method
                    // returns without uploading here.
                    string path = JsonConvert.SerializeObject(list);

                    path = FrmMain.GetInstance().cw.parseStr(path);
                    CEFBrowserExtend.ExecuteJavaScriptAsync(DocumentBrowser, $"PC.pcDragStage('{path}')");
                    return;
                }

            }

            if (Common.Global.dropModel.uploadData.docsource == "2")
            {

                if (!Common.Global.dropModel.press)
                {
                    UC.ExAlert.GetInstance().ShowAlert("当前无权限", this);
                    return;
                }

            }
            try
            {
                List<string> list1 = new List<string>();
                if (!Common.Global.dropModel.isCheckedStage && Common.Global.dropModel.uploadData.docsource == "1")
                {
                    list1 = Common.Global.dropModel.filepath;
                }
                else
                {
                    list1 = ((object[])e.Data.GetData(DataFormats.FileDrop)).Cast<string>().ToList();
                }
                if (list1 != null && list1.Count() > 0)
                {
                    // Keeps readable directories and existing files. Anything else is dropped, and
                    // an empty result ends the method before any upload.
                    list1 = list1.Where(r => (Directory.Exists(r) && PririVio.Utils.Tools.DirectIsCanRead(r)) || File.Exists(r)).ToList();
                }
                if (list1 == null || list1.Count() == 0) return;


                TransmissionService uploadServer = TransmissionService.GetInstance();
                // ProjectId and UserId come from dropModel.userdata when it is set, and otherwise
                // from uploadData and the logged-in user.
                uploadServer.UploadFrontFileArgs = new Module.filetrans.UploadFrontEndFileArgs
                {
                    ParentId = Common.Global.dropModel.uploadData.parentId,
                    ProjectId = Common.Global.dropModel.userdata == null ? Common.Global.dropModel.uploadData.projId : Common.Global.dropModel.userdata.projectId,
                    DocSource = Common.Global.dropModel.uploadData.docsource,
                    SourceName = Common.Global.dropModel.uploadData.sourceName,
                    ProjectName = Common.Global.dropModel.uploadData.projectName,
                    PaperFlag = Common.Global.dropModel.uploadData.paperFlag,
                    UserId = Common.Global.dropModel.userdata == null ? Common.Global.loginout.data.userinfo.id : Common.Global.dropModel.userdata.userId,
                    Token = ConstOperation.ParaTokenValue,
                    CrmId = Common.Global.dropModel.uploadData.crmId,
                    CrmType = Common.Global.dropModel.uploadData.crmType,
                    userdata = Global.dropModel.userdata
                };
                uploadServer.UploadDragDrop(list1.ToList(), this);

            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown; the finally block hides the overlay either
                // way.
                Logger.Default.Error("拖拽上传异常：panel_drop_DragDrop：：" + ex.Message + "  " + ex.StackTrace, ex);
            }
            finally
            {
                dropPanel.Visible = false;
            }
        }

        private void dropPanel_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops get the Copy effect; anything else shows the no-drop cursor and
            // never reaches DragDrop.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.Copy;
            else
                e.Effect = DragDropEffects.None;
        }

        private void dropPanel_DragLeave(object sender, EventArgs e)
        {
            // Leaving the overlay hides it, so it only stays visible while a drag is over it.
            dropPanel.Visible = false;
        }

        private void FrmDocument_FormClosing(object sender, FormClosingEventArgs e)
        {
            var key = $"{_OrgId}-{_ProjectId}";
            DocumentFormManage.Instance().Remove(key);

            var msg = new CEFMessage();
            msg.targetWindow = "main";
            msg.functionName = "docFreeCloseHandle";
            msg.payload = JsonConvert.SerializeObject(new
            {
                orgId = _OrgId,
                projectId = _ProjectId
            });
            ChromeMain.Instance.Value.sendMessage(msg);

            // Releases the bound ChromeMain object, closes any DevTools window and drops the
            // hot-key subscription before the form is hidden.
            DocumentBrowser.JavascriptObjectRepository.UnRegisterAll();
            DocumentBrowser.CloseDevTools();
            if (hotKeyToken != null) EventHelper.GetEvent<PubSubEvent<HotKeyActivate>>().Unsubscribe(hotKeyToken);
            Visible = false;
            // Closing goes ahead and the form is disposed, so any Close() call, including the
            // one on a display change, closes it. The manager entry under
            // "orgId-projectId" (for example "3-42") is removed first. The main window is then
            // told through docFreeCloseHandle with a payload such as {"orgId":3,"projectId":42}.
            e.Cancel = false;
        }

        #region 快捷键监听


        /// <summary>
        /// 快捷键监听
        /// </summary>
        private void HotKey()
        {
            // Delivered on the UI thread. Only two hot-key ids map to an action name that is
            // passed to the page's PC.pcShortcutHandle; any other id is ignored.
            hotKeyToken = EventHelper.GetEvent<PubSubEvent<HotKeyActivate>>().Subscribe(x =>
            {
                if (!IsActivated)
                {
                    return;
                }
                var action = "";
                switch (x.HotKeyId)
                {
                    case 100:
                        action = $"SendProjectChat";
                        break;
                    case 101:
                        action = $"SendChat";
                        break;
                    default:
                        return;
                }
                CEFBrowserExtend.ExecuteJavaScriptAsync(DocumentBrowser, $"PC.pcShortcutHandle('{action}')");

            }, ThreadOption.UIThread, true);
        }


        #endregion
        private void FrmDocument_FormClosed(object sender, FormClosedEventArgs e)
        {

        }



        /// <summary>
        /// LeftDeclining is set with the NWSE cursor and RightDeclining with the NESW cursor.
        /// ResizeWindow treats both the same and picks the corner from the cursor position.
        /// </summary>
        private enum MouseDirection
        {
            Herizontal,     //水平
            Vertical,       //垂直
            LeftDeclining,     //朝左斜
            RightDeclining,    //朝右斜
            None            //无方向
        }

        protected override void WndProc(ref Message m)
        {

            switch (m.Msg)
            {

                case Win32.WM_HOTKEY:               //当某个热键被按下时触发

                    // The hot-key id is taken from WParam and published to every subscriber.
                    // Neither this message nor the display-change message reaches base.WndProc.
                    EventHelper.GetEvent<PubSubEvent<HotKeyActivate>>().Publish(new HotKeyActivate(m.WParam.ToInt32()));

                    break;



                case Win32.WM_DISPLAYCHANGE:        //显示设置变化时触发
                    Screen screen = Screen.FromControl(this);
                    if (screen.DeviceName != screenname)
                    {
                        // After a display change, the window is closed if it now sits on a
                        // different screen from the one recorded in screenname.
                        this.Close();
                    }
                    break;
                default:
                    base.WndProc(ref m);            //其他消息执行系统其他操作
                    break;
            }
        }

        /// <summary>
        /// Maps the form's horizontal DPI to a scale factor by bands. For example, 96 DPI gives 1,
        /// 120 gives 1.25 and 144 gives 1.5. SetShow and SetRightWidth multiply RightWidth by the
        /// result.
        /// </summary>
        public float GetWinScaling()
        {
            int currentDpi;
            Graphics g = CreateGraphics();
            currentDpi = (int)g.DpiX;
            if (currentDpi < 108)
            {
                return 1;
            }
            else if (currentDpi < 132)
            {
                return 1.25f;
            }
            else if (currentDpi < 156)
            {
                return 1.5f;
            }
            else if (currentDpi < 180)
            {
                return 2;
            }
            else if (currentDpi < 204)
            {
                return 2.2f;
            }
            else if (currentDpi < 228)
            {
                return 2.3f;
            }
            else if (currentDpi < 252)
            {
                return 2.5f;
            }
            else if (currentDpi < 276)
            {
                return 2.8f;
            }
            else if (currentDpi < 324)
            {
                return 3;
            }
            else if (currentDpi < 420)
            {
                return 4;
            }
            else if (currentDpi < 444)
            {
                return currentDpi + 18;
            }
            else if (currentDpi < 468)
            {
                return 4.5f;
            }
            else if (currentDpi < 480)
            {
                return 5f;
            }
            else
            {
                return 1;
            }

        }

        private void FrmDocument_Resize(object sender, EventArgs e)
        {
            // Before the page has loaded there is nothing to notify. Afterwards every state other
            // than Normal, minimized included, is reported to the page as SetMax.
            if (!pageLoadEnd) return;
            if (this.WindowState == FormWindowState.Normal)
            {

                CEFBrowserExtend.ExecuteJavaScriptAsync(DocumentBrowser, $"PC.pcSetWindowStatus('SetNormal')");
            }
            else
            {
                CEFBrowserExtend.ExecuteJavaScriptAsync(DocumentBrowser, $"PC.pcSetWindowStatus('SetMax')");
            }
        }

        /// <summary>
        /// Looks up the project by id on a pool thread. Any exception leaves result empty, which
        /// keeps the designer title. The title is read from data.name after the await resumes on
        /// the constructor's context.
        /// </summary>
        private async void GetProjectName()
        {
            var result = "";
            await Task.Run(() =>
            {
                try
                {
                    var request = new Request();
                    var getDataMassage = new OrgModel.GetOrgMassageDatas();
                    var datas = new OrgModel.Data();
                    datas.id = Convert.ToInt32(_ProjectId);
                    getDataMassage.data = datas;
                    var url = ConstOperation.DOC_URL + ConstOperation.getProjectById;
                    result = request.submitRequest(url, getDataMassage, null, null);
                }
                catch (Exception)
                {
                }
            });
            if (!string.IsNullOrEmpty(result)) Text = ToolUtils.getJsonObj(result)["data"]["name"].ToString();
        }
    }
}
