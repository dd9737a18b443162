using GalviRia;
using GalviRia.Common;
using GalviRia.Module.filetrans.FileDowload;
using GalviRia.Trasnfer.Other;
using Newtonsoft.Json.Linq;
using PririVio.Model.DBModels;
using PririVio.Repository;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PririVio.Tests.Transfer
{
    /// <summary>
    /// The downloads of a project's tasks (CS_Main_TaskDownFile), of an exam's records (the exam
    /// export of CS_Main_ExportFile) and of a folder handed in for approval, on the old engine
    /// </summary>
    [Collection("GalviRia statics")]
    public class TaskExamTests : DownloadRun
    {
        [Fact]
        public void TaskDownload_TheTaskDocumentsAndTheirListLandInTheChosenFolder()
        {
            Run(() =>
            {
                ChooseLocal();
                ChromeMain.Instance.Value.CS_Main_TaskDownFile("{\"projectId\":2001,\"userId\":10001,\"type\":1}");
            }, () => Logged("银行函证.pdf").Length > 0 && Logged("明细表.xlsx").Length > 0);

            Assert.True(Same("2024年报审计任务/函证程序/银行函证.pdf", "project/2001/4002/1/银行函证.pdf"));
            Assert.True(Same("2024年报审计任务/函证程序/明细表.xlsx", "project/2001/4003/1/明细表.xlsx"));
            string sheet = SheetText(Local("2024年报审计任务/任务清单.xlsx"));
            Assert.Contains("函证程序", sheet);
            Assert.Contains("银行函证.pdf", sheet);
            Assert.Contains("\"fileId\":\"4002\"", ScriptLog());
        }

        [Fact]
        public void ExamExport_TheRecordsLandAsASheetNamedAfterTheExam()
        {
            string file = Local("2024年度审计知识考试.xlsx");
            Run(() =>
            {
                ChooseLocal();
                ChromeMain.Instance.Value.CS_Main_ExportFile(new JObject
                {
                    ["url"] = ConstOperation.DOC_URL + "/exam/export/exportExamRecord?examId=8001", ["obj"] = "", ["fileName"] = ""
                }.ToString());
            }, () => File.Exists(file));

            string sheet = SheetText(file);
            Assert.Contains("<t>测试用户</t>", sheet);
            Assert.Contains("<t>92</t>", sheet);
            Assert.Contains("<t>示例管理员</t>", sheet);
        }

        /// <summary>
        /// A folder of an approval comes by its own listing (queryFileOrDirPath) and keeps its tree
        /// </summary>
        [Fact]
        public void ApprovalDownload_TheFolderLandsWithItsTree()
        {
            var folder = new DownloadFrontEndFileArgs { Id = 3001, FileId = 3001, FileName = "底稿", DocType = 1, Source = "0", ProjectId = 2001, ApprovalId = "9001" };
            string[] files = { "审计报告.docx", "银行函证.pdf", "明细表.xlsx" };

            Run(() => OldEngineDownload(folder), () => files.All(name => Logged(name).Length > 0));

            Assert.True(Same("底稿/审计报告.docx", "project/2001/4001/2/审计报告.docx"));
            Assert.True(Same("底稿/附件/银行函证.pdf", "project/2001/4002/1/银行函证.pdf"));
            Assert.True(Same("底稿/附件/明细表.xlsx", "project/2001/4003/1/明细表.xlsx"));
            Assert.Contains("\"fileId\":\"4001\"", ScriptLog());
        }

        /// <summary>The folder dialog, once it shows, is answered with OK on the test's folder</summary>
        private void ChooseLocal()
        {
            FrmMain.GetInstance().folder_downfile.SelectedPath = local;
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible);
                if (dialog != null)
                {
                    timer.Dispose();
                    dialog.DialogResult = DialogResult.OK;
                }
            };
            timer.Start();
        }

        private static string SheetText(string file)
        {
            using (ZipArchive archive = ZipFile.OpenRead(file))
            using (var reader = new StreamReader(archive.GetEntry("xl/worksheets/sheet1.xml").Open()))
            {
                return reader.ReadToEnd();
            }
        }
    }

    /// <summary>
    /// The new engine, the user's switch on: DownOther takes the approval's listing without its
    /// folders, the download controller keeps the tree from the documents' paths
    /// </summary>
    [Collection("GalviRia statics")]
    public class TaskExamNewEngineTests : DownloadRun
    {
        public TaskExamNewEngineTests() : base(newTransform: true)
        {
        }

        [Fact]
        public void ApprovalDownload_TheFolderLandsThroughTheDownloadController()
        {
            var folder = new DownloadFrontEndFileArgs { Id = 3001, FileId = 3001, FileName = "底稿", DocType = 1, Source = "0", ProjectId = 2001, ApprovalId = "9001", userdata = user, LocalFileFloder = local };

            Run(() => DownOther.AddFileToDownQueueAsync(new[] { folder }.ToList()),
                () => TransfeFileDBExtension.GetRepository<FinishedItem>().Select.ToList().Count(f => f.Path.StartsWith(local)) == 3);

            Assert.True(Same("底稿/审计报告.docx", "project/2001/4001/2/审计报告.docx"));
            Assert.True(Same("底稿/附件/明细表.xlsx", "project/2001/4003/1/明细表.xlsx"));
            Assert.Contains("\"fileId\":\"4003\"", ScriptLog());
        }
    }
}
