/*
 * This part of the main form holds a private constructor reached through a lazy, thread-safe
 * singleton. The constructor registers routes, builds the controls and starts two endless
 * background loops. The first loop checks connectivity every 5 s and pushes "online" or "offline"
 * into the page through PC.updateNetworkStatus. The second loop marshals FitToScreen onto the UI
 * thread every 200 ms and records the screen count, which FitToScreen compares against to move the
 * window when its display disappears. SyncVersionNew runs its own loop that polls the server for a
 * new DataCompensate version, replaces it from a downloaded zip and restarts it.
 */
using CefSharp;
using Newtonsoft.Json;
using PririVio.Browser.CefSharpBase;
using GalviRia.BIM;
using GalviRia.BLLs;
using GalviRia.Common;
using GalviRia.Config;
using GalviRia.Control;
using GalviRia.Download;
using GalviRia.Extend.Attributes;
using GalviRia.Extend.CEF;
using GalviRia.Response;
using GalviRia.UC;
using GalviRia.Upload;
using GalviRia.Util;
using GalviRia.Util.ImageHelper;
using GalviRia.Module.filetrans.FileDowload;
using GalviRia.Module.filetrans.FileDowload.aria2;
using GalviRia.VedioPlayer;
using PririVio.ClientExtensions.SwitchKernel;
using PririVio.CMessageBox;
using PririVio.Common;
using PririVio.Common.Exceptions;
using PririVio.Common.Http;
using PririVio.Common.Ioc;
using PririVio.Enums;
using PririVio.Model.EventModels;
using PririVio.Model.Models;
using PririVio.Model.Models.AI;
using PririVio.Model.Models.BusinessUser;
using PririVio.Model.Models.ContractModels;
using PririVio.Model.Models.Quality;
using PririVio.Model.Models.Quality.TaskTreeModel;
using PririVio.Model.Permission;
using PririVio.Repository;
using PririVio.SeqNlog;
using PririVio.Service;
using PririVio.Utils;
using PririVio.WPF;
using PririVioDapper;
using PririVioModel.Models;
using Sunny.UI;
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Application = System.Windows.Forms.Application;
using Control = System.Windows.Forms.Control;
using Message = System.Windows.Forms.Message;
using MessageBox = System.Windows.MessageBox;
using Panel = System.Windows.Forms.Panel;
using ProgressBar = System.Windows.Forms.ProgressBar;
using RichTextBox = System.Windows.Forms.RichTextBox;
using Timer = System.Windows.Forms.Timer;
using Button = System.Windows.Controls.Button;
using System.IO;
using PririVio.Model.CommonModels;
using PririVio.Model.Models.BIM;
using PririVio.Server.NewLabor;
using PririVio.MessageCenter;
using PririVio.Browser.CefSharpPresenter;
using PririVio.PMSCEF.ClientUtil;
using PririVio.MutiSelectForm;
using PririVioUtils.Extensions;
using Channel = GalviRia.Util.Channel;
using PririVio.ReadCardMachine;
using System.Threading.Tasks;
using PririVio.MessageCenter.Messages;
using PririVio.MessageCenter.EventArgs;
using PririVio.MessageCenter.Events;
using AutoMapper;

namespace GalviRia
{
    public partial class FrmMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// 1970/01/01 08:00:00  得到时间戳
        /// </summary>
        long startTimestamp = new DateTime(1970, 1, 1).ToLocalTime().Ticks / 25 / 999;

        #region 屏幕DPI

        /// <summary>
        /// DPI类型枚举 
        /// 0:有效的DPI（Effective DPI）依赖于当前连个显示器
        /// 1.Angular DPI,不依赖显示器的DPI
        /// 2.Raw DPI,和设备相关的DPI
        /// </summary>
        public enum DpiType
        {
            Effective = 0,
            Angular = 1,
            Raw = 2,
        }
        #endregion

        /// <summary>
        /// A relative path, resolved against the current working directory when the type
        /// initializes, which can differ from the startup folder.
        /// </summary>
        public static string Confirm25_png = Path.GetFullPath(@".\image\confirm25.png");

        /// <summary>
        /// ExecutionAndPublication makes the constructor run at most once even when several threads
        /// read Value at the same time; with a private constructor, this is the only way to get the
        /// form.
        /// </summary>
        public static Lazy<FrmMain> Instance = new Lazy<FrmMain>(() => new FrmMain(), LazyThreadSafetyMode.ExecutionAndPublication);

        /// <summary>
        /// 單例模式，聯動瀏覽器
        /// </summary>
        private FrmMain()
        {
            #region 启动日志-开始
            Logger.Default.Info("进入主框架-开始");
            #endregion 启动日志-结束

            // Routes are registered before the "/home" route action is set and before any control
            // exists.
            InitRouteSolution.GetInstance().RegisterRoute();

            PubilcControlFactory.MainFormSureRouteAction("/home", nameof(WewbFrmHome));

            #region 循环滚动公告-启动脚本
            // The value is only logged; TryParse over a long's own ToString always succeeds.
            long.TryParse(((startTimestamp * 25 * 999) + ((DateTime.Now.Ticks - (new DateTime(1970, 1, 1)).Ticks) / 1000)).ToString(), out long currentTimeStamp);

            Libs.WriteLog("当前时间戳:" + currentTimeStamp);

            #endregion

            // Controls are created here, before the loops below start calling into the form and
            // its browser.
            InitializeComponent();

            // StartNew with an async lambda returns a task that finishes at the first await; the
            // loop itself is never awaited and runs for the life of the process.
            Task.Factory.StartNew(async () => {

                while (true) {

                    // The first check comes 5 s after construction; each later one waits 5 s plus
                    // the time the check took, up to the 30 s request timeout.
                    await Task.Delay(5000);

                    try {
                        DateTime startTime = DateTime.Now;
                        if (Global.proxy != null) {
                            //代理检测网络
                            Request request = new Request();
                            string urlString = null;
                            string json = request.PostRequestTest(urlString, "", 30 * 1000, Encoding.UTF8, Encoding.UTF8, Global.proxy);
                            double time = DateTime.Now.Subtract(startTime).TotalSeconds;
                            // A null result would throw here and fall into the catch, which
                            // reports offline.
                            if (json.Length > 0) {
                                CheckNetWork.current_status = true;
                                cw.getWebBrowser().ExecuteJavaScriptAsync(String.Format("PC.updateNetworkStatus('{0}');", "online"));
                            }
                            else {
                                CheckNetWork.current_status = false;
                                cw.getWebBrowser().ExecuteJavaScriptAsync(String.Format("PC.updateNetworkStatus('{0}');", "offline"));
                            }
                        }
                        else {
                            bool isConnected = CheckNetWork.GetNetConStatus();
                            if (isConnected) {
                                CheckNetWork.current_status = true;
                                cw.getWebBrowser().ExecuteJavaScriptAsync(String.Format("PC.updateNetworkStatus('{0}');", "online"));
                            }
                            else {
                                CheckNetWork.current_status = false;
                                cw.getWebBrowser().ExecuteJavaScriptAsync(String.Format("PC.updateNetworkStatus('{0}');", "offline"));
                            }
                        }
                    }
                    catch {
                        // Any exception during the check counts as offline, so current_status is
                        // false whenever the check itself fails.
                        CheckNetWork.current_status = false;
                        cw.getWebBrowser().ExecuteJavaScriptAsync(String.Format("PC.updateNetworkStatus('{0}');", "offline"));
                    }
                }
            });
            #region 显示宽度设置适应本机最小宽度

            // Runs once on the constructing thread before the polling loop takes over.
            FitToScreen();

            Task.Factory.StartNew(async () => {

                while (true) {

                    await Task.Delay(200);

                    // Errors from Invoke or the screen query, for example before the handle
                    // exists, are swallowed and the loop keeps polling.
                    try {
                        // Invoke is needed because this loop runs on a pool thread while
                        // FitToScreen changes form properties.
                        this.Invoke(new Action(FitToScreen));
                        // The count is stored after FitToScreen, so FitToScreen always compares
                        // the previous count with the current one.
                        screencount = Screen.AllScreens.Length;
                    }
                    catch (Exception) {
                    }
                }
            });
            #endregion

            #region 防止多个程序实例，窗口还原、最小化
            // Reading Handle creates the window handle if it does not exist yet.
            Win32Api.ShowWindow(this.Handle, Win32Api.SwpShowwindow);
            #endregion
        }

        /// <summary>
        /// 显示器数量变化时，保证窗口位于可用的显示器上
        /// </summary>
        private void FitToScreen()
        {
            // When monitors are added, for example going from 1 to 2, remember the device the form
            // is on now.
            if (screencount < Screen.AllScreens.Length)
                screenname = Screen.FromControl(this).DeviceName;

            // When monitors go away, for example from 2 to 1, nothing moves if the remembered
            // device is still attached.
            if (screencount > Screen.AllScreens.Length)
            {
                Screen[] screens = Screen.AllScreens;
                if (screens.Any(o => o.DeviceName == screenname))
                    return;

                Screen firstScreen = screens[0];
                StartPosition = FormStartPosition.Manual;
                // The window is placed VERTRES pixels in from the first screen's top-left corner,
                // shrunk to minimum width and 900 high, and restored from maximized or minimized.
                Location = new System.Drawing.Point(firstScreen.Bounds.Left + VERTRES, firstScreen.Bounds.Top + VERTRES);
                this.Width = this.MinimumSize.Width;
                this.Height = 900;
                WindowState = FormWindowState.Normal;
            }
        }

        #region DataCompensate

        private void SyncVersionNew()
        {
            Task.Factory.StartNew(async () => {
                // Waits 3 s before the first check.
                await Task.Delay(3000);
                string DataCompensatePath =  Path.Combine(Application.StartupPath, "DataCompensate.exe");

                // "0" stands in when the exe is absent, so any server version other than "0"
                // triggers a download.
                string localVersion = "0";

                if (File.Exists(DataCompensatePath))
                {
                    // An existing copy is started before any version check.
                    localVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(DataCompensatePath).FileVersion;
                    //启动压缩包解压应用
                    System.Diagnostics.Process.Start(DataCompensatePath);
                }

                while (true) {
                    if (File.Exists(DataCompensatePath))
                        localVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(DataCompensatePath).FileVersion;
                    Request request = new Request();
                    string json = request.submitRequest(ConstOperation.DOC_URL + "/doc/checkNewVersion/" + ConstOperation.UpdateType, null, null, null, 60 * 1000, true);
                    string code = ToolUtils.getJson(json, ConstOperation.KeyOfCode);
                    // A non-success code means another try after 3 s.
                    if (!code.Equals(ServerResultCodes.C0))
                    {
                        await Task.Delay(3000);
                        continue;
                    }
                    string datas = ToolUtils.getJson(json, ConstOperation.KeyOfDatas);
                    string newVersion = ToolUtils.getJson(datas, "version");
                    string downLoadPath = ToolUtils.getJson(datas, "doloadPath");

                    // Plain string equality, so any difference from the server version, older or
                    // newer, triggers a replacement.
                    if (localVersion == newVersion || string.IsNullOrEmpty(downLoadPath))
                    {
                        await Task.Delay(3000);
                        continue;
                    }
                    try
                    {
                        // Running copies are killed so their files can be overwritten; if killing
                        // fails, the update is retried after 3 s.
                        Process[] process = Process.GetProcessesByName("DataCompensate");
                        if (process != null && process.Length > 0)
                        {
                            for (int index = 0; index < process.Length; index++)
                            {
                                process[index].Kill();
                            }
                        }
                        process = null;
                    }
                    catch (Exception ex)
                    {
                        Logger.Default.Error("kill DataCompensate", ex);
                        await Task.Delay(3000);
                        continue;
                    }
                    await Task.Delay(1000);
                    #region 下载解压

                    try
                    {
                        WebClient myWebClient = new WebClient();
                        string demoZip = Path.Combine(Application.StartupPath, "DataCompensate.zip");
                        // Downloads into DataCompensate.zip in the startup folder, replacing any
                        // earlier file.
                        myWebClient.DownloadFile(new Uri(downLoadPath), demoZip);
                        //入参是下载指定的文件到程序启动目录中的指定zip文件名
                        string extractRoot = Path.GetFullPath(Application.StartupPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                        using (ICSharpCode.SharpZipLib.Zip.ZipInputStream zip = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(File.OpenRead(demoZip)))
                        {
                            //ZIP文件解压类,主要是解压ZIP文件和GZ文件
                            ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry;
                            while ((theEntry = zip.GetNextEntry()) != null)
                            {
                                try
                                {
                                    string fileName = Path.GetFullPath(Path.Combine(extractRoot, theEntry.Name.Replace("/", "\\")));
                                    // Entries that resolve outside the startup folder, for example
                                    // "../x.dll", are skipped.
                                    if (!fileName.StartsWith(extractRoot, StringComparison.OrdinalIgnoreCase))
                                    {
                                        continue;
                                    }
                                    // A failure on one entry is logged by the catch below and
                                    // extraction moves on to the next entry.
                                    using (FileStream streamWriter = File.Create(fileName))
                                    {
                                        int size = 1024;
                                        byte[] data = new byte[size];
                                        while (true)
                                        {
                                            // Copies the current entry in 1024-byte chunks until
                                            // Read returns 0 at the end of that entry.
                                            size = zip.Read(data, 0, data.Length);
                                            if (size > 0)
                                            {
                                                streamWriter.Write(data, 0, size);
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    Logger.Default.Error("更新解压过程发生异常:" + e.Message, e);
                                }
                            }
                        }
                        // Reached only if download and extraction did not throw, so a failed run
                        // leaves the zip behind.
                        File.Delete(demoZip);
                    }
                    catch (Exception ex)
                    {
                        // After any failure the loop still restarts the exe if it exists and then
                        // checks again.
                        Logger.Default.Error("download DataCompensate", ex);
                    }

                    #endregion

                    await Task.Delay(1000);
                    //启动压缩包解压应用
                    if (File.Exists(DataCompensatePath)) Process.Start(DataCompensatePath);
                }
            });
        }

        #endregion

        #region 监控设配消息

        private delegate void SetDelgate(Panel pnl);

        #endregion

        private enum FileType
        {
            /// <summary>
            /// Each value is a file's first two bytes read as a little-endian 16-bit number; PNG's
            /// bytes 137 and 80 give 0x5089.
            /// </summary>
            JPG = 0xD8FF,       // 255216 
            GIF = 0x4947,       // 71 73 
            BMP = 0x4D42,       // 66 77 
            PNG = 0x5089,       //137 80
        }

        /// <summary>
        /// 爆闪页签
        /// </summary>
        private delegate void WewbHotTwinkleCallBack();
        /// <summary>
        /// 文件状态
        /// </summary>
        private delegate void FileExpationTwinkleCallBack();
    }
}
