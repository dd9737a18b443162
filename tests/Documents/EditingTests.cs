using GalviRia;
using GalviRia.Common.FileListenerManger;
using GalviRia.ExceptionFileTable;
using GalviRia.Forms;
using GalviRia.Module.filetrans.ActiveUnlock;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Linq;
using Xunit;

namespace PririVio.Tests.Documents
{
    /// <summary>
    /// Opening and editing the server stand-in's documents from the page's calls in GalviRia
    /// started with an auto-login. Mono opens no document through the desktop, so where an editor
    /// would change the local copy the test does.
    /// </summary>
    [Collection("GalviRia statics")]
    public class EditingTests : System.IDisposable
    {
        private readonly ProgramRun run = new ProgramRun();

        public void Dispose()
        {
            run.Dispose();
        }

        /// <summary>
        /// A document of the tree as the page hands it to the open calls
        /// </summary>
        private JObject PageFile(string docId)
        {
            JObject doc = run.Doc(docId);
            string source = (string)doc["source"];
            return new JObject
            {
                ["docId"] = doc["id"], ["id"] = doc["id"], ["docName"] = doc["docName"], ["rfsId"] = doc["rfsId"],
                ["source"] = int.Parse(source), ["docSize"] = doc["docSize"], ["parentId"] = doc["dirId"],
                ["docVersionNumber"] = doc["version"], ["versionNum"] = doc["version"], ["projectId"] = doc["projectId"],
                ["insideFlag"] = 0, ["xbType"] = 0, ["isXBPermissions"] = 0, ["sourceName"] = doc["docName"], ["projectName"] = "2024年报审计",
                ["docType"] = Path.GetExtension((string)doc["docName"]).TrimStart('.'), ["sourceType"] = "projectDoc",
                ["type"] = Path.GetExtension((string)doc["docName"]).TrimStart('.'), ["crmId"] = doc["crmId"], ["crmType"] = "1",
                ["userdata"] = new JObject { ["orgId"] = "1001", ["projectId"] = source == "8" ? "0" : (string)doc["projectId"], ["userId"] = "1", ["orgName"] = "测试会计师事务所" }
            };
        }

        /// <summary>
        /// The edit's local copy once its .rdflag is written (the download done, the editor
        /// started), held as an editor holds it until the edit's listener watches it; then, still
        /// held, whileOpen runs, edit (null: closed unchanged) is written into it and it is closed
        /// </summary>
        private string EditLocalCopy(JObject page, string edit, System.Action whileOpen = null)
        {
            string projectId = (string)page["userdata"]["projectId"];
            string flag = new LocalOnlineEditing().RdflagPath("10001", "1", "1001", projectId, (string)page["docId"]);
            Assert.True(ProgramRun.Until(() => File.Exists(flag)));
            string local = (string)JObject.Parse(File.ReadAllText(flag))["filepath"];
            using (var editor = new FileStream(local, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                Assert.True(ProgramRun.Until(() => FileListenerManger.Instance.Find("1001-" + projectId + "-" + page["id"] + "-" + page["docId"]) != null));
                whileOpen?.Invoke();
                if (edit != null)
                {
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(edit);
                    editor.SetLength(0);
                    editor.Write(bytes, 0, bytes.Length);
                }
            }
            return local;
        }

        [Fact]
        public void Edit_ALockedDocumentLeftUnchangedIsOnlyUnlocked()
        {
            JObject page = PageFile("4001");
            string local = null;
            run.Start(main =>
            {
                ChromeMain.Instance.Value.CS_Main_OpenFile(page.ToString());
                Assert.True(ProgramRun.Until(() => (string)run.Doc("4001")["lockBy"] == "10001"));
                local = EditLocalCopy(page, null);
                Assert.True(ProgramRun.Until(() => (string)run.Doc("4001")["lockBy"] == ""));
            });

            Assert.Equal(2, (int)run.Doc("4001")["version"]);
            Assert.Contains("/doc/project/unlock -> 0", run.ServerLog());
            Assert.False(File.Exists(new LocalOnlineEditing().RdflagPath("10001", "1", "1001", "2001", "4001")));
            Assert.Contains(run.Scripts(), s => s.StartsWith("PC.CsToJS_DownloadShowProgress(") && s.Contains("\"IsCompleted\":true"));
            Assert.Equal("【智慧云编辑】审计报告.docx", Path.GetFileName(local));
        }

        [Fact]
        public void Edit_AFailedUsageReportStillOpensTheDocument()
        {
            JObject page = PageFile("4001");
            run.Start(main =>
            {
                string sysUrl = GalviRia.Common.ConstOperation.SYS_URL;
                // the usage report's address answers with no JSON
                GalviRia.Common.ConstOperation.SYS_URL = run.Url + "/missing";
                try
                {
                    ChromeMain.Instance.Value.CS_Main_OpenFile(page.ToString());
                    EditLocalCopy(page, null);
                }
                finally
                {
                    GalviRia.Common.ConstOperation.SYS_URL = sysUrl;
                }
                Assert.True(ProgramRun.Until(() => (string)run.Doc("4001")["lockBy"] == ""));
            });
        }

        [Fact]
        public void UnLockCheck_ADocumentStillInItsEditorIsWarnedAbout()
        {
            JObject page = PageFile("4001");
            run.Start(main =>
            {
                ChromeMain.Instance.Value.CS_Main_OpenFile(page.ToString());
                EditLocalCopy(page, null, () => ChromeMain.Instance.Value.CS_Main_UnLockCheck(page.ToString()));
                Assert.True(ProgramRun.Until(() => (string)run.Doc("4001")["lockBy"] == ""));
            });

            Assert.Contains(run.Dialogs, d => d.StartsWith("FrmAlert: ") && d.Contains("正在编辑中，请保存并关闭文件！"));
        }

        [Fact]
        public void Edit_AChangedDocumentBecomesANewVersionAndIsUnlocked()
        {
            JObject page = PageFile("4006");
            run.Start(main =>
            {
                ChromeMain.Instance.Value.CS_Main_OpenFile(page.ToString());
                EditLocalCopy(page, "底稿索引：已复核");
                Assert.True(ProgramRun.Until(() => (int)run.Doc("4006")["version"] == 2 && (string)run.Doc("4006")["lockBy"] == ""));
            });

            JObject doc = run.Doc("4006");
            Assert.Equal("底稿索引：已复核".Length * 3, (int)doc["docSize"]);
            Assert.Equal(new[] { "10001", "10001" }, doc["versions"].Select(v => (string)v["uploader"]));
        }

        [Fact]
        public void EditPersonalText_TheTextWindowsSaveBecomesANewVersion()
        {
            JObject page = PageFile("4005");
            page["docSource"] = 8;
            page["filePath"] = "/我的文件/笔记.txt";
            page["hashcode"] = run.Doc("4005")["hash"];
            page["updateTime"] = run.Doc("4005")["updateTime"];
            page["docSuffix"] = "txt";
            run.Start(main =>
            {
                ChromeMain.Instance.Value.CS_Main_OpenFileToPersion(page.ToString());
                FrmTxtModify window = null;
                Assert.True(ProgramRun.Until(() => (window = System.Windows.Forms.Application.OpenForms.OfType<FrmTxtModify>().FirstOrDefault()) != null));
                var text = window.Controls.OfType<System.Windows.Forms.TextBox>().Single();
                Assert.Equal(System.Text.Encoding.UTF8.GetString(Stored("disk/10001/4005/1/笔记.txt")).TrimStart('\uFEFF'), text.Text);
                text.Text = "笔记：第二版";
                window.Controls.OfType<System.Windows.Forms.Button>().Single().PerformClick();
                window.Close();
                Assert.True(ProgramRun.Until(() => (int)run.Doc("4005")["version"] == 2));
            });

            Assert.Equal("笔记：第二版", File.ReadAllText(Path.Combine(run.ProgramFolder, "objectstore", "files", (string)run.Doc("4005")["path"])));
        }

        [Fact]
        public void LostLock_TheEditLandsInTheExceptionTableAndIsBackedUp()
        {
            JObject page = PageFile("4001");
            string backup = Path.Combine(run.Data, "backup");
            Directory.CreateDirectory(backup);
            ActiveUnlockData row = null;
            int counted = -1, countedAfterBackup = -1;
            run.Start(main =>
            {
                // the main window opens its exception table in the background
                Assert.True(ProgramRun.Until(() => main.FileExceptionDB != null && main.LoadFileExpationTable() != null));
                PririVio.Dapper.SqlMapper.Execute(main.FileExceptionDB.DbConnecttion, "delete from FileExceptionMsg");
                ChromeMain.Instance.Value.CS_Main_OpenFile(page.ToString());
                string flag = new LocalOnlineEditing().RdflagPath("10001", "1", "1001", "2001", "4001");
                Assert.True(ProgramRun.Until(() => File.Exists(flag)));
                string local = (string)JObject.Parse(File.ReadAllText(flag))["filepath"];
                using (var editor = new FileStream(local, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    Assert.True(ProgramRun.Until(() => FileListenerManger.Instance.Find("1001-2001-4001-4001") != null));
                    // another client takes the lock while the document is being edited; the page is told and says so
                    run.Post("/_stub/takeLock", new JObject { ["docId"] = "4001", ["crmId"] = "20002" });
                    ChromeMain.Instance.Value.ActiveUnlocking(page.ToString());
                    row = ChromeMain.Instance.Value.CS_Main_LoadFileExpationTable().result.Single();
                    counted = main.FileCountNum();
                }
                main.folder_downfile.SelectedPath = backup;
                ChromeMain.Instance.Value.BackupExpationFile(new JObject { ["id"] = row.id, ["json"] = row.json, ["fileName"] = row.fileName, ["fileVersion"] = row.fileVersion }.ToString());
                countedAfterBackup = main.FileCountNum();
                // the user then takes it off the table
                ChromeMain.Instance.Value.DeleteFileMessage(new JObject { ["data"] = new JArray(row.id) }.ToString());
                Assert.Empty(ChromeMain.Instance.Value.CS_Main_LoadFileExpationTable().result);
            });

            Assert.Equal(new object[] { "审计报告.docx", "测试会计师事务所", "2024年报审计", "2" }, new object[] { row.fileName, row.orgName, row.projectName, row.fileVersion });
            Assert.Equal(1, counted);
            Assert.Equal(Stored("project/2001/4001/2/审计报告.docx"), File.ReadAllBytes(Path.Combine(backup, "审计报告.docx")));
            Assert.Equal(0, countedAfterBackup);
            // the lost edit is neither uploaded nor unlocked: the lock stays the other user's
            Assert.Equal("20002", (string)run.Doc("4001")["lockBy"]);
            Assert.Equal(2, (int)run.Doc("4001")["version"]);
            // the backup and the removal are both logged on the server
            Assert.Equal(2, run.ServerLog().Split('\n').Count(l => l.Contains("/doc/log/recordDocLog -> 0")));
        }

        private byte[] Stored(string key) => File.ReadAllBytes(Path.Combine(run.ProgramFolder, "objectstore", "files", key));

        [Fact]
        public void Edit_ADocumentLockedByAnotherUserGoesToThePreview()
        {
            run.Start(main =>
            {
                ChromeMain.Instance.Value.CS_Main_OpenFile(PageFile("4003").ToString());
                Assert.True(ProgramRun.Until(() => run.Scripts().Any(s => s.StartsWith("PC.cstojs_doLoadOnlineServer("))));
            });

            Assert.Equal(new[] { "FrmLockTip: 提示 此文件已被用户示例管理员锁定,\n可以预览方式打开! 预览 取消" }, run.Dialogs);
            string preview = run.Scripts().Single(s => s.StartsWith("PC.cstojs_doLoadOnlineServer("));
            Assert.Contains(run.Url + "/doc/showFileToWps", preview);
            Assert.DoesNotContain("/doc/project/lock ", run.ServerLog());
        }
    }
}
