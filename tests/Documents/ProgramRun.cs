using GalviRia;
using GalviRia.Common;
using GalviRia.Forms;
using GalviRia.Util;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using PririVio.Tests.Programs;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace PririVio.Tests.Documents
{
    using Global = GalviRia.Common.Global;

    /// <summary>
    /// GalviRia started from Program.initEnterance with a stored auto-login, against the server
    /// stand-in on a free port, with the outside programs' stand-ins installed (stubs/OutsideProgram:
    /// on PATH and in the registry) and the page log and the stand-ins' log in a folder of its own.
    /// The page's calls are made on the main window's thread once it is up.
    /// </summary>
    public sealed class ProgramRun : IDisposable
    {
        public readonly string Data = Path.Combine(Path.GetTempPath(), "documentsRun" + Guid.NewGuid().ToString("N"));
        public readonly string Url;
        public readonly string ProgramFolder = AppDomain.CurrentDomain.BaseDirectory;
        private readonly Process server;
        private readonly string runnerConfig = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "config");
        private readonly Dictionary<string, string> savedFiles = new Dictionary<string, string>();
        private readonly ServerUrls urls;
        private readonly string savedPath = Environment.GetEnvironmentVariable("PATH");
        private readonly Form[] before = Application.OpenForms.Cast<Form>().ToArray();

        public ProgramRun()
        {
            Directory.CreateDirectory(Data);
            Mono(Path.Combine(ProgramFolder, "OutsideProgram.exe"), $"--install \"{Outside}\" \"{ProgramFolder}\" \"{Data}\"").WaitForExit();
            Environment.SetEnvironmentVariable("PATH", Outside + Path.PathSeparator + savedPath);
            Environment.SetEnvironmentVariable("OUTSIDE_PROGRAM_LOG", Path.Combine(Data, "outside.log"));
            Environment.SetEnvironmentVariable("CEF_STUB_LOG", Path.Combine(Data, "page.log"));

            server = ServerStandIn.Start(Data, out Url);

            urls = new ServerUrls(Url);
            foreach (string file in new[] { "login.ini", "default_browser.ini" })
            {
                string path = Path.Combine(runnerConfig, file);
                savedFiles[path] = File.Exists(path) ? File.ReadAllText(path) : null;
                File.Delete(path);
            }
            Global.loginout = null;
            Global.WakeUpArgs = null;
            Global.WakeUpDownloadFiles = null;
            Fresh<FrmMain>();
            Application.ThreadException += IgnoreThreadException;
            ToolUtils.saveLoginInfo("tester", "Test@1234", "true", "true", "true", "10001", "", "1", "");
            ForgetLocalCopies();
        }

        /// <summary>
        /// The local copies and .rdflag markers earlier edits left (they would be reused)
        /// </summary>
        private static void ForgetLocalCopies()
        {
            Directory.Delete(Global.getBufferPath(ConstOperation.file + "\\" + ConstOperation.content), true);
        }

        public string Outside => Path.Combine(Data, "outside");

        private Process Mono(string exe, string args)
        {
            return Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" {args}")
            {
                WorkingDirectory = ProgramFolder,
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
        }

        /// <summary>
        /// Starts the program; once the main window is up, act runs on its thread (the page's calls),
        /// then the message loop ends. A failure inside act is thrown after the loop.
        /// </summary>
        public void Start(Action<FrmMain> act)
        {
            var answering = new System.Windows.Forms.Timer { Interval = 100 };
            answering.Tick += Answer;
            answering.Start();
            Exception failure = null;
            EventHandler idle = null;
            idle = (s, e) =>
            {
                Application.Idle -= idle;
                try
                {
                    act(Assert(Application.OpenForms.Cast<Form>().Except(before).OfType<FrmMain>().Last(f => f.Visible)));
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                Application.ExitThread();
            };
            Application.Idle += idle;
            try
            {
                typeof(FrmMain).Assembly.GetType("GalviRia.Program").GetMethod("initEnterance", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[0]);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
            answering.Dispose();
            if (failure != null)
            {
                throw failure;
            }
        }

        /// <summary>
        /// The dialogs the program showed (kind: text), each answered with its OK button
        /// </summary>
        public readonly List<string> Dialogs = new List<string>();

        private void Answer(object sender, EventArgs e)
        {
            foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && f.DialogResult == DialogResult.None).ToList())
            {
                string text = dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(dialog) as string
                    ?? string.Join(" ", Texts(dialog).Where(t => t.Length > 0));
                Dialogs.Add(dialog.GetType().Name + ": " + text);
                dialog.DialogResult = DialogResult.OK;
            }
        }

        private static IEnumerable<string> Texts(Control control)
        {
            return new[] { control.Text }.Concat(control.Controls.Cast<Control>().SelectMany(Texts));
        }

        private static FrmMain Assert(FrmMain main)
        {
            Xunit.Assert.NotNull(Global.loginout);
            return main;
        }

        /// <summary>
        /// Lets the program work (its messages handled) until done is true; false after the time
        /// </summary>
        public static bool Until(Func<bool> done, int seconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return true;
        }

        /// <summary>
        /// The starts of an outside program's stand-in: each one's arguments
        /// </summary>
        public List<string[]> Started(string program)
        {
            return Lines("outside.log").Select(JObject.Parse).Where(j => (string)j["program"] == program)
                .Select(j => j["args"].Select(a => a.ToString()).ToArray()).ToList();
        }

        /// <summary>
        /// The starts of an outside program once there are count of them (a start is logged by the
        /// started program itself)
        /// </summary>
        public List<string[]> Started(string program, int count)
        {
            Until(() => Started(program).Count >= count, 20);
            return Started(program);
        }

        /// <summary>
        /// The scripts the program ran in its pages
        /// </summary>
        public List<string> Scripts()
        {
            return Lines("page.log").Where(l => l.StartsWith("exec\t") || l.StartsWith("eval\t")).Select(l => l.Split('\t')[2]).ToList();
        }

        public string ServerLog() => string.Join("\n", Lines("server.log"));

        /// <summary>
        /// A document as the server stand-in keeps it now
        /// </summary>
        public JObject Doc(string id)
        {
            using (var reader = new StreamReader(new FileStream(Path.Combine(Data, "state.json"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
            {
                return (JObject)JObject.Parse(reader.ReadToEnd())["docs"].First(d => (string)d["id"] == id);
            }
        }

        /// <summary>
        /// A call to the server stand-in as another client makes it
        /// </summary>
        public JObject Post(string path, JObject body, string token = null)
        {
            using (var client = new System.Net.WebClient())
            {
                client.Headers[System.Net.HttpRequestHeader.ContentType] = "application/json";
                if (token != null)
                {
                    client.Headers["token"] = token;
                }
                return JObject.Parse(Encoding.UTF8.GetString(client.UploadData(Url + path, Encoding.UTF8.GetBytes(body.ToString()))));
            }
        }

        private List<string> Lines(string file)
        {
            string path = Path.Combine(Data, file);
            if (!File.Exists(path))
            {
                return new List<string>();
            }
            using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return reader.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')).ToList();
            }
        }

        private static void IgnoreThreadException(object sender, ThreadExceptionEventArgs e)
        {
        }

        private static void Fresh<T>() where T : Form
        {
            typeof(T).GetField("Instance").SetValue(null, new Lazy<T>(() => (T)Activator.CreateInstance(typeof(T), true)));
            if (typeof(T) == typeof(FrmMain))
            {
                Fresh<FrmPicturePreview>();
                Fresh<FrmMessageCenter>();
            }
        }

        public void Dispose()
        {
            Application.ThreadException -= IgnoreThreadException;
            foreach (Form form in Application.OpenForms.Cast<Form>().Except(before).ToList())
            {
                form.Dispose();
            }
            Fresh<FrmMain>();
            foreach (var saved in savedFiles)
            {
                if (saved.Value != null) File.WriteAllText(saved.Key, saved.Value);
                else File.Delete(saved.Key);
            }
            urls.Dispose();
            Environment.SetEnvironmentVariable("PATH", savedPath);
            Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\chrome.exe", false);
            Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\Winword.exe", false);
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Microsoft\Office\Word\Addins\TorreLor.WordAddin", false);
            foreach (string folder in new[] { "WordAddin", "WordAddinBack" })
            {
                if (Directory.Exists(Path.Combine(ProgramFolder, folder))) Directory.Delete(Path.Combine(ProgramFolder, folder), true);
            }
            File.Delete(Path.Combine(ProgramFolder, "xbrl.zip"));
            ForgetLocalCopies();
            server.Kill();
            server.WaitForExit();
            Directory.Delete(Data, true);
        }
    }
}
