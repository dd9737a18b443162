/*
 * Drives the download side of the transfer list as one shared controller. It turns file
 * descriptions into OssDownloadTask objects, stores them as DownloadItem rows, announces them
 * through AddDownloadItemEvent and hands them to the base class's wait or freeze queues. Stored
 * rows are reloaded through AutoMapper in one of three ways: all at once, one 500-row page at a
 * time, or from an offset onward. Each reload is ordered by progress before it is queued and
 * published. Cancelling publishes an event, removes the stored row and then cancels in the base
 * class, while Location asks the page in the owning window to jump to a task's file.
 */
using Newtonsoft.Json;
using Prism.Events;
using GalviRia.Extend.CEF;
using GalviRia.Forms;
using GalviRia.Module.filetrans.FileDowload;
using GalviRia.Trasnfer.Tasks;
using GalviRia.UC;
using GalviRia.Util;
using PririVio.Model.DBModels;
using PririVio.Model.EventModels.Transfer;
using PririVio.Repository;
using PririVio.SeqNlog;
using PririVio.Utils;
using PririVio.Utils.Events;
using PririVio.WPF.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using FileInfo = System.IO.FileInfo;
using DirectoryInfo = System.IO.DirectoryInfo;

namespace GalviRia.Trasnfer.Controllers
{
    public class DownloadController : TransfeControllerBase<OssDownloadTask>, ICmdExecutor
    {
        /// <summary>
        /// Lazy with ExecutionAndPublication builds the instance once even when several threads
        /// reach Instance together; the constructor is private, so Instance is the only way to get
        /// it.
        /// </summary>
        private static readonly Lazy<DownloadController> instance =
            new Lazy<DownloadController>(() => new DownloadController(), System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);

        private readonly FrmMain main = FrmMain.GetInstance();

        private DownloadController() : base()
        {
            // Marks this controller as the download kind for the base class.
            this.Type = PririVio.Model.Emun.TaskType.Download;
        }

        public static DownloadController Instance => instance.Value;


        public void BatchAddDownloadTaskAsync(List<DownloadFileInfo> infos)
        {
            try
            {
                Logger.Default.Debug($"@批量创建{infos.Count}个下载任务。");
                // OssDownloadTask.Create may return null for an entry; those entries are dropped
                // on the next line, so fewer tasks than infos can be stored and queued.
                var taskList = infos.Select(x => OssDownloadTask.Create(x)).ToList();
                taskList = taskList.Where(n => n != null).ToList();
                Logger.Default.Debug($"@批量创建{infos.Count}个下载任务完成。");

                #region 将任务入库
                Logger.Default.Debug($"@下载任务开始入库。");
                // All chunks are written to the database before any event is published or any task
                // is queued; an exception anywhere is logged by the catch below, and chunks
                // already inserted stay stored.
                var result = taskList.SpiltList(50000);
                foreach (var tlist in result)
                {
                    var list = AutoMapper.Mapper.Map<List<DownloadItem>>(tlist);
                    TransfeFileDBExtension.GetRepository<DownloadItem>().Insert(list);
                }
                Logger.Default.Debug($"@下载任务入库完成。");
                #endregion

                #region 发布下载任务事件
                // For each chunk, the UI event goes out before the same tasks enter the wait
                // queue.
                for (int i = 0; i < result.Count; i++)
                {
                    Logger.Default.Debug($"@开始发布下载任务事件。");
                    var item = AutoMapper.Mapper.Map<List<AddItemModle>>(result[i]);
                    EventHelper.GetEvent<AddDownloadItemEvent>().Publish(new AddItemMessage(item));
                    Logger.Default.Debug($"@发布下载任务事件结束。");
                    #endregion
                    #region 将任务添加到等待队列中
                    Logger.Default.Debug($"@入队开始。");
                    AddToWait(result[i].ToArray());
                    Logger.Default.Debug($"@入队完成。");
                    Logger.Default.Debug($"@将{result[i].Count}个下载任务移动到等待队列。");
                    #endregion
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error($"@批量下载任务创建过程中出现异常 ", ex);
            }
        }

        public void Cancel(Guid taskId)
        {
            // The UI removal event and the row deletion happen before the base class cancels; when
            // base.Cancel returns null, no temp files are cleaned and an alert is shown instead.
            EventHelper.GetEvent<CancelDownloadItemEvent>().Publish(new CancelDownloadItemMessage(taskId));
            TransfeFileDBExtension.GetRepository<DownloadItem>().Delete(x => x.TaskId == taskId);
            var task = base.Cancel(taskId);
            if (task != null)
            {
                task.CleanTempFiles();
            }
            else
            {
                ExAlert.GetInstance().ShowAlert("任务已经完成");
            }
        }
        public void CancelAll()
        {
            // Base queues are cancelled first, then every DownloadItem row is removed through an
            // always-true filter.
            base.CancelAll();
            TransfeFileDBExtension.GetRepository<DownloadItem>().Delete(x => true);
        }

        public void LoadLocalTask()
        {
            // Runs on a pool thread: every stored row is read, mapped back to tasks, passed to
            // AddToFreeze rather than AddToWait, and then published to the list.
            Task.Run(() =>
            {
                var result = TransfeFileDBExtension.GetRepository<DownloadItem>().Select.ToList(false);
                var list = AutoMapper.Mapper.Map<List<OssDownloadTask>>(result);
                // Sorts by fraction transferred, highest first: 80 of 200 bytes (0.4) comes before
                // 10 of 100 (0.1); a missing size or a total of 0 counts as 0.
                list = list.OrderByDescending(x => x.TotalSize.HasValue && x.TransferdSize.HasValue && x.TotalSize > 0 ? (double)x.TransferdSize.Value / x.TotalSize.Value : 0).ToList();
                AddToFreeze(list);
                var items = AutoMapper.Mapper.Map<List<AddItemModle>>(list);
                EventHelper.GetEvent<AddDownloadItemEvent>().Publish(new AddItemMessage(items));
            });
        }


        public void Location(Guid taskId)
        {
            // An unknown id does nothing. The task's location JSON supplies orgId and projectId,
            // which choose the form whose browser receives the request.
            var task = FindItem(taskId);
            if (task == null)
            {
                return;
            }
            var strJson = task.GetLocationArgsJson();
            var org_id = GalviRia.Util.ToolUtils.getJson(strJson, "orgId");
            var project_id = GalviRia.Util.ToolUtils.getJson(strJson, "projectId");
            var currentForm = Common.Global.GetCurrentForm(org_id, project_id);
            if (currentForm is FrmMain)
            {
                var main = FrmMain.GetInstance();

                // When MinimizeBox is set, the main window is restored, activated and shown; it is
                // brought to front either way before the script runs.
                if (main.MinimizeBox)
                {
                    main.WindowState = FormWindowState.Normal;
                    main.Activate();
                    main.Show();
                }
                main.BringToFront();

                // A blank location string gets an in-page error message instead of a jump.
                if (!string.IsNullOrWhiteSpace(strJson))
                {
                    // Serializing the JSON text turns it into a quoted, escaped JavaScript string
                    // literal, so fixPosition receives it as one string argument.
                    main.cw.getWebBrowser().ExecuteJavaScriptAsync($@"PC.fixPosition({JsonConvert.SerializeObject(strJson)})");
                }
                else
                {
                    main.cw.getWebBrowser().ExecuteJavaScriptAsync($@"PC.$message.error('该类型文件不支持定位')");
                }

            }
            else
            {
                // Any other form is used as FrmDocument and set back to normal before the same
                // script goes to its browser.
                var document = currentForm as FrmDocument;
                document.SetNormal();
                if (!string.IsNullOrWhiteSpace(strJson))
                {
                    document.DocumentBrowser.ExecuteJavaScriptAsync($@"PC.fixPosition({JsonConvert.SerializeObject(strJson)})");
                }
                else
                {
                    document.DocumentBrowser.ExecuteJavaScriptAsync($@"PC.$message.error('该类型文件不支持定位')");
                }
            }
        }

        public void SlideLocalTask(int pageindex)
        {
            Task.Run(() =>
            {
                // Reads one 500-row page: pageindex 2 skips 1000 rows and takes rows 1000 to 1499,
                // and the progress sort then applies only within that page.
                var result = TransfeFileDBExtension.GetRepository<DownloadItem>().Select.Skip(500 * pageindex).Take(500).ToList(false);
                var list = AutoMapper.Mapper.Map<List<OssDownloadTask>>(result);
                list = list.OrderByDescending(x => x.TotalSize.HasValue && x.TransferdSize.HasValue && x.TotalSize > 0 ? (double)x.TransferdSize.Value / x.TotalSize.Value : 0).ToList();
                AddToFreeze(list);
                var items = AutoMapper.Mapper.Map<List<AddItemModle>>(list);
                EventHelper.GetEvent<AddDownloadItemEvent>().Publish(new AddItemMessage(items));
            });

        }

        public void LoadRemainingTask(int remainingCount)
        {
            // Unlike the other loaders this runs on the calling thread and uses AddToWait: it
            // skips the first remainingCount rows and loads all the rest, so 500 skips rows 0 to
            // 499.
            var result = TransfeFileDBExtension.GetRepository<DownloadItem>().Select.Skip(remainingCount).ToList(false);
            var list = AutoMapper.Mapper.Map<List<OssDownloadTask>>(result);
            list = list.OrderByDescending(x =>
              x.TotalSize.HasValue && x.TransferdSize.HasValue && x.TotalSize > 0 ?
              (double)x.TransferdSize.Value / x.TotalSize.Value : 0).ToList();
            AddToWait(list.ToArray());
            var items = AutoMapper.Mapper.Map<List<AddItemModle>>(list);
            EventHelper.GetEvent<AddDownloadItemEvent>().Publish(new AddItemMessage(items));
        }
    }
}
