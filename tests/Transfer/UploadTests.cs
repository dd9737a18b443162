using GalviRia;
using GalviRia.Common;
using GalviRia.Extend.ClipboardExt;
using GalviRia.Forms;
using GalviRia.Util;
using Newtonsoft.Json.Linq;
using PririVio.Repository;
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
        private readonly ServerUrls urls;
        private readonly Form[] before = Application.OpenForms.Cast<Form>().ToArray();

        public UploadTests()
        {
            store = Path.Combine(data, "store");
            local = Path.Combine(data, "local");
            scripts = Path.Combine(data, "scripts.log");
            Directory.CreateDirectory(local);
            Environment.SetEnvironmentVariable("PRIRIVIO_OBJECT_STORE", store);
            Environment.SetEnvironmentVariable("CEF_STUB_LOG", scripts);
            server = ServerStandIn.Start(Path.Combine(data, "server"), out url);

            urls = new ServerUrls(url);
            savedLoginIni = File.Exists(loginIni) ? File.ReadAllText(loginIni) : null;
            ToolUtils.saveLoginInfo("tester", "Test@1234", "true", "true", "true", "10001", "", "1", "");
            Global.loginout = null;
            PririVio.Tests.GalviRiaCommon.TransferList.RereadSwitch();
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
            PririVio.Tests.GalviRiaCommon.TransferList.Drop()?.Dispose();
            Transmission().GetType().GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            if (savedLoginIni != null) File.WriteAllText(loginIni, savedLoginIni);
            else File.Delete(loginIni);
            urls.Dispose();
            PririVio.Tests.GalviRiaCommon.TransferList.RereadSwitch();
            Environment.SetEnvironmentVariable("PRIRIVIO_OBJECT_STORE", null);
            Environment.SetEnvironmentVariable("CEF_STUB_LOG", null);
            server.Kill();
            server.WaitForExit();
            Directory.Delete(data, true);
        }

        /// <summary>The user's transfer-engine switch turned on at the server, then read anew</summary>
        private void SwitchOnNewEngine()
        {
            using (var client = new System.Net.WebClient())
            {
                client.UploadString(url + "/_stub/newTransform", "{\"loginName\":\"tester\",\"enable\":true}");
            }
            PririVio.Tests.GalviRiaCommon.TransferList.RereadSwitch();
        }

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

        /// <summary>The page's drop target (DropModel): a place of the org's project 2001 or CRM record 50001</summary>
        private static string Target(string docSource, string parentId, bool stage = true, params string[] filepath) => new JObject
        {
            ["press"] = true,
            ["isCheckedStage"] = stage,
            ["filepath"] = new JArray(filepath),
            ["clientRect"] = new JObject { ["left"] = "200", ["top"] = "200", ["width"] = "600", ["height"] = "400" },
            ["userdata"] = new JObject { ["orgId"] = "1001", ["orgName"] = "测试会计师事务所", ["userId"] = "1", ["projectId"] = "2001" },
            ["uploadData"] = new JObject { ["docsource"] = docSource, ["parentId"] = parentId, ["projId"] = "2001", ["crmId"] = "50001", ["crmType"] = "1", ["isSearchRoot"] = "false" }
        }.ToString();

        /// <summary>The page's upload call for a folder of project 2001 (UploadFrontEndFileArgs)</summary>
        private static string Folder(string parentId) =>
            "{\"parentId\":\"" + parentId + "\",\"projectId\":\"2001\",\"docSource\":\"0\",\"userId\":\"1\",\"token\":\"\",\"userdata\":{\"orgId\":\"1001\",\"projectId\":\"2001\",\"userId\":\"1\"}}";

        /// <summary>The page's paste into a project folder: the files come from the clipboard record</summary>
        private static void Paste(string docSource, string parentId, params string[] files)
        {
            ClipboardRecord.Instance.UpdateRecord(files);
            ChromeMain.Instance.Value.CS_Main_PasteUpload(Target(docSource, parentId));
        }

        /// <summary>A page call as the browser makes it, off the window's thread</summary>
        private static void Page(Action<ChromeMain> call) => System.Threading.Tasks.Task.Run(() => call(ChromeMain.Instance.Value));

        /// <summary>Files dropped on the main window's drop panel</summary>
        private static void Drop(params string[] paths) =>
            typeof(Control).GetMethod("OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(FrmMain.GetInstance().dropPanel,
                new object[] { new DragEventArgs(new DataObject(DataFormats.FileDrop, paths), 0, 300, 300, DragDropEffects.Copy, DragDropEffects.Copy) });

        /// <summary>A path as Windows writes it (the name checks split on '\\'); MONO_IOMAP finds the file</summary>
        private static string WinPath(string path) => path.Replace('/', '\\');

        /// <summary>
        /// Answers the dialogs a job opens as a user would: each step runs on the window's thread,
        /// also inside a dialog's loop, until it reports done
        /// </summary>
        private static void Answer(params Func<bool>[] steps)
        {
            int next = 0;
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                if (next < steps.Length && steps[next]()) next++;
                if (next == steps.Length) timer.Dispose();
            };
            timer.Start();
        }

        /// <summary>A step: the open file dialog gets the text typed as its file name and Open clicked</summary>
        private static Func<bool> Choose(string text) => () =>
        {
            Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm" && f.Visible);
            if (form == null) return false;
            object dialog = form.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
            ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog)).Text = text;
            Button open = (Button)typeof(FileDialog).GetField("openSaveButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
            form.BeginInvoke(new Action(open.PerformClick));
            return true;
        };

        /// <summary>A step on the open file-and-folder picker</summary>
        private static Func<bool> OnPicker(Func<FileAndFolderSelectedMain, bool> act) => () =>
        {
            FileAndFolderSelectedMain picker = Application.OpenForms.OfType<FileAndFolderSelectedMain>().FirstOrDefault(f => f.Visible);
            return picker != null && act(picker);
        };

        private static bool Click(Form form, string text)
        {
            Button button = form.Controls.OfType<Button>().First(b => b.Text == text);
            form.BeginInvoke(new Action(button.PerformClick));
            return true;
        }

        /// <summary>The tip the transfer list's upload tab shows for a file</summary>
        private static string Tip(string fileName)
        {
            var grid = (DataGridView)typeof(FrmNewTransForm).GetField("dgv_upload", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(FrmNewTransForm.GetInstance_Trans());
            return grid.Rows.Cast<DataGridViewRow>().Where(r => (string)r.Cells[2].Value == fileName).Select(r => r.Cells[4].Value as string).FirstOrDefault();
        }

        private static string AlertText() =>
            ((Label)typeof(GalviRia.UC.ExAlert).GetField("lb_msg", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GalviRia.UC.ExAlert.GetInstance())).Text;

        private string[] StoredUploads() => Directory.Exists(Path.Combine(store, "files", "rfs")) ? Directory.GetFiles(Path.Combine(store, "files", "rfs"), "*", SearchOption.AllDirectories) : new string[0];

        [Fact]
        public void OldEngine_PastedFileAndFolderLandInTheProjectFolder()
        {
            string file = Local("报告.txt", "新的报告");
            string folder = Path.GetDirectoryName(Local(Path.Combine("资料", "明细.txt"), "明细内容"));
            Directory.CreateDirectory(Path.Combine(folder, "空的"));

            Run(() => Paste("0", "3001", file, folder), () => Doc("报告.txt", 3001) != null && Dir("资料") != null && Doc("明细.txt", (long)Dir("资料")["id"]) != null
                && LogRows().Contains("报告.txt"));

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
                alert = AlertText();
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
            bool progressShown = false;

            // the page's call; its file dialog answered with the chosen file
            Run(() =>
            {
                FrmMain.GetInstance().FrmProgress.VisibleChanged += (s, e) => progressShown |= FrmMain.GetInstance().FrmProgress.Visible;
                Answer(Choose(WinPath(file)));
                Page(page => page.CS_Main_UploadNewVersionDoc("{\"Token\":\"\",\"userdata\":{\"orgId\":\"1001\",\"projectId\":\"2001\",\"userId\":\"1\"},"
                    + "\"UploadData\":{\"DocId\":4002,\"Id\":\"4002\",\"DocName\":\"银行函证.pdf\",\"DocSource\":0,\"ProjectId\":2001,\"FileType\":\"pdf\"}}"));
            }, () => (int?)Doc("银行函证.pdf", 3002)?["version"] == 2 && progressShown && !FrmMain.GetInstance().FrmProgress.Visible);

            JObject doc = Doc("银行函证.pdf", 3002);
            Assert.Equal(2, (int)doc["version"]);
            Assert.Equal("%PDF-1.4 回函", System.Text.Encoding.UTF8.GetString(Stored(doc)));
            Assert.Equal("10001", (string)doc["versions"][1]["uploader"]);
            Assert.Equal(2, State()["docs"].Count(d => (long?)d["dirId"] == 3002));
            Assert.True(progressShown);
            Assert.False(FrmMain.GetInstance().FrmProgress.Visible);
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
            string stored = StoredUploads().Single();
            Assert.Equal("聊天附件内容", File.ReadAllText(stored));
        }

        [Fact]
        public void OldEngine_UploadDocRefusesAFileLockedByAnotherUserAndSendsTheOther()
        {
            // 明细表.xlsx of folder 3002 is locked by user 20002 in the seed
            string locked = Local("明细表.xlsx", "本地明细");
            string other = Local("新增.txt", "新增内容");

            Run(() =>
            {
                // the folder listing is asked for the last file chosen only: the locked one comes last
                Answer(Choose("\"" + WinPath(other) + "\" \"" + WinPath(locked) + "\""));
                Page(page => page.CS_Main_UploadDoc(Folder("3002")));
            }, () => Doc("新增.txt", 3002) != null && Tip("明细表.xlsx") == "文件已锁定");

            Assert.Equal("新增内容", System.Text.Encoding.UTF8.GetString(Stored(Doc("新增.txt", 3002))));
            Assert.Equal(1, (int)Doc("明细表.xlsx", 3002)["version"]);
            Assert.Single(StoredUploads());
        }

        [Fact]
        public void OldEngine_BatchUploadStartsAtTheLastPathAndItsClashReachesTheNameDialog()
        {
            // 银行函证.pdf is already in folder 3002
            string file = Local("银行函证.pdf", "%PDF 新稿");
            string started = null;
            // the errors the program logs: the name-clash dialog (WPF) fails to load under Mono and is logged
            var errors = new NLog.Targets.MemoryTarget("uploadTests") { Layout = "${message}" };
            NLog.Config.LoggingConfiguration config = NLog.LogManager.Configuration ?? new NLog.Config.LoggingConfiguration();
            config.AddRule(NLog.LogLevel.Error, NLog.LogLevel.Fatal, errors);
            NLog.LogManager.Configuration = config;
            try
            {
                Run(() =>
                {
                    // the path an earlier project upload left
                    new PririVio.Model.DBModels.UploadPathCache { Type = PririVio.Model.Emun.UploadPathType.PROJECT, Path = "\\earlier\\" }.AddPath();
                    Answer(OnPicker(picker =>
                    {
                        started = (string)typeof(FileAndFolderSelectedMain).GetField("initialPath", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(picker);
                        return Click(picker, "添加文件");
                    }), Choose(WinPath(file)), OnPicker(picker => picker.Controls.OfType<ListBox>().Single().Items.Count == 1 && Click(picker, "上传")));
                    Page(page => page.CS_Main_batchUpload(Folder("3002")));
                }, () => Doc("银行函证(1).pdf", 3002) != null);
            }
            finally
            {
                config.RemoveTarget("uploadTests");
                NLog.LogManager.Configuration = config;
            }

            Assert.Equal("\\earlier\\", started);
            // the name check found the clash: the WPF name-clash dialog was called (Mono cannot load it; the upload goes on as with no choice made)
            Assert.Contains(errors.Logs, line => line.Contains("FileCheckedDialog"));
            Assert.Equal("%PDF 新稿", System.Text.Encoding.UTF8.GetString(Stored(Doc("银行函证(1).pdf", 3002))));
            Assert.Equal(WinPath(local) + "\\", new PririVio.Model.DBModels.UploadPathCache { Type = PririVio.Model.Emun.UploadPathType.PROJECT }.SelectTopOnePath());
        }

        [Fact]
        public void OldEngine_FilesDroppedOnACrmRecordLandWithoutTheFolders()
        {
            string file = Local("合同附件.txt", "附件内容");
            string folder = Path.GetDirectoryName(Local(Path.Combine("扫描件", "1.txt"), "扫描"));
            string alert = null;

            Run(() =>
            {
                ChromeMain.Instance.Value.CS_Main_DragEnter(Target("2", "3006"));
                Drop(file, folder);
                alert = AlertText();
            }, () => Doc("合同附件.txt", 3006) != null);

            JObject doc = Doc("合同附件.txt", 3006);
            Assert.Equal("客户文档不支持文件夹上传,只能上传文件", alert);
            Assert.Equal("50001", (string)doc["crmId"]);
            Assert.Equal("附件内容", System.Text.Encoding.UTF8.GetString(Stored(doc)));
            Assert.Null(Dir("扫描件"));
            Assert.Contains("PC.insertUploadedFileCrm", ScriptLog());
        }

        [Fact]
        public void OldEngine_DropOnAPaperFolderAsksForTheStageThenUploadsIntoIt()
        {
            string file = Local("底稿说明.txt", "说明");
            string folder = Path.GetDirectoryName(Local(Path.Combine("函证", "回函.txt"), "回函内容"));
            Directory.CreateDirectory(Path.Combine(folder, "空的"));

            Run(() =>
            {
                ChromeMain.Instance.Value.CS_Main_DragEnter(Target("1", "3005", false));
                Drop(file, folder);
                // the page offers the stages; the chosen one comes back with the paths written with "//"
                Assert.Contains("PC.pcDragStage", ScriptLog());
                ChromeMain.Instance.Value.CS_Main_DragEnterStage(Target("1", "3005", true, file.Replace("/", "//"), folder.Replace("/", "//")));
            }, () => Doc("底稿说明.txt", 3005) != null && Dir("函证") != null && Doc("回函.txt", (long)Dir("函证")["id"]) != null);

            JObject sub = Dir("函证");
            Assert.Equal(3005, (long)sub["parentId"]);
            Assert.Equal("1", (string)sub["source"]);
            Assert.Equal("回函内容", System.Text.Encoding.UTF8.GetString(Stored(Doc("回函.txt", (long)sub["id"]))));
            Assert.Equal((long)sub["id"], (long)Dir("空的")["parentId"]);
        }

        [Fact]
        public void OldEngine_PastedIntoThePersonalDiskAFileTheServerHoldsIsNotSentAgain()
        {
            // the same bytes as the seed's 笔记.txt, already in the store
            string seedKey = "disk/10001/4005/1/笔记.txt";
            string copy = Local("笔记副本.txt", File.ReadAllText(Path.Combine(store, "files", "disk", "10001", "4005", "1", "笔记.txt")));
            string folder = Path.GetDirectoryName(Local(Path.Combine("相册", "说明.txt"), "相册说明"));

            Run(() => Paste("8", "3004", copy, folder), () => Doc("笔记副本.txt", 3004) != null && Dir("相册") != null && Doc("说明.txt", (long)Dir("相册")["id"]) != null);

            Assert.Equal(seedKey, (string)Doc("笔记副本.txt", 3004)["path"]);
            JObject album = Dir("相册");
            Assert.Equal("8", (string)album["source"]);
            Assert.Equal(3004, (long)album["parentId"]);
            Assert.Equal("相册说明", File.ReadAllText(StoredUploads().Single()));
        }

        [Fact]
        public void OldEngine_ChatFileOverTheSizeLimitIsRefusedBeforeItIsRead()
        {
            // over the limit the code sets (100 GB, counted in KB), as a sparse file
            string big = Path.Combine(local, "大文件.bin"), tip = null;
            using (FileStream stream = File.Create(big))
            {
                stream.SetLength(100L * 1024 * 1024 * 1024 + 1024);
            }

            Run(() =>
            {
                Answer(Choose(WinPath(big)));
                Page(page => page.CS_Main_GlobalChatUploadFile("{\"sessionId\":\"s1\"}"));
            }, () => (tip = Tip("大文件.bin")) == "文件过大");

            Assert.Equal("文件过大", tip);
            Assert.Empty(StoredUploads());
        }

        [Fact]
        public void NewEngine_PastedFileGoesThroughTheUploadController()
        {
            string file = Local("新引擎.txt", "新引擎内容");
            SwitchOnNewEngine();

            Run(() => Paste("0", "3001", file), () => Doc("新引擎.txt", 3001) != null);

            Assert.True(ConstOperation.NewTransform);
            Assert.Equal("新引擎内容", System.Text.Encoding.UTF8.GetString(Stored(Doc("新引擎.txt", 3001))));
        }

        [Fact]
        public void NewEngine_FilesChosenForUploadDocGoThroughTheUploadController()
        {
            string first = Local("新引擎甲.txt", "甲内容"), second = Local("新引擎乙.txt", "乙内容");
            SwitchOnNewEngine();
            // the user's File.db outlives a test: count what this one adds
            Func<int> finished = () => TransfeFileDBExtension.GetRepository<PririVio.Model.DBModels.FinishedItem>().Select.ToList()
                .Count(f => f.FileName == "新引擎甲.txt" || f.FileName == "新引擎乙.txt");
            int earlier = 0;

            Run(() =>
            {
                earlier = finished();
                Answer(Choose("\"" + WinPath(first) + "\" \"" + WinPath(second) + "\""));
                Page(page => page.CS_Main_UploadDoc(Folder("3001")));
            }, () => finished() == earlier + 2);

            Assert.Equal("甲内容", System.Text.Encoding.UTF8.GetString(Stored(Doc("新引擎甲.txt", 3001))));
            Assert.Equal("乙内容", System.Text.Encoding.UTF8.GetString(Stored(Doc("新引擎乙.txt", 3001))));
            Assert.Equal(earlier + 2, finished());
        }
    }
}
