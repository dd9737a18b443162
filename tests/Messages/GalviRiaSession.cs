using GalviRia;
using GalviRia.Common;
using GalviRia.Common.HotRequestCommon;
using GalviRia.Forms;
using GalviRia.Module.msginfo;
using GalviRia.Util;
using Newtonsoft.Json.Linq;
using PririVio.Tests.Programs;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PririVio.Tests.Messages
{
    using Global = GalviRia.Common.Global;

    /// <summary>
    /// GalviRia started once for the message tests as its users start it: the server stand-in on a
    /// free port, a remembered auto-login, Program.initEnterance on a UI thread of its own whose
    /// message loop runs until Dispose. The page's calls are made from pool threads, as the browser
    /// makes them; what the program runs in a page is read from the browser stand-in's script log.
    /// The page is never told loaded (CS_Main_asyncLoadData) in this process: each main window's
    /// handler of a page load waits for that on a pool thread, then works on its window, which
    /// the tests dispose (the invitation popup, which waits for it too, runs in its own process).
    /// </summary>
    public sealed class GalviRiaSession : IDisposable
    {
        public readonly string Url;
        public readonly string Data = Path.Combine(Path.GetTempPath(), "messagesTests" + Guid.NewGuid().ToString("N"));
        private readonly string log;
        private readonly Process server;
        private readonly Thread ui;
        private readonly string loginIni = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "config", "login.ini");
        private readonly string savedLoginIni;
        private readonly ServerUrls urls;
        private readonly FieldInfo marshalField = typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static);
        private object savedMarshal;

        public GalviRiaSession()
        {
            server = ServerStandIn.Start(Data, out Url);

            urls = new ServerUrls(Url, Url + "/web");
            savedLoginIni = File.Exists(loginIni) ? File.ReadAllText(loginIni) : null;
            ToolUtils.saveLoginInfo("tester", "Test@1234", "true", "true", "true", "10001", "", "1", "");
            log = Path.Combine(Data, "cef.log");
            Environment.SetEnvironmentVariable("CEF_STUB_LOG", log);

            // new windows and browsers for this start (earlier tests may have disposed theirs)
            foreach (Type form in new[] { typeof(FrmMain), typeof(FrmChatMsg), typeof(FrmPicturePreview), typeof(FrmMessageCenter) })
            {
                form.GetField("Instance").SetValue(null, Activator.CreateInstance(typeof(Lazy<>).MakeGenericType(form), Delegate.CreateDelegate(typeof(Func<>).MakeGenericType(form), typeof(GalviRiaSession).GetMethod(nameof(New), BindingFlags.Static | BindingFlags.NonPublic).MakeGenericMethod(form))));
            }
            typeof(ChromWeb).GetField("_lazyInstance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new Lazy<ChromWeb>(() => New<ChromWeb>()));
            PririVio.Tests.GalviRiaCommon.TransferList.Drop();
            Global.loginout = null;
            // what Program.Main does before the entrance: the page addresses of this environment
            HotRequest.RequestHotMessage();
            Application.ThreadException += IgnoreThreadException;

            // (made here first if no window has been made yet, as the other tests' threads make it)
            RuntimeHelpers.RunClassConstructor(typeof(WindowsFormsSynchronizationContext).TypeHandle);
            savedMarshal = marshalField?.GetValue(null);
            ui = new Thread(() =>
            {
                // Mono's WinForms posts every callback meant for a UI thread (BackgroundWorker
                // progress, awaits, Prism's UI-thread events) through one control made on the
                // first UI thread of the process: this session's thread takes it over meanwhile.
                var marshal = new Control();
                marshal.CreateControl();
                marshalField?.SetValue(null, marshal);
                typeof(FrmMain).Assembly.GetType("GalviRia.Program").GetMethod("initEnterance", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            try
            {
                WaitFor(0, "index.html", "PC.CefSharpReady", 60000);
            }
            catch (Exception)
            {
                Dispose();
                throw;
            }
        }

        private static T New<T>() => (T)Activator.CreateInstance(typeof(T), true);

        // Program.Main hands UI-thread exceptions to its logger (the tray's WPF parts fail under Mono).
        private static void IgnoreThreadException(object sender, ThreadExceptionEventArgs e)
        {
        }

        public FrmMain Main => FrmMain.Instance.Value;

        /// <summary>A call of the page, made from a pool thread as the browser makes it.</summary>
        public void Page(Action call) => Page(() => { call(); return 0; });

        public T Page<T>(Func<T> call)
        {
            Task<T> task = Task.Run(call);
            if (!task.Wait(30000))
            {
                throw new TimeoutException("page call did not return");
            }
            return task.Result;
        }

        /// <summary>Runs on the UI thread (window state is read there).</summary>
        public T UI<T>(Func<T> read) => (T)Main.Invoke(read);

        public void UI(Action act) => Main.Invoke(act);

        /// <summary>The number of script log lines so far: later checks look after it.</summary>
        public int Mark() => Lines().Length;

        private string[] Lines()
        {
            if (!File.Exists(log))
            {
                return new string[0];
            }
            using (var reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.UTF8))
            {
                return reader.ReadToEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        /// <summary>The scripts (run or evaluated) in a page whose address holds the given part, after mark.</summary>
        public string[] Scripts(int mark, string page) => Lines().Skip(mark).Select(l => l.Split('\t'))
            .Where(f => f.Length == 3 && (f[0] == "exec" || f[0] == "eval") && f[1].Contains(page)).Select(f => f[2]).ToArray();

        /// <summary>The first script after mark in the page that holds text; waits for it.</summary>
        public string WaitFor(int mark, string page, string text, int timeout = 10000)
        {
            return Until(() => Scripts(mark, page).FirstOrDefault(s => s.Contains(text)), timeout)
                ?? throw new TimeoutException($"no script with {text} in {page}: " + string.Join(" | ", Scripts(mark, page)));
        }

        /// <summary>Waits until read gives a value other than its default.</summary>
        public static T Until<T>(Func<T> read, int timeout = 10000)
        {
            var watch = Stopwatch.StartNew();
            T value;
            while (Equals(value = read(), default(T)) && watch.ElapsedMilliseconds < timeout)
            {
                Thread.Sleep(50);
            }
            return value;
        }

        public static T Get<T>(object target, string member)
        {
            Type type = target.GetType();
            FieldInfo field = type.GetField(member, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return (T)(field != null ? field.GetValue(target) : type.GetProperty(member, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target));
        }

        /// <summary>A click on a window's control, by its handler.</summary>
        public static void Click(object form, string handler) =>
            form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });

        /// <summary>The object a page has registered under the name on its browser (the page's own calls).</summary>
        public static object PageObject(CefSharp.WinForms.ChromiumWebBrowser browser, string name)
        {
            browser.JavascriptObjectRepository.TryGetObject(name, out object target);
            return target;
        }

        /// <summary>A call of a page on one of its objects, from a pool thread.</summary>
        public object Call(object target, string method, params object[] args) =>
            Page(() => target.GetType().GetMethod(method).Invoke(target, args));

        /// <summary>The window open with this title (a dialog a call opened); waits for it.</summary>
        public Form Window(string title, int timeout = 10000) =>
            Until(() => UI(() => Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Text == title && f.Visible)), timeout)
            ?? throw new TimeoutException("no window " + title);

        /// <summary>A file dialog answered as a user would: the name typed in, then Save / Open.</summary>
        public static void Answer(Form dialog, string fileName) => dialog.Invoke(new Action(() =>
        {
            dialog.Controls.OfType<ComboBox>().Last(c => c.GetType() == typeof(ComboBox)).Text = fileName;
            dialog.Controls.OfType<Button>().Single(b => b.Text == "Save" || b.Text == "Open" || b.Text == "OK").PerformClick();
        }));

        /// <summary>Keys pressed together and let go, through the Windows API stand-in (XTEST).</summary>
        public static void Press(params Keys[] keys)
        {
            foreach (Keys key in keys) GalviRia.Extend.HotKey.CombineKey.keybd_event(key, 0, 0, 0);
            foreach (Keys key in Enumerable.Reverse(keys)) GalviRia.Extend.HotKey.CombineKey.keybd_event(key, 0, 2, 0);
        }

        /// <summary>The stand-in's own calls (an invitation made on the web side ...).</summary>
        public JToken Post(string path, JObject body)
        {
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                return JObject.Parse(Encoding.UTF8.GetString(client.UploadData(Url + path, Encoding.UTF8.GetBytes(body.ToString()))))["data"];
            }
        }

        /// <summary>The server stand-in's state as it has saved it.</summary>
        public JObject State()
        {
            using (var reader = new StreamReader(new FileStream(Path.Combine(Data, "state.json"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.UTF8))
            {
                return JObject.Parse(reader.ReadToEnd());
            }
        }

        public void Dispose()
        {
            try
            {
                UI(() =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f is FrmMain || f is FrmChatMsg).ToList())
                    {
                        form.Dispose();
                    }
                    Application.ExitThread();
                });
            }
            catch (Exception)
            {
            }
            ui.Join(10000);
            marshalField?.SetValue(null, savedMarshal);
            Application.ThreadException -= IgnoreThreadException;
            CachMessage.Instance.Init();
            if (savedLoginIni != null) File.WriteAllText(loginIni, savedLoginIni);
            else File.Delete(loginIni);
            urls.Dispose();
            Environment.SetEnvironmentVariable("CEF_STUB_LOG", null);
            server.Kill();
            server.WaitForExit();
            Directory.Delete(Data, true);
        }
    }
}
