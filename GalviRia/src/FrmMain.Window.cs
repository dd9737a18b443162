/*
 * Implements the main window's chrome and lifecycle: a lazily created single instance that hides
 * instead of closing, resizes itself from edge panels, and sends window and clipboard state to the
 * embedded web page. The constructor sets painting styles, wires mouse handlers and subscribes to
 * two pub/sub events, one that raises the window on a "startFlash" message and one that refreshes
 * transfer counts. Close, minimise and FormClosing hide the form and tell the page it lost focus.
 * The close is only allowed once WndProc has seen WM_QUERYENDSESSION. Both exit paths ask for
 * confirmation while edited files or transfers are pending. Two endless async loops on the UI
 * thread blink status icons.
 */
using Newtonsoft.Json.Linq;
using Polly;
using Prism.Events;
using GalviRia.Common;
using GalviRia.Extend;
using GalviRia.Extend.CEF;
using GalviRia.Extend.ClipboardExt;
using GalviRia.Extend.Focused;
using GalviRia.Forms;
using GalviRia.Hotupdate;
using GalviRia.Module;
using GalviRia.Module.onlinebrowser;
using GalviRia.Properties;
using GalviRia.UC;
using GalviRia.Util;
using PririVio.Model.DataModels;
using PririVio.Model.EventModels;
using PririVio.Model.EventModels.Transfer;
using PririVio.SeqNlog;
using PririVio.Utils;
using PririVio.Utils.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace GalviRia
{
    public partial class FrmMain : System.Windows.Forms.Form
    {
        public bool Isloading = false;
        public int loginIn = 0;
        public bool islock = false;
        #region 变量定义
        /// <summary>
        /// Bridge to the web page; methods here push events into page script through it. DefWndProc
        /// checks it for null, but getSysVer does not.
        /// </summary>
        public ChromWeb cw = null;
        private readonly System.Drawing.Color c1 = Color.FromArgb(220, 240, 255);
        /// <summary>
        /// When true, FileExpationTwinkle keeps blinking the transfer icon even while the file
        /// count is zero.
        /// </summary>
        public bool FlashPaste = false;
        public new bool IsActivated { get; set; } = true;
        public int CallCount { get; set; } = 0;
        public string hoverAuditPng = ".\\image\\hover\\hover_audit.png";
        public string normalAuditPng = ".\\image\\normal\\normal_audit.png";
        public string downAuditPng = ".\\image\\down\\down_audit.png";
        private readonly string pathMain = @"\webapp\Html\index.html";
        private readonly string pathLoading = "image\\\\loading_100.gif";

        public int main_width = 0;
        public int main_height = 0;
        public int main_x = 0;
        public int main_y = 0;
        #endregion
        /// <summary>
        /// Created eagerly together with the main form, so it exists before any caller needs it.
        /// </summary>
        public GalviRia.Forms.FrmProgress FrmProgress = new FrmProgress();
        private readonly GalviRia.ExceptionFileTable.ExceptionFileHandle exceptionFileHandle =
                new GalviRia.ExceptionFileTable.ExceptionFileHandle();
        public Dictionary<string, string> MsgBuffer = new Dictionary<string, string>();
        //是否有未读的消息
        public bool hasNoreadMessage = false;
        public int hasNoreadMessage_count = 1;
        public bool ControlByWeb = false;


        //是否执行过Restart过程，在长连接登出时使用（解决工程交付过程bug）
        private readonly object restartLocker = new object();
        private bool hasExecuteRestart = false;
        /// <summary>
        /// 判断鼠标是否为左键
        /// </summary>
        private readonly bool canMove = false;
        /// <summary>
        /// 鼠标按下点
        /// </summary>
        private System.Drawing.Point mouseOffset = new System.Drawing.Point();
        /// <summary>
        /// Set by pb_max_Click when it stretches the form to the working area, and cleared again on
        /// restore.
        /// </summary>
        private bool isMax = false;
        /// <summary>
        /// 窗口最大化前宽高
        /// </summary>
        private int winwidth = 1100;
        private int winheight = 600;
        /// <summary>
        /// 点击最大化前 Winform 的坐标
        /// </summary>
        private System.Drawing.Point oldWinPoint = new System.Drawing.Point();

        private readonly bool isCutImage = false;
        /// <summary>  
        /// zlevel小于0表示缩小  大于0表示放大  
        /// </summary>  
        private float zlevel = 0;
        public double factorWidth = 1;
        public int documents = 0;
        private readonly object obj = new object();
        //通过客户端托盘退出时候执行的人工退出时候调用退出流程
        private bool isLogoutIng = false;
        /// <summary>
        /// Upper size limits used by pb_max_Click when restoring: if the form is larger than either
        /// limit, it snaps to both values.
        /// </summary>
        private int width = 0;
        private int height = 0;

        /// <summary>
        /// Last non-empty file-drop list read from the clipboard in DefWndProc; an empty list also
        /// overwrites it.
        /// </summary>
        public string[] CopyFiles = null;
        /// <summary>
        /// Device name of the screen holding the form and the monitor count, both captured once in
        /// FrmMain_Shown.
        /// </summary>
        private string screenname = "";
        private int screencount = 0;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The constructor is private, so this is the only way to get the form.
        /// ExecutionAndPublication guarantees exactly one FrmMain is built, even when several
        /// threads touch Value first.
        /// </summary>
        public static Lazy<FrmMain> Instance = new Lazy<FrmMain>(() => new FrmMain(), LazyThreadSafetyMode.ExecutionAndPublication);

        /// <summary>
        /// 文件状态
        /// </summary>
        private delegate void FileExpationTwinkleCallBack();

        #region 构造函数及初始化
        /// <summary>
        /// Painting styles are set and applied before InitializeComponent builds the controls.
        /// initControls must run before the handlers below are attached, because they reference
        /// controls it prepares.
        /// </summary>
        private FrmMain()
        {
            //设置窗口样式
            this.SetStyle(ControlStyles.UserPaint, true);
            // With UserPaint, this makes background erasing happen inside WM_PAINT. Together with
            // double buffering it avoids flicker while many controls redraw.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            //双缓冲，当大量控件需要刷新显示时，开启双缓冲可以快速渲染    
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.UpdateStyles();
            InitializeComponent();
            initControls();
            SetTuopanVisuble = false;
            setMoveControls(tlptitle);
            Shown += FrmMain_Shown;
            // Leaving either edge panel calls the handler that resets the cursor to the arrow,
            // undoing the resize cursors set by the MouseMove handlers.
            topPanel.MouseLeave += TopPanel_MouseEnter;
            topPanel.MouseMove += TopPanel_MouseMove;
            leftPanel.MouseLeave += TopPanel_MouseEnter;
            leftPanel.MouseMove += LeftPanel_MouseMove;

            lbFullSearch.Click += LbFullSearch_Click;
            lbFullSearch.MouseHover += LbFullSearch_MouseHover;
            lbFullSearch.MouseLeave += LbFullSearch_MouseLeave;

            // The filter passes only messages whose targetWindow is "main" and whose functionName
            // is "startFlash". The handler runs on the UI thread and is kept alive strongly. It
            // shows the main form only while the chat window is hidden, but always brings this
            // form to the front.
            EventHelper.GetEvent<PubSubEvent<CEFMessageLifeEvent>>().Subscribe((x) =>
            {
                if (!FrmChatMsg.Instance.Value.Visible)
                {
                    ShowMainFrm();
                }
                this.BringToFront();
            }, ThreadOption.UIThread, true, (x) => x.Message.targetWindow.Equals("main") && x.Message.functionName.Equals("startFlash"));
            ((PubSubEvent<TransferCountChangedMessage>)EventHelper.GetEvent<TransferCountChangedEvent>()).Subscribe((x) =>
                RefreshCount(x), ThreadOption.UIThread, false);
            // Registers an application-wide filter that sees every message pumped by this UI
            // thread before it is dispatched.
            Application.AddMessageFilter(new MsgFilter());

        }
        #endregion

        /// <summary>
        /// 传输列表图标闪烁
        /// </summary>
        public async void FileExpationTwinkle()
        {
            // The method is async void, so Invoke returns once the re-entered call reaches its
            // first await. The loop then lives on the UI thread, where each continuation resumes
            // and may touch pictureFileRed directly.
            if (this.InvokeRequired)
            {
                FileExpationTwinkleCallBack callBack = new FileExpationTwinkleCallBack(FileExpationTwinkle);
                this.Invoke(callBack, new object[0]);
            }
            else
            {
                try
                {
                    // Never ends on its own; only an exception stops it, after which it is logged
                    // and the icon stops blinking.
                    while (true)
                    {
                        // Before login (loginout null), it just polls every 5 seconds without
                        // touching the icon.
                        if (Global.loginout != null)
                        {
                            int count = GetInstance().FileCountNum();
                            // Any positive count, or FlashPaste, flips visibility every 500 ms.
                            // For example, a count of 3 gives 500 ms shown and 500 ms hidden, one
                            // blink per second. Otherwise it waits 5 seconds and then forces the
                            // icon hidden.
                            if (count > 0 || FlashPaste)
                            {
                                await Task.Delay(500);
                                pictureFileRed.Visible = !pictureFileRed.Visible;
                            }
                            else
                            {
                                await Task.Delay(5000);
                                pictureFileRed.Visible = false;
                            }
                        }
                        else
                        {
                            await Task.Delay(5000);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Default.Error("[FileCheckUpdateFail Task.Factory]" + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// 热更新图标闪烁
        /// </summary>
        public async void WewbHotTwinkle()
        {
            // The counter's parity drives visibility; it lives per call, so the Invoke path starts
            // a fresh counter on the UI thread.
            int i = 0;
            if (this.InvokeRequired)
            {
                FileExpationTwinkleCallBack callBack = new FileExpationTwinkleCallBack(WewbHotTwinkle);
                this.Invoke(callBack, new object[0]);
            }
            else
            {
                try
                {
                    while (true)
                    {
                        // Also increments during the 5-second idle waits, so the blink phase after
                        // an update starts is arbitrary. If it ever wraps to negative, odd values
                        // give -1 from % 2, which still counts as visible.
                        i++;
                        if (HotupdateManger.IsHotUpdate)
                        {
                            await Task.Delay(500);
                            // Odd counts show the icon and even counts hide it, so each 500 ms
                            // step alternates the icon.
                            HtoPic.Visible = i % 2 != 0;
                        }
                        else
                        {
                            await Task.Delay(5000);
                            HtoPic.Visible = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Default.Error("[FileCheckUpdateFail Task.Factory]" + ex.Message, ex);
                }
            }
        }

        public void DisableTuoPan(string json)
        {
            try
            {
                // Convert.ToBoolean accepts "true" or "false" in any case with surrounding spaces
                // and returns false for null. Any other text throws, which is logged and leaves
                // ControlByWeb unchanged.
                bool disable = Convert.ToBoolean(json);
                ControlByWeb = disable;
                // Tray icon changes are marshalled to the UI thread. When the web side disables
                // the tray, the icon is reset to the normal image and any open popup is closed and
                // blocked.
                this.Invoke((Action)(() =>
                {
                    if (ControlByWeb)
                    {
                        icon.Icon = Resources.normal;
                        icon.TrayPopupCanShow = false;
                        icon.ClosePop();
                    }
                    else
                    {
                        icon.TrayPopupCanShow = true;
                    }
                }));
            }
            catch (Exception ex)
            {
                Logger.Default.Error("方法DisableTuoPan", ex);
            }
        }

        /// <summary>
        /// Guard used at the top of the click handlers: it always hides the "more" panel first,
        /// then returns false only for a right-button mouse click so the caller ignores it.
        /// </summary>
        public bool hideAllNoRight(EventArgs e)
        {
            try
            {
                panel_more.Hide();
                if (e != null)
                {
                    // A non-mouse EventArgs makes this cast throw; the exception is swallowed, so
                    // such events count as non-right clicks and return true.
                    bool isRight = ((MouseEventArgs)e).Button == MouseButtons.Right;
                    if (isRight)
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {
            }
            return true;
        }

        private void pb_kefu_Click(object sender, EventArgs e)
        {
            consult();
        }

        public void getSysVer()
        {
            // Pushes the system version string to the page's cstojs_SetSysVer handler.
            cw.addCSharpToJsEventHandler("cstojs_SetSysVer", new string[] { ConstOperation.SysVersion });
        }

        private void tsm_show_click(object sender, EventArgs e)
        {
            base.Show();
            WindowState = FormWindowState.Normal;
            Activate();
        }

        public void FrmMainShow()
        {
            // Same steps as tsm_show_click, but marshalled through Invoke so any thread can call
            // it. Restoring to Normal before Activate brings back a minimised window.
            this.Invoke((Action)(() =>
            {
                base.Show();
                WindowState = FormWindowState.Normal;
                Activate();
            }));
        }

        private void tsm_exit_click(object sender, EventArgs e)
        {
            ExitSystem();
        }

        /// <summary>
        /// Exit with confirmation: open or saving files are checked first, then active transfers,
        /// and declining either dialog cancels the exit.
        /// </summary>
        public void ExitSystem()
        {
            if (GalviRia.model.fileinfo.FilePreview.ModifyFileLifeDic.Count > 0)
            {
                if (!PririVio.WPF.Common.DialogService.ShowConfrimDialog("提示", "有正在编辑或正在保存中的文件，是否继续退出？", "关闭", "继续退出", 96))
                {
                    return;
                }
            }
            if (UploadCount > 0 || DownloadCount > 0)
            {
                if (!PririVio.WPF.Common.DialogService.ShowConfrimDialog("提示", "传输列表有任务正在上传或下载，退出智慧云，传输任务将停止，是否继续退出？", "关闭", "继续退出", 96))
                {
                    return;
                }
            }
            if (FrmChatMsg.Instance.Value.Visible) FrmChatMsg.Instance.Value.Visible = false;
            DocumentFormManage.Instance().CloseAll();
            // The form is hidden before the 1-second sleep, which blocks the calling thread.
            // Hiding does not change Width, Height, Top or Left, so the geometry saved for this
            // user next is still the visible one.
            this.Hide();
            Thread.Sleep(1000);
            ToolUtils.saveWinInfo(this.Width, this.Height, this.Top, this.Left, main_userId);
            // Tray removal, clipboard unregistration and browser shutdown (given 5000 as timeout)
            // all come before Environment.Exit. If any of them throws, the error is logged and the
            // process keeps running.
            try
            {
                icon_tuopan.Visible = false;
                icon.Dispose();
                Win32.RemoveClipboardFormatListener(this.Handle);
                ChromWeb.Instance.DestoryChrome(null, 5000);
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Logout path: unlike ExitSystem, it also checks the per-person edit list. It sets
        /// isLogoutIng before relogin so clipboard-wakeup messages are ignored from then on.
        /// </summary>
        public void ExitSystemReturn()
        {
            if (GalviRia.model.fileinfo.FilePreview.ModifyFileLifeDic.Count > 0 || GalviRia.model.fileinfo.FilePreview.ModifyFileLifeDicToPersion.Count > 0)
            {
                if (!PririVio.WPF.Common.DialogService.ShowConfrimDialog("提示", "有正在编辑或正在保存中的文件，是否继续退出？", "关闭", "继续退出", 96))
                {
                    return;
                }
            }
            if (UploadCount > 0 || DownloadCount > 0)
            {
                if (!PririVio.WPF.Common.DialogService.ShowConfrimDialog("提示", "传输列表有任务正在上传或下载，退出智慧云，传输任务将停止，是否继续退出？", "关闭", "继续退出", 96))
                {
                    return;
                }
            }
            isLogoutIng = true;
            relogin();
        }

        public void showError(string msg)
        {
            // Both showError and showmsg parent the alert to the singleton, while showMesg parents
            // it to this instance, which is the same form when it was created through Instance.
            ExAlert.GetInstance().ShowAlert(msg, GetInstance());
        }

        public bool ShowConfirm(string msg)
        {
            return FrmAlert.ShowConfirm(this, msg);
        }

        public void showmsg(string msg)
        {
            ExAlert.GetInstance().ShowAlert(msg, GetInstance());
        }

        public void showMesg(string str)
        {
            ExAlert.GetInstance().ShowAlert(str, this);
        }

        public bool showConfirm(string mesg)
        {
            return FrmAlert.ShowConfirm(this, mesg);
        }

        /// <summary>
        /// The close button only hides the form. It then tells the page through ChromeMain that the
        /// main window lost focus, with focusWindow "1", the same payload used when FormClosing is
        /// cancelled.
        /// </summary>
        private void pb_close_Click(object sender, EventArgs e)
        {
            if (!hideAllNoRight(e)) return;
            try
            {
                this.Hide();
                CEFMessage message = new CEFMessage();
                message.targetWindow = "main";
                message.functionName = "windowFocusListen";
                message.payload = "{\"isFocus\": \"false\",\"focusWindow\":\"1\"}";
                ChromeMain.Instance.Value.sendMessage(message);
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Maximising is done by hand: the form is moved and sized to the screen's working area,
        /// which excludes the taskbar, and WindowState stays unchanged.
        /// </summary>
        private void pb_max_Click(object sender, EventArgs e)
        {
            if (!hideAllNoRight(e)) return;
            if (!isMax)
            {
                // The location is saved before moving, because the restore branch moves the form
                // back to it.
                location = new Point(this.Left, this.Top);
                pb_max.Image = Resources.pc_review;
                toolTip1.SetToolTip(pb_max, "还原");
                winheight = this.Height;
                winwidth = this.Width;
                isMax = true;
                Rectangle workingArea = Screen.GetWorkingArea(this);
                Location = new Point(workingArea.X, workingArea.Y);
                this.Width = workingArea.Width;
                this.Height = workingArea.Height;
            }
            else
            {
                pb_max.Image = Resources.pc_max;
                toolTip1.SetToolTip(pb_max, "最大化");
                isMax = false;
                Location = location;
                // Restore does not reuse winwidth and winheight. If the form is larger than the
                // width/height limits, it snaps to them; for example, limits of 1100×600 turn a
                // 1920×1040 form into 1100×600. Otherwise it shrinks by 100×50, so 1000×500
                // becomes 900×450.
                if (this.Height > height || this.Width > width)
                {
                    this.Height = height;
                    this.Width = width;
                }
                else
                {
                    this.Height -= 50;
                    this.Width -= 100;
                }
            }
        }

        /// <summary>
        /// Until WM_QUERYENDSESSION has set IsShutdown, every listed close reason, including Task
        /// Manager and Application.Exit, is cancelled: the form is minimised and hidden and the
        /// page is told it lost focus. Only unlisted reasons, or any reason after shutdown has
        /// begun, reach the browser teardown with 0 as timeout.
        /// </summary>
        private void Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!ConstOperation.IsShutdown)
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
                        WindowState = FormWindowState.Minimized;
                        this.Visible = false;
                        CEFMessage message = new CEFMessage();
                        message.targetWindow = "main";
                        message.functionName = "windowFocusListen";
                        message.payload = "{\"isFocus\": \"false\",\"focusWindow\":\"1\"}";
                        ChromeMain.Instance.Value.sendMessage(message);
                        return;
                }
            }
            ChromWeb.Instance?.DestoryChrome(null, 0);
        }

        private void notifyIcon1_DoubleClick(object sender, EventArgs e)
        {
            if (!hideAllNoRight(e)) return;
            ShowMainFrm();
        }

        /// <summary>
        /// Acts only when the state is Minimized or Normal, which skips Maximized. The manual
        /// maximise in pb_max_Click keeps Normal, so a hand-maximised window is still restored
        /// here.
        /// </summary>
        public void ShowMainFrm()
        {
            if (GetInstance().WindowState == FormWindowState.Minimized || GetInstance().WindowState == FormWindowState.Normal)
            {
                GetInstance().Show();
                GetInstance().WindowState = FormWindowState.Normal;
                GetInstance().Activate();
            }
        }

        private void pb_min_Click(object sender, EventArgs e)
        {
            if (!hideAllNoRight(e)) return;
            try
            {
                // Reads the per-user login config; if that file does not exist, the button does
                // nothing at all.
                string config = ToolUtils.getLoginConfigPath(GetInstance().main_userId);
                bool exists = Doc.existPath(config);
                if (exists)
                {
                    config = SysConfig.ReadValue(config, "System", "Config");
                    JObject configObj = ToolUtils.getJsonObj(config);
                    // A missing key becomes "", and the match is exact and case-sensitive, so only
                    // "true" locks and hides the form; any other value just minimises it.
                    string mincloselock = configObj["mincloselock"] == null ? "" : configObj["mincloselock"].ToString();
                    if (mincloselock.Equals("true"))
                    {
                        islock = true;
                        this.Hide();
                    }
                    else
                    {
                        WindowState = FormWindowState.Minimized;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Only the default branch and WM_QUERYENDSESSION reach base.WndProc; hotkey, copy-data and
        /// display-change messages are consumed here.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 0x0011: //WM_QUERYENDSESSION
                    // Must be set before the session ends so that the FormClosing which follows is
                    // no longer cancelled and the browser is torn down.
                    ConstOperation.IsShutdown = true;
                    base.WndProc(ref m);
                    break;
                case Win32.WM_HOTKEY:
                    // The hotkey id from WParam is published for subscribers to match against
                    // their own registrations.
                    EventHelper.GetEvent<PubSubEvent<HotKeyActivate>>().Publish(new HotKeyActivate(m.WParam.ToInt32()));
                    break;
                case Win32Helper.WM_COPYDATA:
                    if (isLogoutIng) return;
                    // Copy-data from another process is unpacked from LParam, and its payload is
                    // handed to WakeupHelper.
                    Win32Helper.CopyDataStruct copyData = (Win32Helper.CopyDataStruct)m.GetLParam(typeof(Win32Helper.CopyDataStruct));
                    WakeupHelper.Wakeup(copyData.lpData);
                    break;
                case Win32.WM_DISPLAYCHANGE:
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        protected override void DefWndProc(ref Message m)
        {
            // Clipboard change notifications are handled here and not passed to the base.
            // ExitSystem unregisters the listener by calling RemoveClipboardFormatListener.
            if (m.Msg == 0x031D) //WM_CLIPBOARDUPDATE
            {
                object data = Clipboard.GetData(DataFormats.FileDrop);
                string[] files = data as string[];
                // The record tracks the file-drop list: a non-empty list updates it, and anything
                // else clears it.
                if (files != null && files.Length != 0)
                {
                    ClipboardRecord.Instance.UpdateRecord(files);
                }
                else
                {
                    ClipboardRecord.Instance.CleanRecord();
                }
                // With no file-drop data, the page is told the copy type is "none". Non-array data
                // and an empty array return without any page notification.
                if (data == null)
                {
                    if (GetInstance().cw != null)
                    {
                        GetInstance().cw.addCSharpToJsEventHandler("cstojs_chageCopyType", new string[] { "none" });
                    }
                    return;
                }
                if (!(data is string[])) return;
                CopyFiles = (string[])data;
                if (CopyFiles.Length == 0) return;
                // A non-empty file list marks the copy as "outer" in the page, and CopyFiles keeps
                // the paths.
                if (GetInstance().cw != null)
                {
                    GetInstance().cw.addCSharpToJsEventHandler("cstojs_chageCopyType", new string[] { "outer" });
                }
                return;
            }
            base.DefWndProc(ref m);
        }

        private void LbFullSearch_MouseLeave(object sender, EventArgs e)
        {
            panelSearch.BackgroundImage = Resources.search_nomal;
        }

        private void LbFullSearch_MouseHover(object sender, EventArgs e)
        {
            panelSearch.BackgroundImage = Resources.search_hover;
        }

        #region 顶部拉伸
        /// <summary>
        /// Resize from the left panel: a VERTRES-sized square at the form's bottom-left corner
        /// gives the diagonal cursor and the "RightDeclining" mode, and elsewhere the mode is
        /// horizontal. Resizing happens only while the left button is held; a maximised window is
        /// ignored.
        /// </summary>
        private void LeftPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (WindowMax()) return;
            string position = "";
            Rectangle shrinkRectangle = new Rectangle(0, this.Height - VERTRES, VERTRES, VERTRES);
            if (shrinkRectangle.Contains(this.PointToClient(Control.MousePosition)))
            {
                this.Cursor = Cursors.SizeNESW;
                position = "RightDeclining";
            }
            else
            {
                this.Cursor = Cursors.SizeWE;
                position = "Herizontal";
            }
            if (e.Button == MouseButtons.Left)
            {
                ResizeWindow(position);
            }
        }

        /// <summary>
        /// 顶部面板拖动控制窗体大小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TopPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (WindowMax()) return;
            string position = "";
            // The panel's X coordinate is compared with the form's width, so the corner zones are
            // the first and last VERTRES pixels across. Left corner gives NWSE, right corner NESW,
            // and the middle vertical resizing.
            if (e.Location.X < VERTRES)
            {
                this.Cursor = Cursors.SizeNWSE;
                position = "LeftDeclining";
            }
            else if (e.Location.X >= this.Width - VERTRES)
            {
                this.Cursor = Cursors.SizeNESW;

                position = "RightDeclining";
            }
            else
            {
                this.Cursor = Cursors.SizeNS;
                position = "Vertical";
            }
            if (e.Button == MouseButtons.Left)
            {
                ResizeWindow(position);
            }
        }

        /// <summary>
        /// 顶部面板 Mouse Enter 恢复箭头形状
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TopPanel_MouseEnter(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }
        #endregion

        /// <summary>
        /// 小更多页面的带阴影的边框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Panel_more_Paint(object sender, PaintEventArgs e)
        {
            Pen p = null;
            try
            {
                // The border is drawn in the panel's own back color. Width-1 and height-1 keep the
                // 1-pixel stroke inside the panel, and the corner radius is 5.
                p = new Pen(this.panel_more.BackColor, 1);
                DrawRoundRect(e.Graphics, p, 0, 0, this.panel_more.Width - 1, this.panel_more.Height - 1, 5);
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
            finally
            {
                if (p != null)
                {
                    p.Dispose();
                }
            }
        }

        private void FrmMain_Shown(object sender, System.EventArgs e)
        {
            // TopMost is on only while the preview and message-center forms are shown once and
            // hidden again, which creates their windows ahead of first use without leaving them in
            // the taskbar.
            this.TopMost = true;
            //预加载图片预览窗体
            FrmPicturePreview.Instance.Value.ShowInTaskbar = false;
            FrmPicturePreview.Instance.Value.Show();
            FrmPicturePreview.Instance.Value.Visible = false;
            FrmMessageCenter.Instance.Value.ShowInTaskbar = false;
            FrmMessageCenter.Instance.Value.Show();
            FrmMessageCenter.Instance.Value.Visible = false;
            this.TopMost = false;
            // The listed controls are the ones drawn over the web area that the blur helper
            // attaches to.
            WebAreaBlurHelper.AttetchWebAreaBlur(this, new List<Control>() { this.pnlDragDrop, this.pb_loading, this.lb_load_info, this.dropPanel,
                this.pnlUploadFileReading,this.pbxCloseReading, this.label11, this.label8, pictureBox1, this.tlptitle, this.pictureFileRed,
                this.pictureFile,this.pictureBox2, this.pb_refresh, this.pb_updown, this.pnlLog, this.pb_close,
                this.pb_max, this.pb_min, this.pbxAccountStatus, this.pbUserImage,this.lb_load_prompt });
            // Centers the search panel horizontally, 8 pixels from the top; for example, a
            // 1100-wide form with a 400-wide panel gives x = 350.
            int x = (this.Width - this.panelSearch.Width) / 2;
            this.panelSearch.Location = new Point(x, 8);
            panelSearch.BringToFront();
            screenname = Screen.FromControl(this).DeviceName;
            screencount = Screen.AllScreens.Length;
        }

        private void PbxAccountStatus_Paint(object sender, PaintEventArgs e)
        {
            Pen p = null;
            try
            {
                // The box is forced square. The pen width is half the diagonal minus half the
                // side, using integer division. For a width of 20: √800/2 ≈ 14.14, minus 10 gives
                // 4.
                this.pbxAccountStatus.Width = this.pbxAccountStatus.Height;
                int radius = (int)(Math.Sqrt(Math.Pow(this.pbxAccountStatus.Width, 2) * 2) / 2 - this.pbxAccountStatus.Width / 2);
                p = new Pen(this.pbxAccountStatus.BackColor, radius);
                // With the radius at half the width, the path is a circle. The thick pen in the
                // back color paints over the corners outside it, so the box appears round.
                DrawRoundRect(e.Graphics, p, 0, 0, this.pbxAccountStatus.Width - 1, this.pbxAccountStatus.Height - 1, this.pbxAccountStatus.Width / 2);
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
            finally
            {
                if (p != null)
                {
                    p.Dispose();
                }
            }
        }
        /// <summary>
        /// 绘制圆角矩形（可用于各控件）
        /// </summary>
        /// <param name="g"></param>
        /// <param name="p"></param>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="radius"></param>
        public void DrawRoundRect(System.Drawing.Graphics g, Pen p, float X, float Y, float width, float height, float radius)
        {
            // The path runs clockwise from the top edge. Quarter arcs of diameter 2·radius join
            // the four edges, and GraphicsPath links consecutive segments automatically. The path
            // is disposed after drawing.
            GraphicsPath gp = new GraphicsPath();
            gp.AddLine(X + radius, Y, X + width - (radius * 2), Y);//上
            gp.AddArc(X + width - (radius * 2), Y, radius * 2, radius * 2, 270, 90);//右上弧
            gp.AddLine(X + width, Y + radius, X + width, Y + height - (radius * 2));//右
            gp.AddArc(X + width - (radius * 2), Y + height - (radius * 2), radius * 2, radius * 2, 0, 90);//右下弧
            gp.AddLine(X + width - (radius * 2), Y + height, X + radius, Y + height);//下
            gp.AddArc(X, Y + height - (radius * 2), radius * 2, radius * 2, 90, 90);//左下弧
            gp.AddLine(X, Y + height - (radius * 2), X, Y + radius);//左
            gp.AddArc(X, Y, radius * 2, radius * 2, 180, 90);//左上弧
            gp.CloseFigure();//闭合，上一个顶点与当前点相连
            g.DrawPath(p, gp);
            gp.Dispose();
        }

        /// <summary>
        /// Fetches the profile, sets name through the ref parameter, and passes name and company to
        /// uCUserInfo. The image URL is returned normalised, or empty or whitespace as it came.
        /// </summary>
        private string getUserImage(ref string name)
        {
            string result = ServerOperation.GetUserInfo();
            string datas = ToolUtils.getJson(result, ConstOperation.KeyOfDatas);
            string userImg = ToolUtils.getJson(datas, "userImg");
            name = ToolUtils.getJson(datas, "name");
            string company = ToolUtils.getJson(datas, "company");
            uCUserInfo.SetNameAndCompany(name, company);
            if (!string.IsNullOrWhiteSpace(userImg))
            {
                userImg = userImg.ToLower().Replace("https://", "").Replace("http://", "").Trim('/');
                userImg = ConstOperation.protocol + userImg;
            }
            return userImg;
        }

        public void LoadAvatarAndName()
        {
            string name = string.Empty;
            string userimg = getUserImage(ref name);
            Graphics g = null;
            try
            {
                // With no image URL, it draws a 60×60 blue avatar holding the name's last two
                // characters in white bold, for example "bc" for "abc". A name shorter than 2 is
                // drawn whole.
                if (string.IsNullOrEmpty(userimg))
                {
                    Bitmap bmp = new Bitmap(60, 60);
                    g = Graphics.FromImage(bmp);
                    Font f = new Font(this.Font.FontFamily, 14, FontStyle.Bold);
                    string userNameLab = name.Length >= 2 ? name.Substring(name.Length - 2, 2) : name;
                    float strWidth = g.MeasureString(userNameLab, f).Width;
                    // Subtracting 3 from the measured height shifts the text slightly when
                    // centering it vertically.
                    float strHeight = g.MeasureString(userNameLab, f).Height - 3;
                    g.FillRectangle(new SolidBrush(Color.FromArgb(4, 113, 239)), new RectangleF(new PointF(), bmp.Size));
                    g.DrawString(userNameLab, f, Brushes.White, new PointF((bmp.Width - strWidth) / 2, (bmp.Height - strHeight) / 2));
                    g.Save();
                    // The bitmap is assigned through Invoke, so this method may be called off the
                    // UI thread.
                    this.Invoke((Action)(() => { this.pbUserImage.Image = bmp; }));
                }
                else
                {
                    Request request = new Request();
                    // The download goes to a fixed file under the startup folder, which is deleted
                    // once the picture box has its bitmap.
                    string folderPath = Path.Combine(Application.StartupPath, "image\\userimage.jpg");
                    var Imgbit = request.HttpDownloadFile(userimg, folderPath);
                    this.Invoke((Action)(() => { this.pbUserImage.Image = new System.Drawing.Bitmap(Imgbit); }));

                    if (File.Exists(folderPath))
                    {
                        File.Delete(folderPath);
                    }

                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
            finally
            {
                if (g != null)
                {
                    g.Dispose();
                }
            }
        }

        /// <summary>
        /// 获取在线协同的url
        /// </summary>
        public void GetOnlineServerUrl()
        {
            // Requests a collaboration token for the logged-in user's crmId with login type "pc".
            // Only result code C0 changes anything; other codes leave Urls untouched.
            GetCloudCollaborationTokenRequestArgs arg = new GetCloudCollaborationTokenRequestArgs()
            {
                loginType = "pc",
                data = Global.loginout.data.userinfo.crmId
            };
            string result = ServerOperation.GetCloudCollaboration(arg);
            string datacode = ToolUtils.getJson(result, ConstOperation.KeyOfCode);
            if (datacode.Equals(ServerResultCodes.C0))
            {
                string token = ToolUtils.getJson(result, ConstOperation.KeyOfDatas);
                // If Urls is created here, cloudEldeToUrl is null, and string concatenation treats
                // it as empty, so the URL starts at "/web/onlineserve".
                if (Global.loginout.Urls == null) Global.loginout.Urls = new Common.RequestArgs.outputArgs.UrlPramater();
                //在线协同                      
                Global.loginout.Urls.onlineServer = Global.loginout.Urls.cloudEldeToUrl + $"/web/onlineserve?login_user=" + Global.loginout.data.userinfo.crmId + $"&token_id=" + token
                    + $"&sys_type=ibsaas" + $"&proj_id=" + Global.loginout.data.projectId + "&pi_id=" + Global.orgid;
            }
        }
    }
}
