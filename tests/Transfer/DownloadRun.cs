using GalviRia;
using GalviRia.Common;
using GalviRia.Forms;
using GalviRia.Module.filetrans.FileDowload;
using GalviRia.Util;
using Newtonsoft.Json.Linq;
using PririVio.Model;
using PririVio.Tests.Programs;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PririVio.Tests.Transfer
{
    using Global = GalviRia.Common.Global;

    /// <summary>
    /// GalviRia started from Program (stored auto-login) against the server stand-in on a free port,
    /// with a temporary object store, download folder, script log and Explorer log; the download
    /// tests and the transfer list tests run their jobs in it.
    /// </summary>
    public abstract class DownloadRun : IDisposable
    {
        protected readonly string data = Path.Combine(Path.GetTempPath(), "downloadTests" + Guid.NewGuid().ToString("N"));
        protected readonly string store, local;
        private readonly string scripts, explorer;
        private Process server;
        private string url;
        private readonly string loginIni = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "config", "login.ini");
        private readonly string savedLoginIni;
        private ServerUrls urls;
        private readonly string savedPath = Environment.GetEnvironmentVariable("PATH");
        private readonly Form[] before = Application.OpenForms.Cast<Form>().ToArray();
        protected static readonly UserDataInfo user = new UserDataInfo { userId = "10001", orgId = "1001", projectId = "2001" };

        protected DownloadRun(bool newTransform = false)
        {
            store = Path.Combine(data, "store");
            local = Path.Combine(data, "local");
            scripts = Path.Combine(data, "scripts.log");
            explorer = Path.Combine(data, "explorer.log");
            Directory.CreateDirectory(local);
            Environment.SetEnvironmentVariable("PRIRIVIO_OBJECT_STORE", store);
            Environment.SetEnvironmentVariable("CEF_STUB_LOG", scripts);
            Environment.SetEnvironmentVariable("EXPLORER_STUB_LOG", explorer);
            // Explorer.exe (the stand-in) lies beside the tests
            Environment.SetEnvironmentVariable("PATH", AppDomain.CurrentDomain.BaseDirectory + Path.PathSeparator + savedPath);
            // the seed as the server copies it, with the user's transfer-engine switch
            Directory.CreateDirectory(Path.Combine(data, "server"));
            JObject state = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PririVioServer.seed.json")));
            state["users"][0]["newTransform"] = newTransform;
            File.WriteAllText(Path.Combine(data, "server", "state.json"), state.ToString());
            StartServer();

            savedLoginIni = File.Exists(loginIni) ? File.ReadAllText(loginIni) : null;
            ToolUtils.saveLoginInfo("tester", "Test@1234", "true", "true", "true", "10001", "", "1", "");
            Application.ThreadException += IgnoreThreadException;
        }

        private void StartServer()
        {
            server = ServerStandIn.Start(Path.Combine(data, "server"), out url);
            urls = new ServerUrls(url);
        }

        public void Dispose()
        {
            Application.ThreadException -= IgnoreThreadException;
            Close();
            if (savedLoginIni != null) File.WriteAllText(loginIni, savedLoginIni);
            else File.Delete(loginIni);
            urls.Dispose();
            PririVio.Tests.GalviRiaCommon.TransferList.RereadSwitch();
            foreach (string name in new[] { "PRIRIVIO_OBJECT_STORE", "CEF_STUB_LOG", "EXPLORER_STUB_LOG" })
            {
                Environment.SetEnvironmentVariable(name, null);
            }
            Environment.SetEnvironmentVariable("PATH", savedPath);
            server.Kill();
            server.WaitForExit();
            Directory.Delete(data, true);
        }

        /// <summary>
        /// Ends a start as the user ends the program: its windows and the transfer list go, the
        /// next start makes its own
        /// </summary>
        protected void Close()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().Except(before).Where(f => f is FrmMain || f is FrmLogin).ToList())
            {
                form.Dispose();
            }
            typeof(FrmMain).GetField("Instance").SetValue(null, new Lazy<FrmMain>(() => (FrmMain)Activator.CreateInstance(typeof(FrmMain), true)));
            typeof(FrmPicturePreview).GetField("Instance").SetValue(null, new Lazy<FrmPicturePreview>(() => (FrmPicturePreview)Activator.CreateInstance(typeof(FrmPicturePreview), true)));
            typeof(FrmMessageCenter).GetField("Instance").SetValue(null, new Lazy<FrmMessageCenter>(() => (FrmMessageCenter)Activator.CreateInstance(typeof(FrmMessageCenter), true)));
            PririVio.Tests.GalviRiaCommon.TransferList.Drop()?.Dispose();
            Global.loginout = null;
        }

        private static void IgnoreThreadException(object sender, ThreadExceptionEventArgs e)
        {
        }

        /// <summary>
        /// Starts the program; once the main window is up, runs the job and keeps the message loop
        /// going until done holds (or a minute passed)
        /// </summary>
        protected void Run(Action job, Func<bool> done)
        {
            Close();
            // the next main window is made here, on the thread of this start: a window belongs to
            // the thread that made it, and work the last start left running would make it on its own
            FrmMain.GetInstance();
            PririVio.Tests.GalviRiaCommon.TransferList.RereadSwitch();
            Exception failure = null;
            EventHandler idle = null;
            idle = (s, e) =>
            {
                Application.Idle -= idle;
                try
                {
                    Assert.IsType<FrmMain>(Application.OpenForms.Cast<Form>().Except(before).Last(f => f.Visible));
                    // the user acts once the window has made its databases (Main_Load's background work)
                    Pump(() => FrmMain.GetInstance().FileExceptionDB != null);
                    job();
                    Pump(done);
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                // the page's browser lives on from start to start (ChromWeb.Instance), as the
                // program's own re-login keeps it: it leaves the main window before the loop's end
                // closes that
                Control page = FrmMain.GetInstance().cw?.Chrome;
                page?.Parent?.Controls.Remove(page);
                Application.ExitThread();
            };
            Application.Idle += idle;
            typeof(FrmMain).Assembly.GetType("GalviRia.Program").GetMethod("initEnterance", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[0]);
            if (failure != null)
            {
                throw failure;
            }
        }

        protected static void Pump(Func<bool> done, int seconds = 60)
        {
            for (DateTime end = DateTime.Now.AddSeconds(seconds); !done() && DateTime.Now < end;)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// What the folder dialog of FrmMain.DownLoadFiles hands on, the folder chosen: the old
        /// engine's transfer list gets the page's files and shows its download tab
        /// </summary>
        protected FrmNewTransForm OldEngineDownload(params DownloadFrontEndFileArgs[] files)
        {
            foreach (DownloadFrontEndFileArgs file in files)
            {
                file.userdata = file.userdata ?? user;
                file.LocalFileFloder = local;
            }
            FrmNewTransForm list = FrmNewTransForm.GetInstance_Trans();
            list.AddFileToDownQueue(files.ToList());
            list.lb_download_Click(null, null);
            list.Show();
            return list;
        }

        protected string Local(string relative) => Path.Combine(local, relative.Replace('/', Path.DirectorySeparatorChar));

        protected byte[] Stored(string key) => File.ReadAllBytes(Path.Combine(store, "files", key.Replace('/', Path.DirectorySeparatorChar)));

        protected bool Same(string relative, string key) => File.Exists(Local(relative)) && Stored(key).SequenceEqual(File.ReadAllBytes(Local(relative)));

        protected string ScriptLog() => Read(scripts);

        protected string ExplorerLog() => Read(explorer);

        /// <summary>The server's state as it saved it last</summary>
        protected JObject State() => JObject.Parse(Read(Path.Combine(data, "server", "state.json")));

        private static string Read(string file)
        {
            if (!File.Exists(file))
            {
                return "";
            }
            using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// The ids of this test's finished downloads of a file in the local log (file_trans_log of
        /// the user's database, beside the running program)
        /// </summary>
        protected string[] Logged(string fileName)
        {
            string file = Path.Combine(Application.StartupPath, ConstOperation.config, "userInfos", "10001", "10001.db");
            using (var db = new PririVio.Dapper.DbBase($"Data Source={file};Initial Catalog=main;Integrated Security=True;Max Pool Size=10"))
            {
                return PririVio.Dapper.SqlMapper.Query<string>(db.DbConnecttion, "select id from file_trans_log where type = 'download' and filename = @fileName and parentpath like @folder",
                    new { fileName, folder = local + "%" }).ToArray();
            }
        }
    }
}
