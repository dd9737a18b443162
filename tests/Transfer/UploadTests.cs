using GalviRia;
using GalviRia.Common;
using GalviRia.Extend.ClipboardExt;
using GalviRia.Forms;
using GalviRia.Util;
using Newtonsoft.Json.Linq;
using PririVio.Tests.Programs;
using System;
using System.Configuration;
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
    /// Uploads as the page starts them, in GalviRia started from Program (auto-login) against the
    /// server stand-in on a free port with a temporary object store: the bytes reach the store and
    /// the server's document tree records them.
    /// </summary>
    [Collection("GalviRia statics")]
    public class UploadTests : IDisposable
    {
        private readonly Process server;
        private readonly string data = Path.Combine(Path.GetTempPath(), "uploadTests" + Guid.NewGuid().ToString("N"));
        private readonly string store, local, scripts;
        private readonly string url;
        private readonly string loginIni = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "config", "login.ini");
        private readonly string savedLoginIni;
        private readonly KeyValueConfigurationCollection settings = ((Configuration)typeof(UserLocalConfigSettings)
            .GetField("configuration", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(UserLocalConfigSettings.Instance)).AppSettings.Settings;
        private readonly string[] urlKeys = { "sys_url", "doc_url", "info_url", "Openplatform" };
        private readonly string[] savedUrls = { ConstOperation.SYS_URL, ConstOperation.DOC_URL, ConstOperation.INFO_URL };
        private readonly string[] savedSettings;
        private readonly Form[] before = Application.OpenForms.Cast<Form>().ToArray();

        public UploadTests()
        {
            store = Path.Combine(data, "store");
            local = Path.Combine(data, "local");
            scripts = Path.Combine(data, "scripts.log");
            Directory.CreateDirectory(local);
            Environment.SetEnvironmentVariable("PRIRIVIO_OBJECT_STORE", store);
            Environment.SetEnvironmentVariable("CEF_STUB_LOG", scripts);
            int port = LocalHttpServer.FreePort();
            url = "http://127.0.0.1:" + port;
            server = Process.Start(new ProcessStartInfo("mono", $"PririVioServer.exe {port} \"{Path.Combine(data, "server")}\"")
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            string line;
            while ((line = server.StandardOutput.ReadLine()) != null && !line.Contains("listening on")) { }
            new Thread(() => server.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();

            savedSettings = urlKeys.Select(key => settings[key].Value).ToArray();
            foreach (string key in urlKeys)
            {
                settings[key].Value = url;
            }
            ConstOperation.SYS_URL = ConstOperation.DOC_URL = ConstOperation.INFO_URL = url;
            savedLoginIni = File.Exists(loginIni) ? File.ReadAllText(loginIni) : null;
            ToolUtils.saveLoginInfo("tester", "Test@1234", "true", "true", "true", "10001", "", "1", "");
            Global.loginout = null;
            RereadSwitch();
            // the page's browser went with an earlier start's main window: this start gets its own
            typeof(ChromWeb).GetField("_lazyInstance", BindingFlags.Static | BindingFlags.NonPublic)
                .SetValue(null, new Lazy<ChromWeb>(() => (ChromWeb)Activator.CreateInstance(typeof(ChromWeb), true)));
            Fresh<FrmMain>();
            Application.ThreadException += IgnoreThreadException;
        }

        public void Dispose()
        {
            Application.ThreadException -= IgnoreThreadException;
            foreach (Form form in Application.OpenForms.Cast<Form>().Except(before).Where(f => f is FrmMain || f is FrmLogin).ToList())
            {
                form.Dispose();
            }
            Fresh<FrmMain>();
            // the main window's helpers of this start go with it: the next start makes its own
            FieldInfo trans = typeof(FrmNewTransForm).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic);
            (trans.GetValue(null) as Form)?.Dispose();
            trans.SetValue(null, null);
            Transmission().GetType().GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            if (savedLoginIni != null) File.WriteAllText(loginIni, savedLoginIni);
            else File.Delete(loginIni);
            for (int i = 0; i < urlKeys.Length; i++)
            {
                settings[urlKeys[i]].Value = savedSettings[i];
            }
            ConstOperation.SYS_URL = savedUrls[0];
            ConstOperation.DOC_URL = savedUrls[1];
            ConstOperation.INFO_URL = savedUrls[2];
            RereadSwitch();
            Environment.SetEnvironmentVariable("PRIRIVIO_OBJECT_STORE", null);
            Environment.SetEnvironmentVariable("CEF_STUB_LOG", null);
            server.Kill();
            server.WaitForExit();
            Directory.Delete(data, true);
        }

        // the transfer-engine switch is read once per process: this run's server is asked anew
        private static void RereadSwitch() =>
            typeof(ConstOperation).Assembly.GetType("GalviRia.Trasnfer.Services.NewTransFormEnableService").TypeInitializer.Invoke(null, null);

        private static object Transmission() =>
            typeof(FrmMain).Assembly.GetType("GalviRia.model.filetrans.TransmissionService").GetMethod("GetInstance").Invoke(null, null);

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

        /// <summary>
        /// Starts the program (stored auto-login); once the main window is up, runs the job and
        /// keeps the message loop going until done holds (or a minute passed)
        /// </summary>
        private void Run(Action job, Func<bool> done)
        {
            Exception failure = null;
            EventHandler idle = null;
            idle = (s, e) =>
            {
                Application.Idle -= idle;
                try
                {
                    Assert.IsType<FrmMain>(Application.OpenForms.Cast<Form>().Except(before).Last(f => f.Visible));
                    job();
                    for (DateTime end = DateTime.Now.AddMinutes(1); !done() && DateTime.Now < end;)
                    {
                        Application.DoEvents();
                        Thread.Sleep(50);
                    }
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                Application.ExitThread();
            };
            Application.Idle += idle;
            typeof(FrmMain).Assembly.GetType("GalviRia.Program").GetMethod("initEnterance", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[0]);
            if (failure != null)
            {
                throw failure;
            }
        }

        /// <summary>The server's state as it saved it last</summary>
        private JObject State()
        {
            using (var reader = new StreamReader(new FileStream(Path.Combine(data, "server", "state.json"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
            {
                return JObject.Parse(reader.ReadToEnd());
            }
        }

        private JObject Doc(string name, long dirId) =>
            State()["docs"].OfType<JObject>().FirstOrDefault(d => (string)d["docName"] == name && d["dirId"]?.Type == JTokenType.Integer && (long)d["dirId"] == dirId);

        private JObject Dir(string name) => State()["dirs"].OfType<JObject>().FirstOrDefault(d => (string)d["dirName"] == name);

        private byte[] Stored(JObject doc) => File.ReadAllBytes(Path.Combine(store, "files", ((string)doc["path"]).Replace('/', Path.DirectorySeparatorChar)));

        private string Local(string relative, string text)
        {
            string path = Path.Combine(local, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        private string ScriptLog() => File.Exists(scripts) ? File.ReadAllText(scripts) : "";

        /// <summary>The page's paste into a project folder: the files come from the clipboard record</summary>
        private static void Paste(string docSource, string parentId, params string[] files)
        {
            ClipboardRecord.Instance.UpdateRecord(files);
            ChromeMain.Instance.Value.CS_Main_PasteUpload(new JObject
            {
                ["press"] = true,
                ["isCheckedStage"] = true,
                ["userdata"] = new JObject { ["orgId"] = "1001", ["orgName"] = "测试会计师事务所", ["userId"] = "1", ["projectId"] = "2001" },
                ["uploadData"] = new JObject { ["docsource"] = docSource, ["parentId"] = parentId, ["projId"] = "2001", ["crmId"] = "50001", ["crmType"] = "1", ["isSearchRoot"] = "false" }
            }.ToString());
        }

        [Fact]
        public void OldEngine_PastedFileAndFolderLandInTheProjectFolder()
        {
            string file = Local("报告.txt", "新的报告");
            string folder = Path.GetDirectoryName(Local(Path.Combine("资料", "明细.txt"), "明细内容"));
            Directory.CreateDirectory(Path.Combine(folder, "空的"));

            Run(() => Paste("0", "3001", file, folder), () => Doc("报告.txt", 3001) != null && Dir("资料") != null && Doc("明细.txt", (long)Dir("资料")["id"]) != null);

            JObject report = Doc("报告.txt", 3001);
            Assert.Equal("新的报告", System.Text.Encoding.UTF8.GetString(Stored(report)));
            Assert.Equal(HashFileUtil.MD5File(file).ToLower(), (string)report["hash"]);
            JObject sub = Dir("资料");
            Assert.Equal(3001, (long)sub["parentId"]);
            Assert.Equal("明细内容", System.Text.Encoding.UTF8.GetString(Stored(Doc("明细.txt", (long)sub["id"]))));
            Assert.Equal((long)sub["id"], (long)Dir("空的")["parentId"]);
            Assert.Contains("PC.insertUploadedFile", ScriptLog());
            Assert.Contains("报告.txt", LogRows());
        }

        /// <summary>The finished transfers of the local log (file_trans_log of the user's database)</summary>
        private static string LogRows()
        {
            string file = Path.Combine(Application.StartupPath, ConstOperation.config, "userInfos", "10001", "10001.db");
            using (var db = new PririVio.Dapper.DbBase($"Data Source={file};Initial Catalog=main;Integrated Security=True;Max Pool Size=10"))
            {
                return string.Join("\n", PririVio.Dapper.SqlMapper.Query<string>(db.DbConnecttion, "select filename from file_trans_log"));
            }
        }

        [Fact]
        public void OldEngine_EmptyHiddenAndTemporaryFilesAreRefused()
        {
            string hidden = Local("._隐藏.txt", "x");
            string temp = Local("~$草稿.docx", "x");
            string visible = Local("可见.txt", "可见内容");
            string alert = null;

            Run(() =>
            {
                Paste("0", "3001");
                Paste("0", "3001", hidden);
                Application.DoEvents();
                alert = ((Label)typeof(GalviRia.UC.ExAlert).GetField("lb_msg", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GalviRia.UC.ExAlert.GetInstance())).Text;
                Paste("0", "3001", temp, visible);
            }, () => Doc("可见.txt", 3001) != null);

            Assert.Equal("隐藏文件（文件夹）不可上传，请修改文件（文件夹）属性为显示后再上传!", alert);
            Assert.NotNull(Doc("可见.txt", 3001));
            Assert.Null(Doc("~$草稿.docx", 3001));
            Assert.Null(Doc("._隐藏.txt", 3001));
            Assert.Equal(2, State()["docs"].Count(d => (long?)d["dirId"] == 3001));
        }

        [Fact]
        public void OldEngine_NewVersionBecomesTheDocumentsNewestVersion()
        {
            string file = Local("函证回函.pdf", "%PDF-1.4 回函");
            object service = Transmission();
            service.GetType().GetField("UploadNewVersionFileArgs").SetValue(service, new GalviRia.Module.filetrans.UploadNewVersionFileArgs
            {
                Token = "",
                userdata = new PririVio.Model.UserDataInfo { orgId = "1001", projectId = "2001", userId = "1" },
                UploadData = new GalviRia.Module.filetrans.UploadNewVersionDatas { DocId = 4002, Id = "4002", DocName = "银行函证.pdf", DocSource = 0, ProjectId = 2001, FileType = "pdf" }
            });

            // below the file dialog: the worker gets the chosen file
            Run(() => System.Threading.Tasks.Task.Run(() => service.GetType().GetMethod("BackGroundWorkerUploadNewVersonFileDoWork")
                .Invoke(service, new object[] { null, new System.ComponentModel.DoWorkEventArgs(file) })),
                () => (int?)Doc("银行函证.pdf", 3002)?["version"] == 2);

            JObject doc = Doc("银行函证.pdf", 3002);
            Assert.Equal(2, (int)doc["version"]);
            Assert.Equal("%PDF-1.4 回函", System.Text.Encoding.UTF8.GetString(Stored(doc)));
            Assert.Equal("10001", (string)doc["versions"][1]["uploader"]);
            Assert.Equal(2, State()["docs"].Count(d => (long?)d["dirId"] == 3002));
        }

        [Fact]
        public void OldEngine_ChatFileReachesTheStoreAndTheLocalLog()
        {
            string file = Local("聊天附件.txt", "聊天附件内容");
            // the local log lies beside the running program and outlives a test: count what this one adds
            Func<int> rows = () => LogRows().Split('\n').Count(r => r == "聊天附件.txt");
            int earlier = 0;

            Run(() =>
            {
                earlier = rows();
                // below the file dialog: the chosen files join the upload queue as chat files
                Transmission().GetType().GetMethod("AddFileToUploadQueue").Invoke(Transmission(), new object[] { "{\"sessionId\":\"s1\"}", new System.Collections.Generic.List<string> { file }, true });
            }, () => rows() > earlier);

            Assert.Equal(earlier + 1, rows());
            string stored = Directory.GetFiles(Path.Combine(store, "files", "rfs"), "*", SearchOption.AllDirectories).Single();
            Assert.Equal("聊天附件内容", File.ReadAllText(stored));
        }

        [Fact]
        public void NewEngine_PastedFileGoesThroughTheUploadController()
        {
            string file = Local("新引擎.txt", "新引擎内容");
            using (var client = new System.Net.WebClient())
            {
                client.UploadString(url + "/_stub/newTransform", "{\"loginName\":\"tester\",\"enable\":true}");
            }
            RereadSwitch();

            Run(() => Paste("0", "3001", file), () => Doc("新引擎.txt", 3001) != null);

            Assert.True(ConstOperation.NewTransform);
            Assert.Equal("新引擎内容", System.Text.Encoding.UTF8.GetString(Stored(Doc("新引擎.txt", 3001))));
        }
    }
}
