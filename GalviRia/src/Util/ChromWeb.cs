/*
 * Sets up CefSharp once for the whole process and holds three embedded browsers: a main page, an
 * image preview page and an internal message page. Each browser loads a page whose address comes
 * from the hot-update host, and each exposes its own .NET object to JavaScript under the name
 * "ChromeMain". The lazy singleton's constructor initializes CEF globally before it creates any
 * browser, and it captures the calling thread's synchronization context. For that reason the first
 * access to Instance decides both UIContext and the thread on which CEF was initialized. Load
 * events on the main browser start the main form's background loader, and any load error other
 * than an abort switches to a local error page. DestoryChrome disposes the browsers and shuts CEF
 * down on the main form's thread.
 */
using CefSharp;
using CefSharp.WinForms;
using GalviRia.Common;
using GalviRia.Extend;
using GalviRia.Extend.CEF;
using GalviRia.Extend.ImagePreview;
using GalviRia.Forms;
using GalviRia.Hotupdate;
using GalviRia.Module;
using PririVio.SeqNlog;
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace GalviRia.Util
{
    public class ChromWeb
    {
        private const string domain = "alridor-wisdom";

        public static ChromWeb Instance => _lazyInstance.Value;

        /// <summary>
        /// ExecutionAndPublication lets only one thread run the constructor, so CEFConfig and
        /// Cef.Initialize run at most once. Any other thread that races for Instance blocks and
        /// then gets the same object.
        /// </summary>
        private static readonly Lazy<ChromWeb> _lazyInstance = new Lazy<ChromWeb>(() => new ChromWeb(), LazyThreadSafetyMode.ExecutionAndPublication);
        /// <summary>
        /// String类型
        /// </summary>
        public static string TypeOfString2 = "system.string[]";
        /// <summary>
        /// 布尔类型
        /// </summary>
        public static string TypeOfBoolean = "system.boolean";
        /// <summary>
        /// 布尔类型2
        /// </summary>
        public static string TypeOfBool = "system.bool";
        /// <summary>
        /// 字符串
        /// </summary>
        public static string TypeOfString = "system.string";
        /// <summary>
        /// 回车
        /// </summary>
        public static string enterStr = "@!_!@";
        /// <summary>
        /// 杠
        /// </summary>
        public static string ganStr = "@!_@!";
        /// <summary>
        /// 2个字符串分隔
        /// </summary>
        public static string String2Flag = "@@_!@";
        /// <summary>
        /// The main browser. It is the only one with load, address and initialization handlers, it
        /// is the target of every script built by addCSharpToJsEventHandler, and getWebBrowser
        /// returns it.
        /// </summary>
        public ChromiumWebBrowser Chrome { get; }
        /// <summary>
        /// 图片查看专用浏览器
        /// </summary>
        public ChromiumWebBrowser ImagePrivew { get; }
        /// <summary>
        /// 消息中心关于聊天的专用浏览器
        /// </summary>
        public ChromiumWebBrowser MessageChatBrowser;
        /// <summary>
        /// CEF网页通信
        /// </summary>
        public ChromiumWebBrowser MessageBrowser { get; }

        /// <summary>
        /// UI线程
        /// </summary>
        public SynchronizationContext UIContext { get; private set; }
        /// <summary>
        /// Order matters here because CEFConfig must call Cef.Initialize before any
        /// ChromiumWebBrowser is created. An exception is logged and swallowed at the first failing
        /// step, so the singleton still exists, but every browser not yet assigned stays null.
        /// </summary>
        private ChromWeb()
        {
            try
            {
                // This is null or a non-UI context if Instance is first touched off the UI thread.
                UIContext = SynchronizationContext.Current;
                CEFConfig();
                Chrome = new ChromiumWebBrowser(HotupdateManger.hotHostHtml.IndexHtml)
                {
                    KeyboardHandler = new KeyBoardHander(),
                    MenuHandler = new CustomMenuHandler(),
                    Dock = DockStyle.Fill,
                    RequestHandler = new ExampleRequestHandler()
                };
                // Loading-state changes fire both when loading starts and when it stops. Only the
                // stop is acted on in CfxDocument_Loading.
                Chrome.LoadingStateChanged += CfxDocument_Loading;
                ///绑定事件处理
                Chrome.IsBrowserInitializedChanged += Chrome_IsBrowserInitializedChanged;
                Chrome.LoadError += Chrome_LoadError;
                Chrome.AddressChanged += Chrome_AddressChanged;
                Chrome.FrameLoadEnd += Chrome_FrameLoadEnd;
                Chrome.JavascriptObjectRepository.NameConverter = null;
                // The main page gets the shared ChromeMain.Instance.Value object. The preview and
                // message browsers register different objects under the same name, so "ChromeMain"
                // means a different object in each page.
                Chrome.JavascriptObjectRepository.Register("ChromeMain", ChromeMain.Instance.Value, camelCaseJavascriptNames: true, binding: BindingOptions.DefaultBinder);
                //支持访问文件系统
                Chrome.BrowserSettings.UniversalAccessFromFileUrls = CefState.Enabled;
                // Together with the line above, this lets pages loaded from file URLs reach other
                // file URLs and cross-origin resources.
                Chrome.BrowserSettings.FileAccessFromFileUrls = CefState.Enabled;
                //图片查看专用浏览器 
                ImagePrivew = new ChromiumWebBrowser(HotupdateManger.hotHostHtml.ImChatPhotoPreviewHtml)
                {
                    KeyboardHandler = new KeyBoardHander(),
                    MenuHandler = new CustomMenuHandler(),
                    Dock = DockStyle.Fill,
                    RequestHandler = new ExampleRequestHandler()
                };
                //下载文件
                ImagePrivew.DownloadHandler = new CEFDownLoadFileHandler();

                ImagePrivew.JavascriptObjectRepository.NameConverter = null;
                ImagePrivew.BrowserSettings.JavascriptDomPaste = CefState.Enabled; //支持CTRL+V
                ImagePrivew.BrowserSettings.UniversalAccessFromFileUrls = CefState.Enabled; //支持访问文件系统
                ImagePrivew.BrowserSettings.FileAccessFromFileUrls = CefState.Enabled;
                // The preview page may read and write the clipboard from script and accept Ctrl+V
                // pastes. Its downloads go through CEFDownLoadFileHandler.
                ImagePrivew.BrowserSettings.JavascriptAccessClipboard = CefState.Enabled;
                ImagePrivew.JavascriptObjectRepository.Register("ChromeMain", new ImagePreviewInteraction(), camelCaseJavascriptNames: true, binding: BindingOptions.DefaultBinder);

                //网页通信
                MessageBrowser = new ChromiumWebBrowser(HotupdateManger.hotHostHtml.InternalMsgHtml)
                {
                    KeyboardHandler = new KeyBoardHander(),
                    MenuHandler = new CustomMenuHandler(),
                    Dock = DockStyle.Fill,
                    RequestHandler = new ExampleRequestHandler(),
                };
                //下载文件
                MessageBrowser.DownloadHandler = new CEFDownLoadFileHandler();
                MessageBrowser.JavascriptObjectRepository.NameConverter = null;
                MessageBrowser.BrowserSettings.JavascriptDomPaste = CefState.Enabled; //支持CTRL+V
                MessageBrowser.BrowserSettings.UniversalAccessFromFileUrls = CefState.Enabled; //支持访问文件系统
                MessageBrowser.BrowserSettings.FileAccessFromFileUrls = CefState.Enabled;
                MessageBrowser.BrowserSettings.JavascriptAccessClipboard = CefState.Enabled;
                // The message page uses the same permissive settings as the preview page, with
                // MessageCenterInteraction as its "ChromeMain".
                MessageBrowser.JavascriptObjectRepository.Register("ChromeMain", new MessageCenterInteraction(), camelCaseJavascriptNames: true, binding: BindingOptions.DefaultBinder);
            }
            catch (Exception ex)
            {
                // Only the message text is passed as the log text; the exception object goes along
                // as the second argument.
                Logger.Default.Error(ex.Message, ex);
            }

        }

        /// <summary>
        /// 状态改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Chrome_AddressChanged(object sender, AddressChangedEventArgs e)
        {
            // Earlier addresses are ignored. The first address containing both "index.html" and
            // "chat" (for example ".../index.html#/chat") makes the handler unsubscribe itself, so
            // later navigations do nothing here.
            if (e.Address.Contains("index.html") && e.Address.Contains("chat"))
            {
                Chrome.AddressChanged -= Chrome_AddressChanged;
            }
        }

        /// <summary>
        /// 开始加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void CfxDocument_Loading(object sender, LoadingStateChangedEventArgs e)
        {
            if (!e.IsLoading)
            {
                // RunWorkerAsync throws if the worker is already running. Load completions that
                // arrive while it is busy are therefore dropped, not queued.
                if (!FrmMain.Instance.Value.bw_chrome_load.IsBusy)
                {
                    FrmMain.Instance.Value.bw_chrome_load.RunWorkerAsync();
                }
            }
        }

        private void Chrome_IsBrowserInitializedChanged(object sender, EventArgs e)
        {
            try
            {
                // Request-context preferences have to be set on CEF's UI thread, so the work is
                // queued there. The task is not awaited, so this catch covers only scheduling; an
                // exception inside the delegate does not reach it.
                Cef.UIThreadTaskFactory.StartNew(delegate
                {
                    var rc = Chrome.GetBrowser().GetHost().RequestContext;
                    string strError;
                    // Sets Chromium's plugin content-setting preference to 1. The error text
                    // returned in strError is not inspected.
                    rc.SetPreference("profile.default_content_setting_values.plugins", 1, out strError);


                });
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }


        /// <summary>
        /// 加载错误
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Chrome_LoadError(object sender, LoadErrorEventArgs e)
        {
            // Aborted loads, such as a navigation replaced by another, are left alone. Any other
            // error stops the load and shows HotError.html from the webapp folder under the
            // application base directory. It then calls ShowLoadFlash(false) on the main form.
            if (e.ErrorCode != CefErrorCode.Aborted)
            {
                e.Browser.StopLoad();
                e.Browser.MainFrame.LoadUrl(AppDomain.CurrentDomain.BaseDirectory + "\\webapp\\HotError\\HotError.html");
                FrmMain.Instance.Value.ShowLoadFlash(false);
            }
        }
        private void Chrome_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
        }
        /// <summary>
        /// cef全局配置
        /// </summary>
        private void CEFConfig()
        {
            try
            {
                var settings = new CefSharp.WinForms.CefSettings();
                settings.IgnoreCertificateErrors = false;
                settings.LogSeverity = LogSeverity.Disable;
                // The cache sits in "RD-Cashes" next to the executable, so it persists across
                // runs.
                settings.CachePath = Path.Combine(Application.StartupPath, "RD-Cashes");
                // When the proxy form's switch is on, only the authority (host and port) of
                // Global.proxy's address is passed to Chromium. When the switch is off, Chromium
                // is told not to use a proxy.
                if (FrmProxy.isOpenProxy) settings.CefCommandLineArgs.Add("--proxy-server", Global.proxy.Address.Authority);
                else settings.CefCommandLineArgs.Add("no-proxy-server", "1");
                // Remote debugging is enabled only for a positive integer. For example, "9222"
                // opens that port, while "", "abc" or "0" leave debugging off.
                if (int.TryParse(ConstOperation.RemoteDebuggingPort, out int port) && port > 0)
                {
                    settings.RemoteDebuggingPort = port;
                }
                settings.CefCommandLineArgs.Add("--ignore-urlfetcher-cert-requests", "1");
                settings.CefCommandLineArgs.Add("disable-gpu-driver-bug-workarounds", "1");
                settings.CefCommandLineArgs.Add("disable-gpu-watchdog", "1");

                // CefSharp allows Initialize only once per process, which is why this runs only
                // from the singleton's constructor.
                Cef.Initialize(settings);
                Cef.EnableHighDPISupport();
                CefSharpSettings.ConcurrentTaskExecution = true;
                // DestoryChrome turns this back off before shutdown.
                CefSharpSettings.WcfEnabled = true;
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }

        public ChromiumWebBrowser getWebBrowser()
        {
            return Chrome;
        }

        /// <summary>
        /// 消息通知JS
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        [Obsolete("手动转换json，减少使用")]
        public string parseStr(string text)
        {
            // Escapes text so it can be placed inside a single-quoted JavaScript string literal.
            try
            {
                //说明需要转换文件(处理绝对路径,文件相对路径为换行)
                if (text.IndexOf(":\\") >= 0 || text.IndexOf("file:") >= 0)
                {
                    // Text that looks like a path (contains ":\" or "file:") is passed through
                    // Doc.parsePath first. It is skipped when it contains ":\n" as literal
                    // characters, as in "C:\notes".
                    if (text.IndexOf(":\\n") < 0)
                        text = Doc.parsePath(text);
                }
                // CRLF pairs are removed outright before the other replacements. Only a lone \r or
                // \n survives to be turned into an escape sequence below.
                text = text.Replace("\r\n", "");
                // Backslashes are doubled first so that the escape backslashes added later are not
                // doubled again. For example, it's becomes it\'s, and a lone newline becomes the
                // two characters \n.
                text = text.Replace("\\", "\\\\");
                text = text.Replace("'", "\\'");
                text = text.Replace("\r", "\\r");
                text = text.Replace("\n", "\\n");
                // U+2028 and U+2029 end a line inside older JavaScript string literals, so they
                // are written as escapes.
                text = text.Replace("\u2028", "\\u2028");
                text = text.Replace("\u2029", "\\u2029");
                return text;
            }
            catch (Exception ex)
            {
                // The value returned is whatever text had been rewritten to when the exception
                // happened. A null input throws at the first IndexOf, and null is returned.
                Logger.Default.Error(ex.Message, ex);
                return text;
            }
        }
        /// <summary>
        /// 拼接参数
        /// </summary>
        /// <param name="FunctionName"></param>
        /// <param name="obj"></param>
        [Obsolete("手动拼接json，减少使用")]
        public void addCSharpToJsEventHandler(string FunctionName, params object[] obj)
        {
            // A null or empty function name produces no script at all.
            if (FunctionName == null || FunctionName.Length == 0)
            {
                return;
            }
            // Builds a call in which every argument is quoted as a string. For example, ("show",
            // "x", 5, true) becomes show('x','5','True').
            StringBuilder script = new StringBuilder();
            try
            {
                script.Append(FunctionName);
                script.Append("(");
                if (obj != null && obj.Length > 0)
                {
                    string objstrTemp = "";//接受的实际类型
                    string typeofstr = "";
                    StringBuilder sb1 = new StringBuilder("");
                    foreach (object param in obj)
                    {
                        // The argument type is matched by its lowercased full name against the
                        // static constants. Booleans and numbers fall into the final branch and
                        // use ToString. A null argument throws here, which is caught, and then no
                        // script runs.
                        typeofstr = param.GetType().ToString().ToLower();
                        if (TypeOfString.Equals(typeofstr))
                        {
                            objstrTemp = parseStr(param.ToString());
                        }
                        else if (TypeOfString2.Equals(typeofstr))
                        {
                            // Each array element is escaped and followed by String2Flag. The last
                            // five characters, one flag, are then cut off, so ["a","b"] becomes
                            // 'a@@_!@b'.
                            string[] objT1 = (string[])param;
                            if (objT1 == null)
                            {
                                objstrTemp = "";
                                continue;
                            }
                            for (int k = 0; k < objT1.Length; k++)
                            {
                                sb1.Append(parseStr(objT1[k]));
                                sb1.Append(String2Flag);
                            }
                            objstrTemp = sb1.ToString().Substring(0, sb1.Length - 5); ;
                        }
                        else
                        {
                            objstrTemp = parseStr(param.ToString());
                        }
                        script.Append("'");
                        script.Append(objstrTemp);
                        script.Append("'");
                        script.Append(",");
                    }
                    // Drops the trailing comma after the last argument.
                    script.Length--;
                }
                script.Append(")");
                // The script runs only in the main browser. The returned task is not awaited, so
                // neither its result nor a script error is seen here.
                Task<JavascriptResponse> task = Chrome.EvaluateScriptAsync(script.ToString());
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }
        /// <summary>
        /// 销毁chrom，释放资源
        /// </summary>
        public void DestoryChrome(Action timeOutAction = null, int timeOutMs = 5000)
        {
            // The timeout action runs on the thread pool after timeOutMs whether or not shutdown
            // has finished by then. Nothing cancels it.
            if (timeOutAction != null)
            {
                Task.Run(async () =>
                {
                    await Task.Delay(timeOutMs);
                    timeOutAction?.Invoke();
                });
            }
            // Invoke blocks the caller until disposal and Cef.Shutdown have finished on the main
            // form's thread. CefSharp expects Shutdown on the thread that ran Initialize, which is
            // the thread that first touched Instance.
            FrmMain.Instance.Value.Invoke(new Action(() =>
            {
                try
                {
                    CefSharpSettings.WcfEnabled = false;
                    if (!Chrome.IsDisposed)
                    {
                        Chrome?.Dispose();
                    }
                    if (!ImagePrivew.IsDisposed)
                    {
                        ImagePrivew?.Dispose();
                    }
                    Cef.Shutdown();
                }
                catch (Exception ex)
                {
                    Logger.Default.Error(ex.Message, ex);
                }
            }));
        }

    }
}
