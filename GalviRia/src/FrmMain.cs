/*
 * Main window of the WinForms client. It reads display DPI and scaling through Win32 calls, holds
 * database handles and the designer's controls, and forwards menu picks and notifications into an
 * embedded Chromium page as JavaScript calls. At startup, LoadChrome loads the hot-update index
 * page. The bw_chrome_load worker fetches the URL table, and its completion handler waits for the
 * page to report back, sends the login JSON and, on the first completion only, handles wake-up
 * downloads and layout setup. Logout runs CheckOut, then child_logout, then RestartExe, which
 * starts a new process and exits behind a lock and a one-shot flag. Most UI work is moved to the
 * form's thread with Invoke or BeginInvoke.
 */
using Hardcodet.Wpf.TaskbarNotification;
using GalviRia.Common;
using GalviRia.Extend.CEF;
using GalviRia.Hotupdate;
using GalviRia.Properties;
using GalviRia.UC;
using GalviRia.Util;
using PririVio.Dapper;
using PririVio.Model;
using PririVio.Model.DataModels;
using PririVio.WPF.Common;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace GalviRia
{
    public partial class FrmMain : System.Windows.Forms.Form
    {
        #region DPI获取

        // 显示器给定的坐标点获取句柄，dwFlags = 2 生效
        [DllImport("User32.dll", ExactSpelling = true)]
        private static extern IntPtr MonitorFromPoint([In]System.Drawing.Point pt, [In]uint dwFlags);

        // 定义设置的dpi枚举类型
        public enum DpiType
        {
            /// <summary>
            /// Member order matters: the enum goes to GetDpiForMonitor unchanged, so Effective,
            /// Angular and Raw must keep the values 0, 1 and 2 that the API expects.
            /// </summary>
            Effective,
            Angular,
            Raw,
        }

        // 使用枚举类型获取指定的dpi缩放值
        [DllImport("Shcore.dll")]
        private static extern IntPtr GetDpiForMonitor([In]IntPtr hmonitor, [In]DpiType dpiType, out uint dpiX, out uint dpiY);

        /// <summary>
        /// Index values for GetDeviceCaps. HORZRES and VERTRES give the logical (scaled) screen
        /// size, and the LOGPIXELS pair give the DPI that the device context reports.
        /// </summary>
        const int HORZRES = 0x8;

        const int VERTRES = 0xA;

        const int LOGPIXELSX = 88;
        const int LOGPIXELSY = 90;

        //定义监视真正分辨率
        const int DESKTOPVERTRES = 117;
        const int DESKTOPHORZRES = 118;
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern IntPtr GetDC(IntPtr ptr);
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        static extern int GetDeviceCaps(IntPtr hdc, int nIndex);
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDc);

        //获取缩放比的方式一
        public float ScaleX
        {
            get
            {
                // Uses the whole-screen device context (null window). It is released before the
                // return, so each read of the property takes and frees its own DC.
                IntPtr hDC = GetDC(IntPtr.Zero);
                int RealWidth = GetDeviceCaps(hDC, DESKTOPHORZRES);
                int LogicalWidth = GetDeviceCaps(hDC, HORZRES);
                ReleaseDC(IntPtr.Zero, hDC);
                // Physical width divided by logical width gives the scale. For example, 3840
                // physical over 2560 logical gives 1.5.
                return (float)RealWidth / (float)LogicalWidth;
            }
        }

        //获取缩放比的方式二
        public float GetWinScaling()
        {
            // Reads the DPI of this form's Graphics and maps only the four usual steps. 96 gives
            // 1.0, 120 gives 1.25, 144 gives 1.5 and 192 gives 2.0.
            int dpi;
            Graphics graphics = CreateGraphics();
            dpi = (int)graphics.DpiX;
            if (dpi == 96)
            {
                return 1.0f;
            }
            else if (dpi == 120)
            {
                return 1.25f;
            }
            else if (dpi == 144)
            {
                return 1.5f;
            }
            else if (dpi == 192)
            {
                return 2.0f;
            }
            else
            {
                // Any other DPI, for example 168 at 175%, falls back to 1.0 rather than being
                // computed as dpi/96.
                return 1.0f;
            }
        }
        public int DpiX {
            get
            {
                // Same screen DC pattern as ScaleX, but it returns the raw LOGPIXELSX value, where
                // 96 means 100%.
                IntPtr hDC = GetDC(IntPtr.Zero);
                int dpiX = GetDeviceCaps(hDC, LOGPIXELSX);//原始DPI 96
                ReleaseDC(IntPtr.Zero, hDC);
                return dpiX;
            }
        }

        /// <summary>
        /// 获取当前屏幕的dpi，参考链接 https://learn.microsoft.com/zh-cn/windows/win32/hidpi/setting-the-default-dpi-awareness-for-a-process#syntax-of-process-dpi-awareness-windows-group-policy
        /// </summary>
        /// <param name="hwnd">窗口句柄.可以使用控件的Handle值</param>
        /// <param name="dpiType">dpi 类型</param>
        /// <returns>dpi值</returns>
        public static uint GetDpi(IntPtr hwnd, DpiType dpiType)
        {
            // dpi缩放系数 96 * n
            uint dpix = 96;
            // These defaults survive only if GetDpiForMonitor returns without setting them. When
            // the call throws, the catch path supplies the value instead.
            uint dpiy = 96;

            // 使用自己的方法获取
            System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(hwnd);
            // A point one pixel inside the monitor's top-left corner selects the monitor that
            // holds this window, as found by Screen.FromHandle.
            System.Drawing.Point point = new System.Drawing.Point(screen.Bounds.Left + 1, screen.Bounds.Top + 1);  // 获取显示器左上角的坐标
            IntPtr hmonitor = MonitorFromPoint(point, 2);     //MONITOR_DEFAULTTONEAREST
            System.Diagnostics.Debug.WriteLine("monitor handle: " + hmonitor);
            // The HRESULT from GetDpiForMonitor is not checked, so only a thrown exception leads
            // to the fallback. That happens, for example, when Shcore.dll or the entry point is
            // missing on older Windows.
            try
            {
                // Only the horizontal DPI is returned, and dpiy is ignored.
                GetDpiForMonitor(hmonitor, dpiType, out dpix, out dpiy);
                return dpix;
            }
            catch
            {
                // Fallback: reads the DPI of a Graphics made from the window handle and converts
                // the float to uint.
                Graphics graphics = Graphics.FromHwnd(hwnd);
                float dpix2 = graphics.DpiX;
                return Convert.ToUInt32(dpix2);
            }
        }

        #endregion

        //安全管控临时存储框的判断 true：未存储 false：存储
        public bool iscustomer = true;
        //返回公共数据库
        public DbBase CommonDB = null;
        /// <summary>
        /// All DbBase handles start as null. Code that uses them needs them to be assigned first.
        /// </summary>
        public DbBase CommonMsgDB = null;
        public DbBase FileExceptionDB = null;
        //返回私有数据库
        public DbBase PersonalDB = null;
        public DbBase PersonalBaseDataDB = null;
        public DbBase PersonalPublicSearchDB = null;
        public DbBase PersonalOtherDB = null;
        public DbBase PersonalOtherCacheDB = null;

        /// <summary>
        /// location and mPoint are plain Point fields, and nothing in this part of the class reads
        /// or writes them.
        /// </summary>
        private System.Drawing.Point location = new System.Drawing.Point();

        private System.Drawing.Point mPoint;
        public TaskbarIcon icon;
        public NotifyIcon icon_tuopan;
        private ContextMenuStrip cms_contextmenu;
        private ToolStripMenuItem tsm_show;
        private ToolStripMenuItem tsm_exit;
        public FolderBrowserDialog folder_downfile;
        private OpenFileDialog msg_selectimg;
        public OpenFileDialog file_upload;
        public BackgroundWorker bw_downmsgimg;
        public ToolTip toolTip1;
        public System.Windows.Forms.Timer timer_update;
        public BackgroundWorker bw_chrome_load;
        public BackgroundWorker bw_initSystem;
        public FolderBrowserDialog upLoadFolder;
        public PictureBox pb_loading;
        private Label lb_load_info;
        public BackgroundWorker bw_memory_clear;
        private RanudPanl panel_more;
        private Label label1;
        private Label label3;
        private Label lb_load_prompt;
        public Panel pnlDragDrop;
        private Label lblOrgInfo;
        private Panel pnlAccountStatus;
        private PictureBox pbxfree;
        private PictureBox pbxbusy;
        private Label label10;
        private Label label7;
        public ExMyPanel dropPanel;
        private PictureBox pb_close;
        private PictureBox pb_max;
        private PictureBox pb_min;
        private PictureBox pbxAccountStatus;
        private PictureBox pb_refresh;
        public PictureBox pb_updown;
        private Panel panel_center;
        private Panel pnlUploadFileReading;
        private Label label11;
        private Label label8;
        public PictureBox pictureBox1;
        private PictureBox pbxCloseReading;
        private OpacityPanel pnlFrmHSizeChange;
        private OpacityPanel pnlFrmWSizeChange;
        private PictureBox pictureBox2;
        private PictureBox pictureFileRed;
        private PictureBox pictureFile;
        private CircleCornorPicutureBox pbUserImage;
        private Label label13;
        private Label label12;
        private Label label2;
        private Label label4;
        private Label label6;
        private Label label9;
        private TableLayoutPanel tlptitle;
        private Panel pnlLog;
        private Label label14;
        private Label LabErlangGod;
        private Label LabOnline;
        private Label label5;
        private Label lblSwitchBackground;
        private RanudPanl ranudPanl1;
        private Panel panel1;
        private Panel panel2;
        private Panel panel3;
        private Panel panel4;
        private Panel panel5;
        private Panel panel7;
        private Panel panel9;
        private Panel panel8;
        private Panel panel11;
        private Panel panel10;
        private Panel pnlCustomerStatus;
        private PictureBox pictureBox4;
        private Label label16;
        private PictureBox pictureBox5;
        private PictureBox pictureBox6;
        private Label label17;
        private Label label18;
        private Panel panlLine;
        private PictureBox picCustomerlog;
        private Label labLinestate;
        private UCoptionUserInfo uCUserInfo;
        private UCSplitLabel ucSplitLabel1;
        private UCSplitLabel ucSplitLabel2;
        private UCSplitLabel ucSplitLabel4;
        private UCSplitLabel ucSplitLabel3;
        private OpacityPanel leftPanel;
        private OpacityPanel topPanel;
        private Label lbFullSearch;
        private PictureBox HtoPic;
        private Panel panelSearch;
        private Label labCheckedTreasure;
        private Panel panel6;

        public string main_userId { get; set; }
        public string main_loginName
        {
            get; set;
        }

        /// <summary>
        /// Wraps the iscustomer field. The getter only reads it, and the setter also changes the
        /// title layout.
        /// </summary>
        public bool IsCustomer
        {
            get
            {
                return this.iscustomer;
            }
            set
            {
                // The value is stored first, and the title column is collapsed when it is false.
                this.iscustomer = value;
                // Only false changes the layout. It sets the second title column to zero width and
                // removes panlLine. Setting true later stores the flag but does not restore the
                // column or the panel.
                if (this.iscustomer.Equals(false))
                {
                    // Invoke runs the layout change on the UI thread and blocks the caller until
                    // it finishes. It needs the form's handle to exist.
                    this.Invoke(new Action(() =>
                    {
                        this.tlptitle.ColumnStyles[1].Width = 0;
                        this.tlptitle.Controls.Remove(this.panlLine);
                        this.tlptitle.Refresh();
                    }));
                }
            }
        }
        public string loginoutjson { get; set; }

        /// <summary>
        /// Windows message identifiers: hot key, the end-session query sent at logoff or shutdown,
        /// and inter-process data copy.
        /// </summary>
        private int WM_HOTKEY = 0x0312;
        private int WM_QUERYENDSESSION = 0x11;
        private int WM_COPYDATA = 0x4A;
        public string[] DropFiles { get; set; }
        /// <summary>
        /// Returns the shared form held by Instance.Value. Other methods call GetInstance() instead
        /// of this to reach that same object.
        /// </summary>
        public static FrmMain GetInstance()
        {
            return Instance.Value;
        }
        /// <summary>
        /// Prepares controls after the designer setup. Each call subscribes the Shown and
        /// CachMessage handlers again, so it should run once or the handlers fire twice.
        /// </summary>
        public void initControls()
        {
            // 解决图标加载出现红叉问题，但title的icon即便重启后仍是空白，只能解决图标红叉问题
            // 在窗体Shown后再设置我们的PictureBox控件的尺寸与图片大小一致，PictureBox会自动重绘从而加载真实的数据源。
            var pictureBoxList = new System.Collections.Generic.List<(PictureBox, Size)>();
            // Walks all child controls and records each PictureBox with its designed size, then
            // shrinks it to 0x0.
            ControlHelper.RecursionControls(this, (control) => control is PictureBox, (control) =>
            {
                pictureBoxList.Add((control as PictureBox, control.Size));
                control.Size = new System.Drawing.Size(0, 0);
            });
            // After the form is first shown, each PictureBox gets its recorded size back. The size
            // change makes it repaint and load its real image.
            Shown += (s, e) => pictureBoxList.ForEach((x) => x.Item1.Size = x.Item2);

            this.toolTip1.SetToolTip(this.pb_updown, string.Empty);
            this.toolTip1.SetToolTip(this.pb_refresh, string.Empty);
            this.toolTip1.SetToolTip(this.pb_min, "最小化");
            this.toolTip1.SetToolTip(this.pb_max, "最大化");
            this.toolTip1.SetToolTip(this.pb_close, "关闭");
            // 1. 启用双缓冲（减少窗口重绘闪烁）
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // UpdateStyles applies the double-buffer styles set just above to the existing window.
            // After that, the clipboard listener is registered on the handle, and message-cache
            // events are routed to the notify handlers.
            this.UpdateStyles();

            //注册窗口事件
            Common.Win32.AddClipboardFormatListener(this.Handle);
            //注册窗体事件 显示定位消息
            Module.msginfo.CachMessage.Instance.onLocation += (obj) => frmNotify_Click(this, obj);
            //注册消息数量变化事件
            Module.msginfo.CachMessage.Instance.onMessageCountChange += (obj) => frmNotify_MessageCountChange(obj);
        }

        public void ShowtheWait()
        {
            // Shows the stretched loading animation, then turns on the loading overlay through
            // ShowLoadFlash.
            Bitmap wait = Resources.loading_100;
            this.pb_loading.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pb_loading.Image = wait;
            ShowLoadFlash(true);
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams par = base.CreateParams;
                // ORs an extra window-style bit into the creation parameters every time Windows
                // creates the handle.
                par.Style = par.Style | 0x20000; // <--- use 0x20000
                return par;
            }
        }

        public void changeProcessWaitStatus(String text)
        {
            // A null or empty text ends the wait state. It hides the three loading controls and
            // brings panel_more to the front.
            if ((text == null) || (text.Length == 0))
            {
                lb_load_info.Hide();
                lb_load_prompt.Hide();
                pb_loading.Hide();
                panel_more.BringToFront();
            }
            else
            {
                // Non-empty text only replaces the status line. It does not show controls that an
                // earlier empty call has hidden.
                lb_load_info.Text = text;
            }
        }

        private void FrmMain_Resize(object sender, EventArgs e)
        {
            // Keeps the update window in step with the main window. Minimizing hides it, restoring
            // activates it, and maximizing does neither.
            if (this.WindowState == FormWindowState.Minimized)
            {
                Forms.FrmUpdate.HideForm();
            }
            else if (this.WindowState == FormWindowState.Normal)
            {
                Forms.FrmUpdate.ActivateForm();
            }
            // The update window is repositioned on every resize, whatever the window state.
            Forms.FrmUpdate.ChangeLocation();
        }

        private bool IsOpenForm(string formName)
        {
            // The name is resolved as a type in the GalviRia.Forms namespace. An unknown name
            // gives a null type and the method returns false.
            var strForm = "GalviRia.Forms." + formName;
            var frmType = Type.GetType(strForm);
            if (frmType == null) return false;
            // OpenForms is searched by the type's short name. A match therefore depends on the
            // open form's Name being the same as its class name.
            var openForm = Application.OpenForms[frmType.Name];
            if (openForm != null)
            {
                openForm.BringToFront();
                return true;
            }
            return false;
        }

        public void InvokeDialog(Action action, string title)
        {
            // FindWindow looks for a top-level window with exactly this title. If one exists, the
            // action is skipped, so only one such dialog opens at a time.
            var hWnd = Common.Win32.FindWindow(null, title);
            if (hWnd != 0) return;
            // Invoke runs the action on the UI thread and waits for it to finish.
            this.Invoke(action);
        }
        public void ActionForm(Action action, string name, bool issyn = true)
        {
            if (IsOpenForm(name)) return;
            // With issyn true the action is queued with BeginInvoke and this method returns at
            // once. With false it runs on the calling thread.
            if (issyn)
            {
                this.BeginInvoke(action);
            }
            else action.Invoke();
        }
        public void ActionDialog(Action action, string title, bool issyn = true)
        {
            // Same duplicate check as InvokeDialog, by window title, but the action can be queued
            // or run directly.
            var hWnd = Common.Win32.FindWindow(null, title);
            if (hWnd != 0) return;
            if (issyn)
            {
                this.BeginInvoke(action);
            }
            else action.Invoke();
        }

        private void panel_center_Paint(object sender, PaintEventArgs e)
        {
        }

        private void FrmMain_Paint(object sender, PaintEventArgs e)
        {
            // Draws the form border, then records the current size and position on the shared
            // instance so other code can read them.
            BaseDraw.drawBorder(e, ClientRectangle, ConstOperation.borderColor);
            FrmMain.GetInstance().main_width = this.Width;
            FrmMain.GetInstance().main_height = this.Height;
            FrmMain.GetInstance().main_x = this.Location.X;
            FrmMain.GetInstance().main_y = this.Location.Y;
        }

        private void panelMenu_Paint(object sender, PaintEventArgs e)
        {
            BaseDraw.drawBorder(e, panel_more.ClientRectangle, Color.Silver);
        }

        private void dropdownClick(string menu)
        {
            // Passes the menu key as the only argument to the page's PC.dropdownMethods handler in
            // the embedded browser.
            this.cw.addCSharpToJsEventHandler("PC.dropdownMethods", new object[] { menu });
        }
        private void SystemHelpClick()
        {
            // Opens the help page with the shell's default handler for the URL.
            System.Diagnostics.Process.Start("http://www.vendor.example/help?pages=sort");
        }

        private void menu_Click(object sender, EventArgs e)
        {
            Label lb = (Label)sender;
            if (lb == null || lb.Tag == null) return;
            // hideAllNoRight decides whether the click goes on. When it returns false, no menu
            // action runs.
            if (!this.hideAllNoRight(e)) return;
            string tag = lb.Tag.ToString();
            switch (tag)
            {
                case "SystemSetting":
                    this.SystemSetting();
                    return;
                case "SwitchBackground":
                    // The toggle state is read from the label text, which must match exactly,
                    // including the two leading spaces. "a" enters background management and hides
                    // full search, and "e" returns and shows it again.
                    if (this.lblSwitchBackground.Text == "  后台管理")
                    {
                        dropdownClick("a");
                        lblSwitchBackground.Text = "  返回前台";
                        FullSearchVisible(false);
                    }
                    else
                    {
                        dropdownClick("e");
                        lblSwitchBackground.Text = "  后台管理";
                        FullSearchVisible(true);
                    }
                    return;
                case "PersonInfo":
                    dropdownClick("personInfo");
                    return;
                case "SystemHelp":
                    this.SystemHelpClick();
                    return;
                case "Exist":
                    this.ExitSystemReturn();
                    return;
                case "OranInfo":
                    dropdownClick("orgMsg");
                    return;
                case "AddOrCreate":
                    dropdownClick("addOrCreOrg");
                    return;
                case "copyToken":
                    dropdownClick("copyToken");
                    return;
                case "about":
                    this.About();
                    return;
                case "groupToos":
                    this.GroupSet();
                    return;
            }
        }
        public bool ShowPersonInfo
        {
            set
            {
                // Setter only. It shows or hides label3 and label13 together and moves the change
                // to the labels' thread when needed.
                if (this.label3.InvokeRequired)
                {
                    this.label3.Invoke(new Action(() => {
                        this.label3.Visible = value;
                        this.label13.Visible = value;
                    }));
                }
                else
                {
                    this.label3.Visible = value;
                    this.label13.Visible = value;
                }

            }
        }
        private void menu_MouseMove(object sender, MouseEventArgs e)
        {
            Label lb = (Label)sender;
            // Hover highlight with the colour in c1. menu_MouseLeave sets the colour back to
            // transparent.
            lb.BackColor = c1;
        }

        private void menu_MouseLeave(object sender, EventArgs e)
        {
            Label lb = (Label)sender;
            lb.BackColor = System.Drawing.Color.Transparent;
        }
        private void SystemSetting()
        {
            // Opens the WPF settings window modally, built with a SystemSetManage instance.
            PririVio.WPF.Windows.SystemSettingManage FM = new PririVio.WPF.Windows.SystemSettingManage(new SystemSet.SystemSetManage());
            FM.ShowDialog();
        }
        private void About()
        {
            Forms.FrmAbout FA = new Forms.FrmAbout();
            FA.ShowDialog();
        }

        private void GroupSet()
        {
            // Runs PC.securityCenterHandle() in the page without waiting for a result.
            CEFBrowserExtend.ExecuteJavaScriptAsync(this.cw.getWebBrowser(), "PC.securityCenterHandle()");
        }
        public void CheckOut()
        {
            // When NewTransform is set, the transfer window is closed through CloseTransferWindow,
            // and any exception from it is swallowed. Otherwise the FrmNewTransForm instance is
            // closed on the UI thread.
            if (ConstOperation.NewTransform == true)
            {
                try
                {
                    CloseTransferWindow();
                }
                catch (Exception ex)
                {

                }
            }
            else
            {
                this.Invoke(new Action(() =>
                {
                    Forms.FrmNewTransForm FNF = Forms.FrmNewTransForm.GetInstance_Trans();
                    FNF.Close();
                }));
            }
            // Hides the chat window, closes all document forms and deletes temporary files. This
            // cleanup comes before child_logout, because that method restarts and exits the
            // process.
            if (Forms.FrmChatMsg.Instance.Value.Visible) Forms.FrmChatMsg.Instance.Value.Visible = false;
            Extend.DocumentFormManage.Instance().CloseAll();
            ClearTempFile.clear();
            this.child_logout();
        }

        public void ShowMessage(string Message)
        {
            // The alert is queued on the UI thread. The calling thread then blocks for one second
            // whether or not the alert has appeared.
            this.BeginInvoke(new Action(() =>
            {
                GalviRia.UC.ExAlert.GetInstance().ShowAlert(Message, this);
            }));
            System.Threading.Thread.Sleep(1000);
        }
        public void relogin()
        {
            // Tells the server about the logout first, then runs the local CheckOut path.
            Common.ServerOperation.logOut(new Common.RequestArgs.inputArgs.LogOutInputArgs() { });
            this.CheckOut();
        }
        public void child_logout()
        {
            // Changes the auto-login setting for the current user before any window is torn down.
            ToolUtils.changeAutoLogin(this.main_userId);
            try
            {
                // The chat window, the main window's visibility and the tray icon are handled on
                // the UI thread, and the caller waits for this to finish.
                this.Invoke((Action)(() => {
                    Forms.FrmChatMsg.Instance.Value.Close();
                    Forms.FrmChatMsg.Instance.Value.Dispose();
                    this.Visible = false;
                    icon.Dispose();
                }));
                // Saves the window size and position under the login name and clears the session,
                // while the form's values can still be read.
                ToolUtils.saveWinInfo(this.Width, this.Height, this.Top, this.Left, this.main_loginName);
                ToolUtils.clearSessionInfo(this.main_userId);
                // RestartExe is passed as a callback and also called directly on the next line.
                // The hasExecuteRestart flag ensures that only the first of these restarts and
                // exits.
                ChromWeb.Instance.DestoryChrome(() => RestartExe(), 5000);
                RestartExe();
            }
            catch (Exception ex)
            {
                PririVio.SeqNlog.Logger.Default.Error(ex.Message, ex);
            }
        }

        private void RestartExe()
        {
            // The lock and flag make restart happen once, even if the browser callback and the
            // direct call run at the same time.
            lock (restartLocker)
            {
                if (hasExecuteRestart)
                {
                    return;
                }

                hasExecuteRestart = true;

                // A failure to start the new process is only logged, and the current process still
                // exits afterwards.
                try
                {
                    string args;
                    // The wake-up arguments are joined straight onto "Restart" with no separator.
                    // For example, an empty WakeUpArgs gives just "Restart".
                    args = "Restart" + Global.WakeUpArgs;
                    System.Diagnostics.Process.Start("PririVio.exe", args);
                }
                catch (Exception ex)
                {
                    PririVio.SeqNlog.Logger.Default.Error(ex.Message, ex);//重启中出现异常
                }

                //退出程序前先退出进程
                ToolUtils.ExitSystem(true);
            }
        }

        public void LoadChrome(bool reLagion)
        {
            try
            {
                // With reLagion false, the hot-update first flag and IsChromeBack are reset and
                // Isloading becomes false. With true, these flags stay as they are.
                if (!reLagion)
                {
                    HotupdateManger.IsHotUpdateFiest = false;
                    this.Isloading = reLagion;
                    Common.Global.IsChromeBack = false;
                }
                // Loading starts on the UI thread and shows the loading overlay before the index
                // page is requested.
                this.Invoke(new Action(() =>
                {
                    ShowLoadFlash(true);
                    ChromWeb.Instance.Chrome.Load(HotupdateManger.hotHostHtml.IndexHtml);
                }));
            }
            catch (Exception E)
            {
                PririVio.SeqNlog.Logger.Default.Error(E.Message, E);
            }

        }
        private void bw_chrome_load_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // The fetch runs in a separate task and DoWork returns at once. RunWorkerCompleted can
            // therefore fire before Global.loginout.Urls is filled.
            Task.Factory.StartNew(new Action(() =>
            {
                string s;
                s = ServerOperation.GetUrl();
                if (!string.IsNullOrEmpty(s))
                {
                    string code = ToolUtils.getJson(s, ConstOperation.KeyOfCode);
                    // The URL table is stored only when the response is non-empty, its code equals
                    // C0, and the parsed object has data.
                    if (code == ServerResultCodes.C0)
                    {
                        Common.RequestArgs.outputArgs.AllUrl url = Newtonsoft.Json.JsonConvert.DeserializeObject<Common.RequestArgs.outputArgs.AllUrl>(s);
                        if (url != null && url.data != null)
                        {
                            Global.loginout.Urls = url.data;
                        }
                    }
                }
            }));
        }

        private void bw_chrome_load_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            // Expects a string array of at least two entries, used as status text and prompt text.
            // A non-string array fails the cast, and the error is logged.
            if (e.UserState is Array)
            {
                try
                {
                    string[] msg_arr = (string[])e.UserState;
                    if (msg_arr.Length >= 2)
                    {
                        lb_load_info.Text = msg_arr[0];
                        lb_load_prompt.Text = msg_arr[1];
                    }
                }
                catch (Exception eq)
                {
                    PririVio.SeqNlog.Logger.Default.Error(eq.Message, eq);
                }
            }
        }

        private void bw_chrome_load_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Hides the prompt on the UI thread, whichever thread raises this handler.
            this.Invoke(new Action(() =>
            {
                lb_load_prompt.Hide();
                panel_more.BringToFront();
            }));
            // When Isloading is false, this waits for the page to set IsChromeBack, polling every
            // 500 ms with no timeout. Then it sends the stored login JSON to PC.commonLogin.
            if (!this.Isloading)
            {
                while (!Global.IsChromeBack)
                {
                    Thread.Sleep(500);
                }

                //页面加载完成3.6.0首次加载页面暂时比home页自动登录早，导致没有接受到redirect推送，首次加入延时1s
                Thread.Sleep(1000);
                cw.addCSharpToJsEventHandler("PC.commonLogin ", new object[] { this.loginoutjson });
            }
            // loginIn makes this block run only on the first completion. Later reloads skip the
            // wake-up handling and the zoom and layout setup.
            if (loginIn == 0)
            {
                this.loginIn++;
                Task.Run(async () =>
                {
                    // After the delay, the file exception table is reloaded only when FileCountNum
                    // reports at least one entry. Both blinking indicators are updated either way.
                    await Task.Delay(1500);//1.5秒后进行文件接收异常的刷新, 这里是为了解决登录后导入历史接收异常登记表不会刷新的问题
                    if (GetInstance().FileCountNum() > 0)
                    {
                        CEFBrowserExtend.ExecuteJavaScriptAsync(this.cw.Chrome, "PC.LoadFileExpationTable()");
                    }
                    FileExpationTwinkle();
                    WewbHotTwinkle();

                    this.BeginInvoke(new Action(() =>
                    {
                        if (!string.IsNullOrEmpty(Global.WakeUpArgs))
                        {
                            string url = Global.WakeUpArgs;
                            // Takes the word characters after "crmId=". For example,
                            // "…crmId=ab12&x=1" gives "ab12". No match gives an empty string,
                            // which counts as a mismatch against the logged-in crmId.
                            string crmId = Regex.Match(url, @"crmId=(\w+)").Groups[1].Value;
                            //先判定下载链接中的客户CrmId是否正确
                            if (crmId != Global.loginout.data.userinfo.crmId)
                            {
                                // On a mismatch, both wake-up globals are cleared so the download
                                // is not tried again, and the user is told the accounts differ.
                                string t1 = "", t2 = "";
                                Global.WakeUpDownloadFiles = t1;
                                Global.WakeUpArgs = t2;
                                OpenFileDialogTips.ShowConfrimDialog("文件下载失败", "当前登录账号与WEB端不一致，请确认当前登录账号与WEB一致后重新下载", "", "我知道了");
                            }
                            else
                                WakeUpDowmloadFiles(Global.WakeUpDownloadFiles);
                        }
                    }));
                });

                // Zoom listening and placement of the user status and exception icons run once, on
                // the handler's thread, without waiting for the delayed task.
                SetZoom();//增加显示比例的监听
                //设置用户信息的位置，参照缩放比例
                SetUserStateLocation();
                //设置接收异常图标的位置，参考右侧图标适配
                SetExceptionTableLocation();
            }
        }
        #region DPI获取
        private void SetMainFrmNormalSize()
        {
            // Moves itself to the UI thread when needed, then fills the working area of the
            // current screen.
            if (InvokeRequired)
            {
                this.Invoke(new Action(SetMainFrmNormalSize));
            }
            else
            {
                Rectangle rect = Screen.GetWorkingArea(this);

                // The top is set to 0, not rect.Y, so only the horizontal offset of the working
                // area is used.
                this.Location = new Point(rect.X, 0);
                this.Width = rect.Width;
                this.Height = rect.Height;
            }
        }

        public decimal GetDpiRatio()
        {
            try
            {
                // Reading Handle creates the window handle if it does not exist yet.
                IntPtr handle = this.Handle;
                var dpi = GetDpi(handle, FrmMain.DpiType.Effective);
                decimal ratio = decimal.One;
                // Only DPI above 96 is scaled. For example, 144 gives 144/96 = 1.5. 96 or lower,
                // or any exception, gives 1.
                if (dpi > 96)
                    ratio = (decimal)dpi / new decimal(96);
                return ratio;
            }
            catch (Exception)
            {
                return decimal.One;
            }
        }
        #endregion

        #region 窗体显示

        public void MessageChatShow(WindowTypeEnum windowTypeEnum, string json)
        {
            this.Invoke(new Action(() =>
            {
                // Width and height come from the JSON as numbers. A non-numeric value makes
                // Convert.ToInt32 throw inside Invoke, and the exception reaches the caller.
                int width = Convert.ToInt32(ToolUtils.getJson(json, "width"));
                int height = Convert.ToInt32(ToolUtils.getJson(json, "height"));
                Forms.FrmChatMsg.Instance.Value.Width = width;
                Forms.FrmChatMsg.Instance.Value.Height = height;
                // The size is set before Show, and SetShow gets the same values after the window
                // is visible.
                Forms.FrmChatMsg.Instance.Value.Show();
                Forms.FrmChatMsg.Instance.Value.SetShow(width, height);
            }));
        }

        public void MessageNormal()
        {
            Forms.FrmChatMsg.Instance.Value.SetNormal();
        }

        public WindowStatusEnum MessageChatWindowStatus()
        {
            return Forms.FrmChatMsg.Instance.Value.WindowStatus();
        }

        public void MessageChatTop(WindowTypeEnum windowTypeEnum)
        {
            // For the 手机端 type, the main window is brought forward. Every other type raises the
            // chat window instead.
            if (windowTypeEnum.Equals(WindowTypeEnum.手机端))
            {
                this.Invoke(new Action(() =>
                {
                    this.Show();
                    this.WindowState = FormWindowState.Normal;
                    // Setting TopMost to true and then false brings the window to the front
                    // without leaving it always on top.
                    this.TopMost = true;
                    this.TopMost = false;
                }));
            }
            else
            {
                Forms.FrmChatMsg.Instance.Value.SetTop();
            }
        }

        public void MessageChatClose()
        {
            Forms.FrmChatMsg.Instance.Value.SetClose();
        }

        public void MessageChatMax()
        {
            Forms.FrmChatMsg.Instance.Value.SetMax();
        }
        public void MessageChatMin()
        {
            Forms.FrmChatMsg.Instance.Value.SetMin();
        }

        /// <summary>
        /// 窗体间通讯管道  消息中心
        /// </summary>
        /// <param name="windowTypeEnum"></param>
        /// <param name="windowTypeEnum1"></param>
        /// <param name="c"></param>
        public void windowCommunicationDuct(WindowTypeEnum windowTypeEnum, WindowTypeEnum windowTypeEnum1, string c)
        {
            // Only c is sent: it becomes the payload of a windowCommunicationListen call addressed
            // to the messagechatCenter window. The two enum arguments do not change the message.
            CEFMessage CM = new CEFMessage();
            CM.targetWindow = "messagechatCenter";
            CM.functionName = "windowCommunicationListen";
            CM.payload = c;
            ChromeMain.Instance.Value.sendMessage(CM);
        }

        /// <summary>
        /// 窗体间通讯管道  消息对话
        /// </summary>
        /// <param name="windowTypeEnum"></param>
        /// <param name="windowTypeEnum1"></param>
        /// <param name="c"></param>
        public void windowCommunicationDuctChat(WindowTypeEnum windowTypeEnum, WindowTypeEnum windowTypeEnum1, string c)
        {
            // Same message as windowCommunicationDuct, but addressed to the main window.
            CEFMessage CM = new CEFMessage();
            CM.targetWindow = "main";
            CM.functionName = "windowCommunicationListen";
            CM.payload = c;
            ChromeMain.Instance.Value.sendMessage(CM);
        }
      
        private void CheckTaskDetail(TaskNotification obj)
        {
            // RelationIds must parse as an integer, or Convert.ToInt32 throws before the script
            // call. The main form is shown after the page is told to open the detail.
            var dynObj = new { orgId = obj.OrgId, projId = Convert.ToInt32(obj.RelationIds), taskMold = obj.NoticeType, ProjectId = obj.ProjectId };
            Common.CEFFunctionManager.InvokeJavaScriptFunction(Common.CEFFunctionManager.CEFFunction.lookDetailApp, Newtonsoft.Json.JsonConvert.SerializeObject(dynObj));
            ShowMainFrm();
        }
        private void CheckTaskDetailLocation(TaskNotification obj)
        {
            // Task positioning sends observerType "4", and log positioning below sends "3". Both
            // go to the same fixPosition function.
            var dynObj = new { orgId = obj.OrgId, observerType = "4", ProjectId = obj.ProjectId, actionId = Convert.ToInt32(obj.RelationIds) };
            Common.CEFFunctionManager.InvokeJavaScriptFunction(Common.CEFFunctionManager.CEFFunction.fixPosition, Newtonsoft.Json.JsonConvert.SerializeObject(dynObj));
            ShowMainFrm();
        }
        private void CheckLogDetailLocation(LogNotification obj)
        {
            // A null ProjectId is replaced with an empty string, so the serialized JSON carries ""
            // instead of null.
            if (obj.ProjectId == null) { obj.ProjectId = string.Empty; }
            var dynObj = new { orgId = obj.OrgId, actionId = Convert.ToInt32(obj.RelationIds), observerType = "3", ProjectId = obj.ProjectId };
            Common.CEFFunctionManager.InvokeJavaScriptFunction(Common.CEFFunctionManager.CEFFunction.fixPosition, Newtonsoft.Json.JsonConvert.SerializeObject(dynObj));
            ShowMainFrm();
        }
        #endregion
    }
}
