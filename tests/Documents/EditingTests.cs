using GalviRia;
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
            JObject doc = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(run.Data, "state.json")))["docs"].First(d => (string)d["id"] == docId);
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
