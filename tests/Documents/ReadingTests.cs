using GalviRia;
using GalviRia.Common;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Linq;
using Xunit;

namespace PririVio.Tests.Documents
{
    using Global = GalviRia.Common.Global;

    /// <summary>
    /// Reading the server stand-in's documents without editing them: read-only copies, two
    /// versions compared, previews in the outside browser; from the page's calls in GalviRia started
    /// with an auto-login.
    /// </summary>
    [Collection("GalviRia statics")]
    public class ReadingTests : System.IDisposable
    {
        private readonly ProgramRun run = new ProgramRun();
        private static readonly JObject User = new JObject { ["orgId"] = "1001", ["projectId"] = "2001", ["userId"] = "1", ["orgName"] = "测试会计师事务所" };

        public void Dispose()
        {
            foreach (string folder in new[] { ConstOperation.file + "\\" + ConstOperation.version, ConstOperation.version })
            {
                Directory.Delete(Global.getBufferPath(folder), true);
            }
            run.Dispose();
        }

        private byte[] Stored(string key) => File.ReadAllBytes(Path.Combine(run.ProgramFolder, "objectstore", "files", key));

        private static string ReadOnlyCopy(string folder, string name)
        {
            return Path.Combine(Global.getBufferPath(ConstOperation.file + "\\" + ConstOperation.version), folder, "【智慧云编辑】" + name);
        }

        [Fact]
        public void ReadOnlyCopies_AreReadOnlyAndNamedByTheirVersion()
        {
            var file = new JObject { ["docId"] = 4001, ["id"] = 4001, ["docName"] = "审计报告.docx", ["rfsId"] = 5002, ["source"] = 0, ["docSize"] = 900, ["parentId"] = 3001, ["docVersionNumber"] = 2, ["projectId"] = "2001", ["isReadOnly"] = true, ["userdata"] = User };
            var old = (JObject)file.DeepClone();
            old["rfsId"] = 5001;
            old["docVersionNumber"] = 1;
            var disk = new JObject { ["docId"] = 4005, ["id"] = 4005, ["docName"] = "笔记.txt", ["rfsId"] = 5006, ["source"] = 8, ["docSize"] = 13, ["parentId"] = 3004, ["versionNum"] = 1, ["isReadOnly"] = true, ["userdata"] = new JObject { ["orgId"] = "1001", ["projectId"] = "0", ["userId"] = "1" } };
            string[] copies =
            {
                ReadOnlyCopy("10001-1-1001-2001-4001", "审计报告_v2.docx"),
                ReadOnlyCopy("10001-1-1001-2001-4001", "审计报告_v1.docx"),
                ReadOnlyCopy("10001-1-1001-0-4005", "笔记_v1.txt")
            };
            run.Start(main =>
            {
                ChromeMain.Instance.Value.CS_Main_OpenFileReadOnly(file.ToString());
                ChromeMain.Instance.Value.CS_Main_OpenFileReadOnlyHistoricalVersion(old.ToString());
                ChromeMain.Instance.Value.CS_Main_OpenFileToPersionReadOnly(disk.ToString());
                Assert.True(ProgramRun.Until(() => copies.All(c => File.Exists(c) && new FileInfo(c).IsReadOnly)));
            });

            Assert.Equal(Stored("project/2001/4001/2/审计报告.docx"), File.ReadAllBytes(copies[0]));
            Assert.Equal(Stored("project/2001/4001/1/审计报告.docx"), File.ReadAllBytes(copies[1]));
            Assert.Equal(Stored("disk/10001/4005/1/笔记.txt"), File.ReadAllBytes(copies[2]));
        }

        [Fact]
        public void ReadOnlyCopies_OfANameWithoutExtensionAreNamedByTheirVersionToo()
        {
            var file = new JObject { ["docId"] = 4001, ["id"] = 4001, ["docName"] = "审计报告", ["rfsId"] = 5002, ["source"] = 0, ["docSize"] = 900, ["parentId"] = 3001, ["docVersionNumber"] = 2, ["projectId"] = "2001", ["isReadOnly"] = true, ["userdata"] = User };
            var disk = new JObject { ["docId"] = 4005, ["id"] = 4005, ["docName"] = "笔记", ["rfsId"] = 5006, ["source"] = 8, ["docSize"] = 13, ["parentId"] = 3004, ["versionNum"] = 1, ["isReadOnly"] = true, ["userdata"] = new JObject { ["orgId"] = "1001", ["projectId"] = "0", ["userId"] = "1" } };
            string[] copies = { ReadOnlyCopy("10001-1-1001-2001-4001", "审计报告_v2"), ReadOnlyCopy("10001-1-1001-0-4005", "笔记_v1") };
            run.Start(main =>
            {
                ChromeMain.Instance.Value.CS_Main_OpenFileReadOnly(file.ToString());
                ChromeMain.Instance.Value.CS_Main_OpenFileToPersionReadOnly(disk.ToString());
                Assert.True(ProgramRun.Until(() => copies.All(c => File.Exists(c) && new FileInfo(c).IsReadOnly)));
            });

            Assert.Equal(Stored("project/2001/4001/2/审计报告.docx"), File.ReadAllBytes(copies[0]));
            Assert.Equal(Stored("disk/10001/4005/1/笔记.txt"), File.ReadAllBytes(copies[1]));
        }

        [Fact]
        public void CompareVersions_BothAreDownloadedAndTheCompareScriptRunsOnThem()
        {
            var first = new JObject { ["id"] = 1, ["projId"] = "2001", ["docId"] = 4001, ["docSize"] = 900, ["docVersionNumber"] = 2, ["docRfs"] = "5002", ["docName"] = "审计报告.docx" };
            var last = (JObject)first.DeepClone();
            last["docVersionNumber"] = 1;
            last["docRfs"] = "5001";
            run.Start(main =>
            {
                ChromeMain.Instance.Value.CS_Main_DoVersion(new JObject { ["fileFirst"] = first, ["fileLast"] = last, ["userdata"] = User }.ToString());
                Assert.True(ProgramRun.Until(() => run.Started("wscript").Count == 1));
            });

            // the older version first, whatever order the page gives
            string[] args = run.Started("wscript").Single();
            Assert.Equal(Path.Combine(Global.getPath("Tools\\JS"), "diff-doc.js").Replace('\\', '/'), args[0].Replace('\\', '/'));
            Assert.EndsWith("审计报告.docx_v1.docx", args[1]);
            Assert.EndsWith("审计报告.docx_v2.docx", args[2]);
            Assert.Equal(Stored("project/2001/4001/1/审计报告.docx"), File.ReadAllBytes(args[1]));
            Assert.True(new FileInfo(args[2]).IsReadOnly);
        }

        [Fact]
        public void Previews_OpenInTheBrowserTheUserChose()
        {
            File.WriteAllText(Global.getPath("config\\default_browser.ini"), "{\"Type\":\"chrome\"}");
            run.Start(main =>
            {
                ChromeMain.Instance.Value.CS_Main_ShowFileToWPS("{\"id\":\"4001\",\"docType\":\"docx\",\"docId\":\"4001\",\"rfsId\":\"5002\",\"sourceType\":\"projectDoc\",\"orgId\":\"1001\",\"projectId\":\"2001\"}");
                ChromeMain.Instance.Value.CS_Main_GlobalChatFilePreview("{\"id\":\"4008\",\"docType\":\"txt\",\"rfsId\":\"5009\"}");
                ChromeMain.Instance.Value.OnlineEditing("/web/online.html?doc=4001");
            });

            var urls = run.Started("chrome.exe", 3).Select(a => a.Single()).ToList();
            // the two previews' addresses carry their own encrypted parameters
            Assert.Equal(2, urls.Where(u => u.StartsWith(run.Url + "/doc/showFileToWps") && u.Length > (run.Url + "/doc/showFileToWps").Length).Distinct().Count());
            Assert.Contains(run.Url + "/web/online.html?doc=4001", urls);
        }
    }
}
