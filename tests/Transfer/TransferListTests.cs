using GalviRia;
using GalviRia.Forms;
using GalviRia.Module.filetrans.FileDowload;
using GalviRia.Trasnfer.Controllers;
using PririVio.Model.DBModels;
using PririVio.Model.Emun;
using PririVio.Repository;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PririVio.Tests.Transfer
{
    /// <summary>
    /// The old engine's transfer list (FrmNewTransForm): its history read back after a restart and
    /// opened in Explorer
    /// </summary>
    [Collection("GalviRia statics")]
    public class TransferListTests : DownloadRun
    {
        [Fact]
        public void History_FinishedDownloadIsReadBackAfterARestartAndOpensItsFolder()
        {
            Run(() => OldEngineDownload(new DownloadFrontEndFileArgs { FileId = 4004, Id = 4004, FileName = "招股说明书.docx", DocType = 0, Source = "0", ProjectId = 2003 }),
                () => Logged("招股说明书.docx").Length > 0);

            string id = Logged("招股说明书.docx").Single();
            DataGridViewRow row = null;
            Run(() =>
            {
                // the top bar's button opens the list; the history comes from the local database
                typeof(FrmMain).GetMethod("pb_updown_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(FrmMain.GetInstance(), new object[] { null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
                Pump(() => FrmNewTransForm.hasInstance_Trans());
                var history = (DataGridView)typeof(FrmNewTransForm).GetField("dgv_complete", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(FrmNewTransForm.GetInstance_Trans());
                Pump(() => (row = history.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => (string)((JObject)r.Tag)["id"] == id)) != null);
                // the row's open button: Explorer opens the folder the file was saved in
                Rectangle button = row.Cells[5].ContentBounds;
                typeof(FrmNewTransForm).GetMethod("dgv_complete_CellMouseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(FrmNewTransForm.GetInstance_Trans(),
                    new object[] { history, new DataGridViewCellMouseEventArgs(5, row.Index, button.X + button.Width / 2, button.Y + button.Height / 2, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)) });
            }, () => ExplorerLog().Length > 0);

            Assert.True(Same("招股说明书.docx", "project/2003/4004/1/招股说明书.docx"));
            Assert.Equal("招股说明书.docx", row.Cells[2].Value);
            Assert.Equal("下载完成", row.Cells[4].Value);
            Assert.Equal(local, ExplorerLog().Trim());
        }
    }

    /// <summary>
    /// The new engine's list commands (the WPF list calls them through ICmdExecutor): a paused
    /// download stays in its record, resumed it finishes
    /// </summary>
    [Collection("GalviRia statics")]
    public class TransferListNewEngineTests : DownloadRun
    {
        public TransferListNewEngineTests() : base(newTransform: true)
        {
        }

        [Fact]
        public void PausedDownloadKeepsItsRecordAndResumedFinishes()
        {
            Guid task = Guid.Empty;
            bool pausedWithoutFile = false, recordKept = false;
            Run(() =>
            {
                DownloadController.Instance.BatchAddDownloadTaskAsync(new[]
                {
                    new DownloadFileInfo { FileId = 4004, Id = 4004, FileName = "招股说明书.docx", DocType = 0, Source = "0", ProjectId = 2003, path = "", userdata = user, LocalFileFloder = local }
                }.ToList());
                task = DownloadController.Instance.GetOnTrasnferIds().Last();
                // paused while it connects (before its first byte)
                Pump(() => DownloadController.Instance.FindItem(task).State == TransferState.连接中);
                System.Threading.Thread.Sleep(100);
                DownloadController.Instance.Pause(task);
                Pump(() => false, 3);
                pausedWithoutFile = !File.Exists(Local("招股说明书.docx")) && !DownloadController.Instance.GetOnTrasnferIds().Contains(task);
                recordKept = TransfeFileDBExtension.GetRepository<DownloadItem>().Select.ToList().Any(d => d.TaskId == task);
                DownloadController.Instance.Resume(task);
            }, () => File.Exists(Local("招股说明书.docx")) && TransfeFileDBExtension.GetRepository<FinishedItem>().Select.ToList().Any(f => f.TaskId == task)
                && DownloadController.Instance.FindItem(task) == null);

            Assert.True(pausedWithoutFile);
            Assert.True(recordKept);
            Assert.True(Same("招股说明书.docx", "project/2003/4004/1/招股说明书.docx"));
            Assert.Null(DownloadController.Instance.FindItem(task));
        }

        [Fact]
        public void SavedDownloadsAreReadBackPausedWithTheirPath()
        {
            Guid saved = Guid.NewGuid();
            GalviRia.Trasnfer.Tasks.OssDownloadTask restored = null;
            Run(() =>
            {
                // a record saved without the page's download info (its JSON column empty)
                TransfeFileDBExtension.GetRepository<DownloadItem>().Insert(new DownloadItem { TaskId = saved, LocalPath = Local("询证函.pdf"), TempPath = local, FileName = "询证函.pdf" });
                DownloadController.Instance.LoadLocalTask();
                Pump(() => (restored = DownloadController.Instance.FindItem(saved)) != null);
                // the later tests read every record's JSON
                TransfeFileDBExtension.GetRepository<DownloadItem>().Delete(d => d.TaskId == saved);
            }, () => true);

            Assert.NotNull(restored);
            Assert.Equal(TransferState.Paused, restored.State);
            Assert.Null(restored.OriginalInfo);
            Assert.Equal(Local("询证函.pdf"), restored.Downloadargs.LocalPath);
        }
    }
}
