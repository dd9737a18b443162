// Stands in for CefSharp.WinForms (ChromiumWebBrowser, CefSettings). There is no page engine:
// the control keeps the objects registered on it by name, writes every script it is asked to
// run to a log, raises the load events as a load would, and can play the page's part by
// calling registered objects from a file of page calls.
//
// Settings (environment variables):
//   CEF_STUB_LOG     the log file (default: cef_stub.log beside the program). One line per entry,
//                    tab-separated: kind, page address, text (line breaks written as \n). Kinds:
//                    load, error, exec (ExecuteJavaScriptAsync), eval (EvaluateScriptAsync),
//                    call / return / fail (replayed page calls), devtools, zoom.
//   CEF_STUB_REPLAY  a file of page calls, a JSON array of
//                    {"browser": "part of the page address", "object": "ChromeMain",
//                     "method": "CS_Main_asyncLoadData", "args": [ ... ]}
//                    ("browser" may be left out). After a page has loaded, each call not yet made
//                    whose object is registered on that browser and whose "browser" is part of
//                    its address is made, in file order, by reflection on the registered object,
//                    the JSON arguments converted to the parameter types; a Task is awaited and
//                    its result logged as the return value. A file named anew (the variable
//                    changed) is read at the next page load.
// A page given as a file path or file: URL that does not exist fails with FileNotFound; any
// other address loads. EvaluateScriptAsync answers a null Result: no script is run.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CefSharp.WinForms
{
    public class CefSettings : CefSettingsBase
    {
    }

    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        private readonly StandInBrowser browser;
        private readonly object loadLock = new object();
        private bool isBrowserInitialized;

        public ChromiumWebBrowser(string address)
        {
            Address = address;
            browser = new StandInBrowser(this);
        }

        public string Address { get; private set; }
        public IKeyboardHandler KeyboardHandler { get; set; }
        public IContextMenuHandler MenuHandler { get; set; }
        public IRequestHandler RequestHandler { get; set; }
        public IDownloadHandler DownloadHandler { get; set; }
        public BrowserSettings BrowserSettings { get; } = new BrowserSettings();
        public JavascriptObjectRepository JavascriptObjectRepository { get; } = new JavascriptObjectRepository();

        public event EventHandler IsBrowserInitializedChanged;
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
        public event EventHandler<LoadErrorEventArgs> LoadError;
        public event EventHandler<AddressChangedEventArgs> AddressChanged;
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        public IBrowser GetBrowser()
        {
            return browser;
        }

        /// <summary>
        /// Before the control has a window the address is kept and loaded when it gets one.
        /// </summary>
        public void Load(string url)
        {
            Address = url;
            if (isBrowserInitialized)
            {
                Task.Run(() => LoadPage(url));
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (!isBrowserInitialized)
            {
                isBrowserInitialized = true;
                Task.Run(() =>
                {
                    Raise(() => IsBrowserInitializedChanged?.Invoke(this, EventArgs.Empty));
                    if (!string.IsNullOrEmpty(Address))
                    {
                        LoadPage(Address);
                    }
                });
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (KeyboardHandler == null)
            {
                return;
            }
            var modifiers = (e.Shift ? CefEventFlags.ShiftDown : 0) | (e.Control ? CefEventFlags.ControlDown : 0) | (e.Alt ? CefEventFlags.AltDown : 0);
            bool isShortcut = false;
            if (!KeyboardHandler.OnPreKeyEvent(this, browser, KeyType.RawKeyDown, (int)e.KeyCode, e.KeyValue, modifiers, false, ref isShortcut))
            {
                KeyboardHandler.OnKeyEvent(this, browser, KeyType.RawKeyDown, (int)e.KeyCode, e.KeyValue, modifiers, false);
            }
        }

        private void LoadPage(string url)
        {
            lock (loadLock)
            {
                Address = url;
                PageLog.Write("load", url, url);
                Raise(() => AddressChanged?.Invoke(this, new AddressChangedEventArgs(url)));
                Raise(() => LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(true)));
                string missing = MissingFile(url);
                if (missing != null)
                {
                    PageLog.Write("error", url, "file not found: " + missing);
                    Raise(() => LoadError?.Invoke(this, new LoadErrorEventArgs(browser, CefErrorCode.FileNotFound)));
                }
                else
                {
                    Raise(() => FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs()));
                }
                Raise(() => LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(false)));
                if (missing == null)
                {
                    PageCalls.Replay(this);
                }
            }
        }

        private void Raise(Action raise)
        {
            try
            {
                raise();
            }
            catch (Exception ex)
            {
                PageLog.Write("fail", Address, "event handler: " + ex);
            }
        }

        /// <summary>
        /// The local file a file path or file: URL names, when it does not exist; else null.
        /// </summary>
        private static string MissingFile(string url)
        {
            string path;
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                path = new Uri(url).LocalPath;
            }
            else if (Path.IsPathRooted(url) || (url.Length > 2 && url[1] == ':'))
            {
                path = url.Split('#', '?')[0];
            }
            else
            {
                return null;
            }
            return File.Exists(path) ? null : path;
        }

        /// <summary>
        /// The browser, its main frame, host and request context in one object.
        /// </summary>
        private class StandInBrowser : IBrowser, IFrame, IBrowserHost, IRequestContext
        {
            private readonly ChromiumWebBrowser owner;
            private readonly Dictionary<string, object> preferences = new Dictionary<string, object>();

            public StandInBrowser(ChromiumWebBrowser owner)
            {
                this.owner = owner;
            }

            public IFrame MainFrame => this;
            public IRequestContext RequestContext => this;

            public IBrowserHost GetHost()
            {
                return this;
            }

            public void Reload()
            {
                owner.Load(owner.Address);
            }

            public void StopLoad()
            {
            }

            public void ShowDevTools()
            {
                PageLog.Write("devtools", owner.Address, "show");
            }

            public void CloseDevTools()
            {
                PageLog.Write("devtools", owner.Address, "close");
            }

            public void SetZoomLevel(double zoomLevel)
            {
                PageLog.Write("zoom", owner.Address, zoomLevel.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            public bool SetPreference(string name, object value, out string error)
            {
                lock (preferences)
                {
                    preferences[name] = value;
                }
                error = null;
                return true;
            }

            public void ExecuteJavaScriptAsync(string code)
            {
                PageLog.Write("exec", owner.Address, code);
            }

            public Task<JavascriptResponse> EvaluateScriptAsync(string script)
            {
                PageLog.Write("eval", owner.Address, script);
                return Task.FromResult(new JavascriptResponse());
            }

            public void LoadUrl(string url)
            {
                owner.Load(url);
            }
        }
    }

    internal static class PageLog
    {
        private static readonly object writeLock = new object();

        public static void Write(string kind, string address, string text)
        {
            string path = Environment.GetEnvironmentVariable("CEF_STUB_LOG");
            if (string.IsNullOrEmpty(path))
            {
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cef_stub.log");
            }
            string line = kind + "\t" + address + "\t" + (text ?? "").Replace("\r", "\\r").Replace("\n", "\\n") + Environment.NewLine;
            lock (writeLock)
            {
                File.AppendAllText(path, line);
            }
        }
    }

    internal static class PageCalls
    {
        private class PageCall
        {
            public string browser;
            public string @object;
            public string method;
            public JArray args;
            public bool made;
        }

        private static List<PageCall> calls;
        private static string callsFile;

        public static void Replay(ChromiumWebBrowser web)
        {
            while (true)
            {
                PageCall call;
                object target = null;
                lock (typeof(PageCalls))
                {
                    string file = Environment.GetEnvironmentVariable("CEF_STUB_REPLAY");
                    if (calls == null || file != callsFile)
                    {
                        callsFile = file;
                        calls = string.IsNullOrEmpty(file) ? new List<PageCall>() : JsonConvert.DeserializeObject<List<PageCall>>(File.ReadAllText(file));
                    }
                    call = calls.FirstOrDefault(c => !c.made
                        && (string.IsNullOrEmpty(c.browser) || (web.Address ?? "").IndexOf(c.browser, StringComparison.OrdinalIgnoreCase) >= 0)
                        && web.JavascriptObjectRepository.TryGetObject(c.@object, out target));
                    if (call == null)
                    {
                        return;
                    }
                    call.made = true;
                }
                Make(web.Address, call, target);
            }
        }

        private static void Make(string address, PageCall call, object target)
        {
            var args = call.args ?? new JArray();
            PageLog.Write("call", address, call.@object + "." + call.method + args.ToString(Formatting.None));
            try
            {
                var method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                    .Where(m => string.Equals(m.Name, call.method, StringComparison.OrdinalIgnoreCase)
                        && m.GetParameters().Length >= args.Count
                        && m.GetParameters().Skip(args.Count).All(p => p.IsOptional))
                    .OrderBy(m => m.Name == call.method ? 0 : 1)
                    .FirstOrDefault();
                if (method == null)
                {
                    throw new MissingMethodException(target.GetType().FullName, call.method);
                }
                var parameters = method.GetParameters();
                var values = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    values[i] = i < args.Count ? Convert(args[i], parameters[i].ParameterType) : parameters[i].DefaultValue;
                }
                object result = method.Invoke(target, values);
                if (result is Task task)
                {
                    task.GetAwaiter().GetResult();
                    result = method.ReturnType.IsGenericType ? method.ReturnType.GetProperty("Result").GetValue(task) : null;
                }
                PageLog.Write("return", address, call.method + " " + JsonConvert.SerializeObject(result));
            }
            catch (Exception ex)
            {
                var inner = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                PageLog.Write("fail", address, call.method + " " + inner);
            }
        }

        private static object Convert(JToken token, Type type)
        {
            if (token.Type == JTokenType.Null)
            {
                return null;
            }
            if (type == typeof(string) && token.Type != JTokenType.String)
            {
                return token.ToString(Formatting.None);
            }
            return token.ToObject(type);
        }
    }
}
