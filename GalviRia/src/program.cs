/*
 * Starts the desktop client. Main decides whether this process may run, either alone under a named
 * mutex or alongside others when the stored update type allows it. It then prepares the
 * environment, swaps in any pending updated executables and installs global exception logging.
 * Finally it either restores a stored login or handles a protocol wake-up argument, and ends by
 * running exactly one form. A second instance hands its argument to the first instance's window
 * through WM_COPYDATA and brings that window to the front.
 */
using Alphaleonis.Win32.Filesystem;
using Newtonsoft.Json;
using GalviRia.Common;
using GalviRia.Common.HotRequestCommon;
using GalviRia.Common.RequestArgs.inputArgs;
using GalviRia.Common.RequestArgs.outputArgs;
using GalviRia.Forms;
using GalviRia.Util;
using PririVio.Model.Emun;
using PririVio.SeqNlog;
using PririVio.Utils;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace GalviRia
{
    static class Program
    {
        private const int WS_SHOWNORMAL = 1;
        public static IntPtr frmHwnd;
        [DllImport("User32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);
        [DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(string className, string frmText);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int ShowWindow(IntPtr hwnd, int showWay);
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Arguments are joined with no separator, so ["a","b"] is logged as "ab".
            Logger.Default.Info("GalviRia启动,args:" + string.Join("", args));
            try
            {
                bool createdNew;
                //程序互斥，只能开起一个
                Mutex instance = new Mutex(true, "GalviRia", out createdNew);

                bool isRun = false;
                ConstOperation.UpdateType = UserLocalConfigSettings.Instance.ReadSetting(ConfigPara.UpdateType);
                // UpdateType is a stored string, so each enum value is converted to its integer
                // and then to text before the comparison. Any of these three values lets this
                // process start even if another instance exists.
                if (ConstOperation.UpdateType.Equals(Convert.ToInt32(UpdateTypeLable.noNeed).ToString()) || ConstOperation.UpdateType.Equals(Convert.ToInt32(UpdateTypeLable.noForceUpdate).ToString()) || ConstOperation.UpdateType.Equals(Convert.ToInt32(UpdateTypeLable.singeProcess).ToString()))
                {
                    isRun = true;
                }
                //同时允许多个示例
                if (isRun)
                {
                    createdNew = true;
                }
                if (createdNew)
                {
                    RegisterHelper.CheckRegistry();
                    //关闭浏览器子进程
                    ToolUtils.KillBrowserSubprocess();
                    //运行VC++运行库
                    RegisterHelper.RunVCRuntime();
                    //页面缩放比
                    ConstOperation.isSystemZoom = SystemDPI.Zoom();
                    // Raises the per-host HTTP connection limit before any request is made,
                    // because later requests use the value already in effect.
                    ServicePointManager.DefaultConnectionLimit = ConstOperation.HttpRequestNumbers;
                    //隐藏文件
                    Global.initAllLocalDirs();

                    HotRequest.RequestHotMessage();
                    // Waits 300 ms after the hot-message request before going on to the file
                    // swaps.
                    Thread.Sleep(300);

                    #region 该部分代码用于自动更新


                    try
                    {
                        //更新PririVio.exe
                        string lanvebexNew = Global.getPath("PririVio_new.exe");
                        string pririvio = Global.getPath("PririVio.exe");
                        // A pending update is a *_new.exe beside the target: the old file is
                        // deleted and the new one is renamed into its place. IsSelfUpdate is set
                        // only when the PririVio executable is replaced.
                        if (Alphaleonis.Win32.Filesystem.File.Exists(lanvebexNew))
                        {
                            Alphaleonis.Win32.Filesystem.File.Delete(pririvio);
                            Alphaleonis.Win32.Filesystem.File.Move(lanvebexNew, pririvio);
                            FrmMain.IsSelfUpdate = true;
                        }

                        //更新PririVioUpdate.exe
                        string PririVioUpdateNew = Global.getPath("PririVioUpdate_new.exe");
                        string PririVioUpdate = Global.getPath("PririVioUpdate.exe");
                        if (Alphaleonis.Win32.Filesystem.File.Exists(PririVioUpdateNew))
                        {
                            Alphaleonis.Win32.Filesystem.File.Delete(PririVioUpdate);
                            Alphaleonis.Win32.Filesystem.File.Move(PririVioUpdateNew, PririVioUpdate);
                        }

                        string debugLog = Global.getPath("debug.log");
                        if (Alphaleonis.Win32.Filesystem.File.Exists(debugLog))
                        {
                            Alphaleonis.Win32.Filesystem.File.Delete(debugLog);
                        }
                    }
                    catch (Exception ex1)
                    {
                        Logger.Default.Error(ex1.Message, ex1);

                    }


                    #endregion

                    Application.ThreadException
                        += new ThreadExceptionEventHandler(Application_ThreadException);

                    // CatchException sends UI-thread exceptions to Application_ThreadException
                    // instead of the default dialog. These handlers and the rendering default must
                    // be set before the first form is created.
                    Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                    AppDomain.CurrentDomain.UnhandledException +=
                        new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);


                    // 初始化入口操作
                    if (args.Length == 0 || !args[0].StartsWith(ConstOperation.Protocol))
                        initEnterance();
                    else
                        WakeUpLogin(args[0]);
                }
                else
                {
                    // Another instance owns the mutex. If that instance cannot be found or has no
                    // main window, the fallback looks up a window by its title and passes it show
                    // command 9.
                    bool singeProcess = HandleRunningInstance(args.Length != 0 ? args[0] : "");
                    if (!singeProcess)
                    {
                        frmHwnd = FindWindow(null, "荣大智慧云");
                        ShowWindow(frmHwnd, 9);
                    }
                }
                // Keeps the mutex object reachable until the form loop has ended, so the name
                // stays held for the whole run.
                GC.KeepAlive(instance);
            }
            catch (Exception exp)
            {
                Logger.Default.Error(exp.Message, exp);
            }


        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Exception objects that are not of type Exception are ignored and not logged.
            Exception ex = e.ExceptionObject as Exception;
            if (ex != null)
            {
                Logger.Default.Error("应用程序异常 CurrentDomain_UnhandledException ", ex);
            }
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Exception ex = e.Exception;
            if (ex != null)
            {
                Logger.Default.Error("应用程序UI线程异常 Application_ThreadException ", ex);
            }
        }

        /// <summary>
        /// Uses the stored login record when one exists. Otherwise, or when anything throws, it
        /// shows an empty login form.
        /// </summary>
        private static void initEnterance()
        {
            try
            {
                string[] userInfo = ToolUtils.getLoginInfo(null);
                if (userInfo != null)
                {
                    string autoLogin = userInfo[3];
                    Login(autoLogin, userInfo);
                }
                else
                    Application.Run(new FrmLogin());
            }
            catch (Exception)
            {
                Application.Run(new FrmLogin());
            }
        }

        private static void WakeUpLogin(string args)
        {
            try
            {
                // The server validates the wake-up argument. If the result code is not C0, nothing
                // is shown, so Main returns and the process ends.
                string loginoutjson = ServerOperation.QueryWakeUpArgs(args);
                if (ServerResultCodes.C0 != ToolUtils.getJson(loginoutjson, ConstOperation.KeyOfCode))
                {
                    Logger.Default.Error("唤醒失败");
                    return;
                }
                // The raw argument and the "text" payload are stored globally before login so that
                // later forms can act on them. The login name inside that payload selects which
                // stored record to use.
                Global.WakeUpArgs = args;
                string dts = ToolUtils.getJson(loginoutjson, ConstOperation.KeyOfDatas);
                string text = ToolUtils.getJson(dts, "text");
                Global.WakeUpDownloadFiles = text;
                string loginName = ToolUtils.getJson(text, "loginName");
                string[] userInfo = ToolUtils.getLoginInfo(loginName);
                if (userInfo != null)
                {
                    string autoLogin = userInfo[3];
                    // Index 3 (the auto-login flag) is passed in the autoLogin position here, so
                    // auto-login follows that flag on wake-up.
                    Login(autoLogin, userInfo);
                }
                else
                    Application.Run(new FrmLogin());
            }
            catch (Exception ex)
            {
                Logger.Default.Error("唤醒失败：" + ex.Message, ex);
                Application.Run(new FrmLogin());
            }
        }

        /// <summary>
        /// localInfo is the stored login record: 0 name, 1 password, 2 remember flag, 3 auto-login,
        /// 4 user-remember, 5 auto-login type, 6 first-login timestamp, 7 token. Index 7 is read
        /// only when type is "2". Each path ends by running one form.
        /// </summary>
        private static void Login(string autoLogin, string[] localInfo)
        {
            string loginName = localInfo[0];
            string password = localInfo[1];
            string isRemember = localInfo[2];
            string isUserRemember = localInfo[4];
            string userId = "";

            //超过30天不再自动登录
            if (!string.IsNullOrEmpty(localInfo[6]))
            {
                // Days counts whole days, so a first login 31 days and 2 hours ago gives 31 and
                // turns auto-login off, while 30 days and 23 hours gives 30 and keeps it. A
                // non-numeric timestamp throws to the caller, which then shows the login form.
                DateTime firstLoginTime = ToolUtils.Timestamp2DateTime(long.Parse(localInfo[6]));
                if ((DateTime.Now - firstLoginTime).Days > 30)
                    autoLogin = "false";
            }

            // Auto-login needs both the stored flag (case-insensitive "true") and a WinINet
            // connection. Otherwise the prefilled manual form below is used.
            bool netConnected = CheckNetWork.GetNetConStatus();
            if (autoLogin.ToLower() == "true" && netConnected)
            {
                LoginCheckedInputArgs checkedArgs = new LoginCheckedInputArgs();
                LoginCheckedInfo checkedInfo = new LoginCheckedInfo();
                LoginUser loginUser = new LoginUser();
                string publicKey = string.Empty;
                // The password is RSA-encrypted with a key fetched fresh from the server before
                // the credential check.
                string rasJson = ServerOperation.GetRAS(null);
                string code = ToolUtils.getJson(rasJson, ConstOperation.KeyOfCode);
                if (code.Equals(ServerResultCodes.C0))
                {
                    publicKey = ToolUtils.getJson(rasJson, ConstOperation.KeyOfDatas);
                }
                loginUser.username = loginName;
                loginUser.password = RSAEnDecrypy.Encrypt(password, publicKey);
                loginUser.publicKey = publicKey;
                checkedInfo.environmentType = ConstOperation.EnvironmentType;
                checkedInfo.user = loginUser;
                checkedArgs.data = checkedInfo;
                string checkedJson = ServerOperation.LoginChecked(checkedArgs);
                code = ToolUtils.getJson(checkedJson, ConstOperation.KeyOfCode);

                // && binds tighter than ||, so this reads type "2" OR (code C0 AND data true).
                // With type "2" the credential-check result is ignored.
                if (localInfo[5] == "2" || code.Equals(ServerResultCodes.C0) && Convert.ToBoolean(ToolUtils.getJson(checkedJson, ConstOperation.KeyOfDatas)))
                {
                    Global.getSysVersion();
                    LoginOutputArgs loginout = new LoginOutputArgs();
                    string loginoutjson = "";
                    // Type "2" logs in again with the stored token. Other types fetch a new key
                    // and do a full password login, sending the type along.
                    if (localInfo[5] == "2")
                    {
                        loginoutjson = ServerOperation.GetUserInfoByToken(localInfo[7]);
                        loginout.code = ToolUtils.getJson(loginoutjson, ConstOperation.KeyOfCode);
                    }
                    else
                    {
                        loginoutjson = ServerOperation.GetRAS(null);
                        string loginCode = ToolUtils.getJson(loginoutjson, ConstOperation.KeyOfCode);
                        if (loginCode.Equals(ServerResultCodes.C0))
                        {
                            string loginKey = ToolUtils.getJson(loginoutjson, ConstOperation.KeyOfDatas);
                            LoginInputArgs loginArgs = new LoginInputArgs()
                            {
                                data = new LoginInfo()
                                {
                                    username = loginName,
                                    password = RSAEnDecrypy.Encrypt(password, loginKey),
                                    publicKey = loginKey,
                                    autoLoginType = localInfo[5]
                                }
                            };
                            loginoutjson = ServerOperation.Login(loginArgs);
                            loginCode = ToolUtils.getJson(loginoutjson, ConstOperation.KeyOfCode);
                            loginout.code = loginCode;
                        }
                    }

                    if (loginout.code.Equals(ServerResultCodes.C0))
                    {
                        // On success the full response is deserialized and spread into global
                        // state: server time, addresses, token and user id, all set before the
                        // main form runs.
                        loginout = JsonConvert.DeserializeObject<LoginOutputArgs>(loginoutjson);
                        Global.loginout = loginout;
                        ConstOperation.ServerDateTime = loginout.data.userinfo.loginTime;
                        ToolUtils.TimeAllow(15);
                        SystemConfig.SetAddress(loginoutjson);
                        ConstOperation.ServiceTime = ToolUtils.getJson(loginoutjson, "currenttime");
                        ConstOperation.ParaTokenValue = loginout.data.token;
                        userId = loginout.data.userinfo.crmId;
                        // The first-login timestamp is saved only once. When it is empty, the
                        // server login time becomes the start of the 30-day auto-login window.
                        ToolUtils.saveLoginInfo(loginName, password, isRemember, isUserRemember, autoLogin, userId, ConstOperation.ParaTokenValue, localInfo[5], string.IsNullOrEmpty(localInfo[6]) ? ConstOperation.ServerDateTime : localInfo[6]);
                        EnvironmentLocal.Save(userId);
                        Global.LoginUserId = userId;
                        FrmMain frmMain = FrmMain.GetInstance();
                        frmMain.main_userId = userId;
                        frmMain.loginoutjson = loginoutjson;
                        frmMain.main_loginName = loginName;
                        Application.Run(frmMain);
                    }
                    else
                        Application.Run(new FrmLogin());
                }
                else
                {
                    // When the credential check fails, the login form is shown after updateDomain.
                    FrmLogin frmLogin = new FrmLogin();
                    frmLogin.updateDomain();
                    Application.Run(frmLogin);
                }
            }
            else
            {
                FrmLogin frmLogin = new FrmLogin();
                frmLogin.LoginName = loginName;
                // IsDialog receives the connection state, so the form knows whether the network
                // was available.
                frmLogin.IsDialog = netConnected;
                frmLogin.Password = password;
                frmLogin.IsRemember = bool.Parse(isRemember);
                frmLogin.IsUserRemember = bool.Parse(isUserRemember);
                // bool.Parse accepts only "true" or "false" (any case) and throws otherwise.
                // autoLogin may already have been forced to "false" by the 30-day rule.
                frmLogin.IsAutoLogin = bool.Parse(autoLogin);
                Application.Run(frmLogin);
            }
        }

        /// <summary>
        /// Returns false when no other instance is found or anything throws. Main then falls back
        /// to a window lookup by title.
        /// </summary>
        public static bool HandleRunningInstance(String args)
        {
            try
            {
                Process instance = GetRunningInstance();
                if (instance != null)
                {
                    return HandleRunningInstance(instance, args);
                }
            }
            catch (Exception exp)
            {
                Logger.Default.Error(exp.Message, exp);
            }
            return false;
        }


        /// <summary>
        /// Looks for another process with the same process name. Reading MainModule of an
        /// inaccessible process can throw, which is logged and reported as no instance.
        /// </summary>
        public static Process GetRunningInstance()
        {
            try
            {

                Process currentProcess = Process.GetCurrentProcess();
                String currentFileName = currentProcess.MainModule.FileName;
                Process[] processesByName = Process.GetProcessesByName(currentProcess.ProcessName);
                foreach (Process process in processesByName)
                {
                    if (process.MainModule.FileName == currentFileName)
                    {
                        // A match is any other process running the same exe path.
                        if (process.Id != currentProcess.Id)
                            return process;
                    }
                }
                return null;
            }
            catch (Exception exp)
            {
                Logger.Default.Error(exp.Message, exp);
                return null;
            }

        }
        public static bool HandleRunningInstance(Process instance, String args)
        {

            // The window is asked to show before the handle is checked. A zero handle means the
            // other instance has no main window yet, so false is returned.
            ShowWindowAsync(instance.MainWindowHandle, WS_SHOWNORMAL);


            if (instance.MainWindowHandle == IntPtr.Zero)
            {
                return false;
            }
            // Only protocol arguments are forwarded. Other arguments just bring the existing
            // window to the front.
            if (args.StartsWith(ConstOperation.Protocol))
                SendMessage(instance.MainWindowHandle, args);

            return SetForegroundWindow(instance.MainWindowHandle);
        }

        /// <summary>
        /// Sends the argument string to another window with WM_COPYDATA. The fixed dwData value of
        /// 100 tags the message for the receiver.
        /// </summary>
        static void SendMessage(IntPtr handel, String args)
        {
            // The byte count uses the system default encoding, so "abc" gives 3 bytes and cbData
            // 4, the extra byte covering a terminating null. Multi-byte characters can add more
            // than one byte each.
            byte[] sarr = System.Text.Encoding.Default.GetBytes(args);
            int len = sarr.Length;
            Win32Helper.CopyDataStruct cds;
            cds.dwData = (IntPtr)100;
            cds.lpData = args;
            cds.cbData = len + 1;

            Win32Helper.SendMessage((int)(IntPtr)handel, Win32Helper.WM_COPYDATA, 0, ref cds);
        }
    }
}
