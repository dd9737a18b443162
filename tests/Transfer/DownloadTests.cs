using GalviRia;
using GalviRia.Module.filetrans.FileDowload;
using GalviRia.Trasnfer.Other;
using PririVio.Model;
using PririVio.Model.DBModels;
using PririVio.Repository;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using Xunit;

namespace PririVio.Tests.Transfer
{
    /// <summary>
    /// Downloads as the page starts them, on the old engine (the transfer list, COSXML) and, with
    /// the user's switch on, the new one (DownOther, DownloadController, Aliyun.OSS): the stored
    /// bytes land in the chosen folder, the page hears of it, the server logs it.
    /// </summary>
    [Collection("GalviRia statics")]
    public class DownloadTests : DownloadRun
    {
        private static DownloadFrontEndFileArgs Document(int id, string name) =>
            new DownloadFrontEndFileArgs { FileId = id, Id = id, FileName = name, DocType = 0, Source = "0", ProjectId = 2001 };

        private static DownloadFrontEndFileArgs Folder(int id, string name, string source = "0") =>
            new DownloadFrontEndFileArgs { Id = id, FileId = id, FileName = name, DocType = 1, Source = source, ProjectId = 2001 };

        [Fact]
        public void OldEngine_FileLandsWithTheStoredBytes()
        {
            Run(() => OldEngineDownload(Document(4001, "审计报告.docx")), () => Logged("审计报告.docx").Length > 0);

            Assert.True(Same("审计报告.docx", "project/2001/4001/2/审计报告.docx"));
            Assert.Contains("PC.pcFileDownloadStatus", ScriptLog());
            Assert.Contains("\"fileId\":\"4001\"", ScriptLog());
            Assert.Equal(4001, (int)State()["downloadLogs"].Single()["downLogList"][0]["docId"]);
        }

        [Fact]
        public void OldEngine_AFileWithoutExtensionBesideAFolderOfItsNameIsNumbered()
        {
            Directory.CreateDirectory(Local("审计报告"));

            Run(() => OldEngineDownload(Document(4001, "审计报告")), () => Logged("审计报告").Length > 0);

            Assert.True(Same("审计报告(1)", "project/2001/4001/2/审计报告.docx"));
        }

        [Fact]
        public void OldEngine_FolderKeepsItsTreeAndASecondCopyIsNumbered()
        {
            string[] files = { "审计报告.docx", "银行函证.pdf", "明细表.xlsx" };
            Run(() => OldEngineDownload(Folder(3001, "底稿")), () => files.All(name => Logged(name).Length == 1));
            Run(() => OldEngineDownload(Folder(3001, "底稿")), () => files.All(name => Logged(name).Length == 2));

            foreach (string folder in new[] { "底稿", "底稿(1)" })
            {
                Assert.True(Same(folder + "/审计报告.docx", "project/2001/4001/2/审计报告.docx"));
                Assert.True(Same(folder + "/附件/银行函证.pdf", "project/2001/4002/1/银行函证.pdf"));
                Assert.True(Same(folder + "/附件/明细表.xlsx", "project/2001/4003/1/明细表.xlsx"));
            }
            Assert.Equal(2, State()["downloadLogs"].Count(l => (int)l["downLogList"][0]["id"] == 3001));
        }

        [Fact]
        public void OldEngine_AWorkingPaperFolderWithASubfolderComesAgainBesideItsFirstCopy()
        {
            string[] files = { "底稿索引.txt", "对账单.txt" };
            Run(() => OldEngineDownload(Folder(3005, "A 货币资金", "1")), () => files.All(name => Logged(name).Length == 1));
            Run(() => OldEngineDownload(Folder(3005, "A 货币资金", "1")), () => files.All(name => Logged(name).Length == 2));

            // both copies whole (the renamed folders' names come from Windows paths, which Mono's do not show)
            byte[][] copies = Directory.GetFiles(local, "*.txt", SearchOption.AllDirectories).Select(File.ReadAllBytes).ToArray();
            Assert.Equal(2, copies.Count(Stored("paper/2001/4006/1/底稿索引.txt").SequenceEqual));
            Assert.Equal(2, copies.Count(Stored("paper/2001/4009/1/对账单.txt").SequenceEqual));
            Assert.True(Same("A 货币资金/银行存款/对账单.txt", "paper/2001/4009/1/对账单.txt"));
        }

        /// <summary>
        /// A version (CS_Main_ExportHistoricalVersion), a chat file and a personal-disk file each
        /// come by their own address; a name already in the folder gets "(1)"
        /// </summary>
        [Fact]
        public void OldEngine_VersionChatAndDiskFilesComeFromTheirOwnPaths()
        {
            File.WriteAllText(Local("审计报告.docx"), "本地已有");
            var version = Document(4001, "审计报告.docx");
            version.sourceType = "version";
            version.rfsId = "5001";
            var chat = new DownloadFrontEndFileArgs { rfsId = "5009", FileName = "设计图.txt", DocType = 0, seqId = "77", sessionId = "s1" };
            var disk = new DownloadFrontEndFileArgs { FileId = 4005, Id = 4005, rfsId = "5006", FileName = "笔记.txt", DocType = 0, Source = "8" };

            Run(() => OldEngineDownload(version, chat, disk), () => new[] { "设计图.txt", "笔记.txt", "审计报告.docx" }.All(name => Logged(name).Length > 0));

            Assert.True(Same("审计报告(1).docx", "project/2001/4001/1/审计报告.docx"));
            Assert.Equal("本地已有", File.ReadAllText(Local("审计报告.docx")));
            Assert.True(Same("设计图.txt", "chat/s1/4008/设计图.txt"));
            Assert.True(Same("笔记.txt", "disk/10001/4005/1/笔记.txt"));
            Assert.Contains("\"seqId\":\"77\"", ScriptLog());
        }

        /// <summary>
        /// CS_Main_ExportFile's other addresses go through DownloadFileByUrl: here the export of two
        /// documents as one zip, then Explorer selects it
        /// </summary>
        [Fact]
        public void Export_TheZipLandsInTheChosenFolderAndIsSelected()
        {
            string zip = Local("附件导出.zip");
            Run(() => typeof(FrmMain).GetMethod("downloadFileByUrl", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(FrmMain.GetInstance(), new object[]
            {
                GalviRia.Common.ConstOperation.DOC_URL + "/rfs/v300/downloadZip", "{\"data\":{\"docIds\":[4002,4003],\"fileName\":\"附件导出\"}}", local, true, user, "", true
            }), () => ExplorerLog().Length > 0);

            using (ZipArchive archive = ZipFile.OpenRead(zip))
            {
                Assert.Equal(new[] { "明细表.xlsx", "银行函证.pdf" }, archive.Entries.Select(e => e.FullName).OrderBy(n => n));
                Assert.Equal(Stored("project/2001/4003/1/明细表.xlsx").Length, archive.GetEntry("明细表.xlsx").Length);
            }
            Assert.Equal("/e,/select," + zip, ExplorerLog().Trim());
        }
    }

    /// <summary>
    /// The new engine, the user's switch on: what DownLoadFiles hands on after its folder dialog
    /// </summary>
    [Collection("GalviRia statics")]
    public class DownloadNewEngineTests : DownloadRun
    {
        public DownloadNewEngineTests() : base(newTransform: true)
        {
        }

        [Fact]
        public void NewEngine_FolderGoesThroughTheDownloadControllerIntoFinishedItems()
        {
            var folder = new DownloadFrontEndFileArgs { Id = 3001, FileId = 3001, FileName = "底稿", DocType = 1, Source = "0", ProjectId = 2001, userdata = user, LocalFileFloder = local };

            Run(() => DownOther.AddFileToDownQueueAsync(new[] { folder }.ToList()),
                () => TransfeFileDBExtension.GetRepository<FinishedItem>().Select.ToList().Count(f => f.Path.StartsWith(local)) == 3
                    && !TransfeFileDBExtension.GetRepository<DownloadItem>().Select.ToList().Any(d => d.DownloadInfoJson.Contains(local)));

            Assert.True(GalviRia.Common.ConstOperation.NewTransform);
            Assert.True(Same("底稿/审计报告.docx", "project/2001/4001/2/审计报告.docx"));
            Assert.True(Same("底稿/附件/银行函证.pdf", "project/2001/4002/1/银行函证.pdf"));
            Assert.True(Same("底稿/附件/明细表.xlsx", "project/2001/4003/1/明细表.xlsx"));
            Assert.DoesNotContain(TransfeFileDBExtension.GetRepository<DownloadItem>().Select.ToList(), d => d.DownloadInfoJson.Contains(local));
            Assert.Contains("\"fileId\":\"4003\"", ScriptLog());
            Assert.Single(State()["downloadLogs"]);
        }
    }
}
