using GalviRia;
using GalviRia.Extend;
using GalviRia.Forms;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Linq;
using Xunit;

namespace PririVio.Tests.Documents
{
    using Global = GalviRia.Common.Global;

    /// <summary>
    /// The jobs that end in an outside program or a window of their own: the browser choice, the
    /// XBRL data centre, the document windows. Each from the page's call in GalviRia started with
    /// an auto-login against the server stand-in.
    /// </summary>
    [Collection("GalviRia statics")]
    public class OutsideProgramTests : System.IDisposable
    {
        private readonly ProgramRun run = new ProgramRun();

        public void Dispose()
        {
            run.Dispose();
        }

        [Fact]
        public void BrowserChoice_ThePageIsAskedOnceThenTheChosenBrowserIsKept()
        {
            run.Start(main =>
            {
                ChromeMain.Instance.Value.CS_Main_OpenUrl("http://127.0.0.1/web/a.html");
                Assert.True(ProgramRun.Until(() => run.Scripts().Any(s => s.StartsWith("PC.cstojs_doLoadOnlineServer("))));
                string ask = run.Scripts().Single(s => s.StartsWith("PC.cstojs_doLoadOnlineServer("));
                Assert.Contains("chrome", ask);
                Assert.Contains("a.html", ask);
                Assert.Empty(run.Started("chrome.exe"));

                // the page's answer: the browser the user picked
                ChromeMain.Instance.Value.CS_Main_ReceiveBrowserType("{\"browsers\":\"chrome\",\"url\":\"http://127.0.0.1/web/a.html\"}");
                ChromeMain.Instance.Value.CS_Main_OpenUrl("http://127.0.0.1/web/b.html");
            });

            Assert.Single(run.Scripts(), s => s.StartsWith("PC.cstojs_doLoadOnlineServer("));
            Assert.Equal(new[] { "http://127.0.0.1/web/a.html", "http://127.0.0.1/web/b.html" }, run.Started("chrome.exe", 2).Select(a => a.Single()).OrderBy(u => u));
        }

        [Fact]
        public void OpenXbrl_TheAddinIsUpdatedFromTheServerThenTheDataCentreClientStarts()
        {
            string page = "\"{\\\"orgId\\\":1001,\\\"projectId\\\":2001,\\\"projectName\\\":\\\"2024年报审计\\\",\\\"userId\\\":1}\"";
            run.Start(main => ChromeMain.Instance.Value.CS_Main_OpenXBRL(page));

            // the server's newer add-in (1.0.1 over the installed 1.0.0), unpacked over the old one kept aside
            Assert.True(File.Exists(Path.Combine(run.ProgramFolder, "WordAddin", "RdDmsDataCenterClient.exe")));
            Assert.True(Directory.Exists(Path.Combine(run.ProgramFolder, "WordAddinBack")));
            string[] args = run.Started("RdDmsDataCenterClient.exe", 1).Single();
            Assert.Equal(new[] { "projectId=1001_2001", "projectName=2024年报审计", "userId=1", "userName=测试用户", "projTempType=", "crmId=10001" }, args);
            Assert.Contains("/global/pc/selectXbrlVersion/ -> 0", run.ServerLog());
            Assert.Empty(run.Dialogs);
        }

        [Fact]
        public void OpenXbrl_AFailedPackageDownloadLeavesTheInstalledAddinInPlace()
        {
            string installed = Path.Combine(run.ProgramFolder, "WordAddin", "TorreLorDataCenterClient.exe");
            byte[] before = File.ReadAllBytes(installed);

            // nothing listens there, so the package's download fails
            Assert.False(new PririVio.Common.XbrlInstall().UpgradeLocalXbrlProgram("1.0.1", "http://127.0.0.1:9/xbrl.zip"));

            Assert.Equal(before, File.ReadAllBytes(installed));
        }

        [Fact]
        public void OpenXbrl_WithoutTheAddinTheInstallerIsStartedAndTheDataCentreIsNot()
        {
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(@"Software\Microsoft\Office\Word\Addins\TorreLor.WordAddin");
            string page = "\"{\\\"orgId\\\":1001,\\\"projectId\\\":2001,\\\"projectName\\\":\\\"2024年报审计\\\",\\\"userId\\\":1}\"";
            run.Start(main => ChromeMain.Instance.Value.CS_Main_OpenXBRL(page));

            Assert.Contains(run.Dialogs, d => d.Contains("XB插件"));
            Assert.Empty(run.Started("RdDmsDataCenterClient.exe"));
        }

        [Fact]
        public void XbDocument_InAnOrgWithoutTheXbrlPermissionIsEditedAsAPlainDocument()
        {
            // the page marks an XB document of an org the server grants no XBRL permission
            var page = new JObject
            {
                ["docId"] = 4004, ["id"] = 4004, ["docName"] = "招股说明书.docx", ["rfsId"] = 5005, ["source"] = 0, ["docSize"] = 896, ["parentId"] = 3003,
                ["insideFlag"] = 0, ["xbType"] = 1, ["isXBPermissions"] = 0, ["sourceName"] = "招股说明书.docx", ["projectName"] = "IPO申报",
                ["docType"] = "docx", ["sourceType"] = "projectDoc", ["type"] = "docx",
                ["userdata"] = new JObject { ["orgId"] = "1002", ["projectId"] = "2003", ["userId"] = "1", ["orgName"] = "示例证券" }
            };
            run.Start(main =>
            {
                ChromeMain.Instance.Value.CS_Main_OpenFile(page.ToString());
                string flag = new GalviRia.ExceptionFileTable.LocalOnlineEditing().RdflagPath("10001", "1", "1002", "2003", "4004");
                Assert.True(ProgramRun.Until(() => File.Exists(flag)));
                using (new FileStream((string)JObject.Parse(File.ReadAllText(flag))["filepath"], FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    Assert.True(ProgramRun.Until(() => GalviRia.Common.FileListenerManger.FileListenerManger.Instance.Find("1002-2003-4004-4004") != null));
                }
                Assert.True(ProgramRun.Until(() => (string)run.Doc("4004")["lockBy"] == ""));
            });

            Assert.Empty(run.Started("winword.exe"));
            Assert.Contains("/doc/project/unlock -> 0", run.ServerLog());
        }

        [Fact]
        public void DocumentWindows_OnePerOrgProjectNamedByTheServerAndTheCloseToldToTheMainPage()
        {
            run.Start(main =>
            {
                ChromeMain.Instance.Value.CS_Main_OpenDocument("{\"orgId\":1001,\"projectId\":2001,\"source\":\"0\"}");
                FrmDocument first = DocumentFormManage.Instance().GetWindowByKey("1001", "2001");
                Assert.True(ProgramRun.Until(() => first.Text == "2024年报审计" && Loaded(first)));
                ChromeMain.Instance.Value.CS_Main_OpenDocument("{\"orgId\":1001,\"projectId\":2001,\"source\":\"0\"}");
                Assert.Same(first, DocumentFormManage.Instance().GetWindowByKey("1001", "2001"));
                // another project's window (made as CS_Main_OpenDocument makes it, not shown: a second
                // window shown at once races its page load against its taskbar change)
                FrmDocument second = DocumentFormManage.Instance().OpenWindow("{\"orgId\":1002,\"projectId\":2003,\"source\":\"0\"}");
                Assert.NotSame(first, second);
                var open = ChromeMain.Instance.Value.CS_Main_DocumentWindows().result;
                Assert.Equal(new[] { "1001-2001", "1002-2003" }, open.Select(w => w.orgId + "-" + w.projectId).OrderBy(k => k));

                // the window's own page closes it
                new DocumentInteraction(first).CloseWindow("{\"orgId\":1001,\"projectId\":2001}");
                Assert.False(first.Visible);
                Assert.Equal(new[] { "1002-2003" }, DocumentFormManage.Instance().GetWindowsKeys());
                DocumentFormManage.Instance().CloseAll();
            });

            Assert.Contains(run.Scripts(), s => s.Contains("docFreeCloseHandle") && s.Contains("2001"));
        }

        // the window's page has loaded (its load handler has hidden the loading panel)
        private static bool Loaded(FrmDocument window)
        {
            return !((System.Windows.Forms.Control)typeof(FrmDocument).GetField("panel2", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(window)).Visible
                && (bool)typeof(FrmDocument).GetField("pageLoadEnd", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(window);
        }
    }
}
