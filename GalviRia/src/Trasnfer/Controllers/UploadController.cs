/*
 * Manages upload tasks as one lazily created shared controller built on
 * TransfeControllerBase<OssUploadTask>. BatchAddUploadTaskAsync drops incoming files that fail a
 * series of name, size and extension checks, showing an alert for each failed check. It then turns
 * the rest into OssUploadTask objects and tags some docx files with an XBRL type. The tasks are
 * stored as UploadItem rows, announced through AddUploadItemEvent and placed in the wait queue.
 * The load methods rebuild tasks from those stored rows into the freeze or wait queue, and Cancel
 * and CancelAll remove rows while delegating queue work to the base class.
 */
using AutoMapper;
using GalviRia.Common;
using GalviRia.Module.filetrans;
using GalviRia.Trasnfer.Tasks;
using GalviRia.UC;
using PririVio.Common;
using PririVio.Enums;
using PririVio.Model.DBModels;
using PririVio.Model.EventModels.Transfer;
using PririVio.Repository;
using PririVio.SeqNlog;
using PririVio.Utils;
using PririVio.Utils.Events;
using PririVio.WPF.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalviRia.Common;
using static GalviRia.Common.Global;

namespace GalviRia.Trasnfer.Controllers
{
    public class UploadController : TransfeControllerBase<OssUploadTask>, ICmdExecutor
    {
        /// <summary>
        /// Private so the only instance comes from the Lazy below; it marks this controller's tasks
        /// as uploads.
        /// </summary>
        private UploadController()
        {
            Type = PririVio.Model.Emun.TaskType.Upload;
        }

        /// <summary>
        /// ExecutionAndPublication lets only one thread run the factory, so concurrent first reads
        /// of Instance share a single controller.
        /// </summary>
        private static readonly Lazy<UploadController> instance = new Lazy<UploadController>(() => new UploadController(), System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
        public static UploadController Instance => instance.Value;

        /// <summary>
        /// Returns true for a file to reject. A null or empty name returns false and is kept. The
        /// name is split on '/', and a segment starting with ".-" rejects it; the tab, "~$" and
        /// "._" tests look at the whole name. For example, "a/.-b.txt" and "~$x.docx" are rejected,
        /// and so is a whitespace-only name like "  ".
        /// </summary>
        private bool FilterFile(UploadFrontEndFileArgs x)
        {
            if(string.IsNullOrEmpty(x.FileName))
            {
                return false;
            }else if(x.FileName.Split('/').Any(f => f.StartsWith(".-") || x.FileName.StartsWith("\t") || x.FileName.StartsWith("~$") || x.FileName.StartsWith("._")))
            {
                return true;
            }else if(string.IsNullOrWhiteSpace(x.FileName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 文件大小单位为字节，maxSize单位为GB
        /// </summary>
        public bool IsMaxFileSize(long fileSize, int maxSize = 100)
        {
            // Compares whole kilobytes against maxSize GB in kilobytes. With the default 100 the
            // limit is 104857600 KB, so a file of exactly 107374182400 bytes passes and one 1024
            // bytes larger is rejected.
            return (fileSize / 1024) > (maxSize * 1024 * 1024);
        }

        /// <summary>
        /// Runs entirely on a thread-pool task and logs any exception instead of passing it to the
        /// awaiting caller.
        /// </summary>
        public async Task BatchAddUploadTaskAsync(params UploadFrontEndFileArgs[] infos)
        {
            await Task.Run(() =>
            {
                try
                {
                    //获取组织id和项目id
                    string orgId = "";
                    string projectId = "";
                    // The org and project ids come only from the first entry and are used only to
                    // choose the form that shows alerts; they stay empty when no files are passed.
                    if (infos.Length > 0)
                    {
                        orgId = infos[0].userdata.orgId;
                        projectId = infos[0].userdata.projectId;
                    }
                    // Missing names are filled from the file path first so FilterFile has a name
                    // to test; this changes the caller's objects.
                    infos.Where(x => x.FileName == null).ToList().ForEach(x => x.FileName = new Alphaleonis.Win32.Filesystem.FileInfo(x.FilePath).Name);
                    var list = infos.ToList();

                    // Materialised so the later log can count FilterFile rejections after they
                    // have been removed from list.
                    var d = list.Where(x => FilterFile(x)).ToList();

                    if (d.Any())
                    {
                        d.ToList().ForEach(x => list.Remove(x));

                        // The alert is fired without waiting and marshalled onto FrmMain with
                        // BeginInvoke, so it is shown on the UI thread while filtering goes on.
                        System.Threading.Tasks.Task.Run(() =>
                        {
                            FrmMain.GetInstance().BeginInvoke(new Action(() =>
                            {
                                ExAlert.GetInstance().ShowAlert("部分文件名称包含特殊字符，请修改文件名称后再上传", Common.Global.GetCurrentForm(orgId, projectId));
                            }));
                        });
                    }

                    //文件夹内存在的空文件无法添加到上传列表中
                    var e = list.Where(x => string.IsNullOrEmpty(Alphaleonis.Win32.Filesystem.Path.GetFileNameWithoutExtension(x.FilePath)));

                    if (e.Any())
                    {
                        e.ToList().ForEach(x => list.Remove(x));
                        System.Threading.Tasks.Task.Run(() =>
                        {
                            FrmMain.GetInstance().BeginInvoke(new Action(() =>
                            {
                                ExAlert.GetInstance().ShowAlert("部分文件名称包为空，上传时已进行过滤", Common.Global.GetCurrentForm(orgId, projectId));
                            }));
                        });
                    }

                    //文件名称为空
                    var f = list.Where(x => string.IsNullOrEmpty(Alphaleonis.Win32.Filesystem.Path.GetFileNameWithoutExtension(x.FilePath)));

                    if (f.Any())
                    {
                        f.ToList().ForEach(x => list.Remove(x));
                        System.Threading.Tasks.Task.Run(() =>
                        {
                            FrmMain.GetInstance().BeginInvoke(new Action(() =>
                            {
                                ExAlert.GetInstance().ShowAlert("部分文件名称为空，上传时已进行过滤", Common.Global.GetCurrentForm(orgId, projectId));
                            }));
                        });
                    }

                    //文件大于100G
                    var g = list.Where(x => IsMaxFileSize(new Alphaleonis.Win32.Filesystem.FileInfo(x.FilePath).Length));

                    if (g.Any())
                    {
                        g.ToList().ForEach(x => list.Remove(x));
                        System.Threading.Tasks.Task.Run(() =>
                        {
                            FrmMain.GetInstance().BeginInvoke(new Action(() =>
                            {
                                ExAlert.GetInstance().ShowAlert("部分文件大于100GB，上传时已进行过滤", Common.Global.GetCurrentForm(orgId, projectId));
                            }));
                        });
                    }

                    //文件后缀名为空
                    var i = list.Where(x => string.IsNullOrEmpty(Alphaleonis.Win32.Filesystem.Path.GetExtension(x.FilePath)));

                    if (i.Any())
                    {
                        i.ToList().ForEach(x => list.Remove(x));
                        System.Threading.Tasks.Task.Run(() =>
                        {
                            FrmMain.GetInstance().BeginInvoke(new Action(() =>
                            {
                                ExAlert.GetInstance().ShowAlert("部分文件名称后缀名为空，上传时已进行过滤", Common.Global.GetCurrentForm(orgId, projectId));
                            }));
                        });
                    }


                    //上传清标文件

                    var npList = list.Where(n => n.uploadWay.Equals("3")).ToList();
                    list = list.Except(npList).ToList();


                    // With nothing left the method returns before any task, row or event is
                    // created.
                    if (list.Count == 0)
                    {
                        return;
                    }
                    var tasks = list.Select(x => OssUploadTask.Create(x)).ToList();
                    // The log's middle number counts only FilterFile rejections, not files dropped
                    // by the later checks.
                    Logger.Default.Debug($"批量创建时接受到了{infos.Length}个 过滤{d.Count()}个 最终生成 {list.Count()}个上传任务。");
                    foreach (OssUploadTask task in tasks)
                    {
                        string fileFormat = Alphaleonis.Win32.Filesystem.Path.GetExtension(task.OriginalInfo.FilePath);
                        // Matches any extension containing "docx" once lowercased. Files whose
                        // DocSource parses to PERSON_DOC or Crm_DOC are left untagged.
                        if (fileFormat.ToLower().Contains("docx") && int.Parse(task.OriginalInfo.DocSource) != Convert.ToInt32(UploadSource.PERSON_DOC) && int.Parse(task.OriginalInfo.DocSource) != Convert.ToInt32(UploadSource.Crm_DOC))
                        {
                            // Without the XBRL validate privilege set to true, or with uploadWay
                            // "2", xbType stays as OssUploadTask.Create left it.
                            if (!task.OriginalInfo.IsOpenXbrlValidatePriviledge.HasValue || !task.OriginalInfo.IsOpenXbrlValidatePriviledge.Value || task.OriginalInfo.uploadWay.Equals("2")) { continue; }
                            // A positive first check tags the file XBRL. Otherwise the second
                            // check runs, and only a GLOBAL result is recorded.
                            EldeToXbrlDocumentType rongdaxb = XbrlDocumentValidate.CheckEldeToXbDocument(task.OriginalInfo.FilePath);
                            if (rongdaxb == EldeToXbrlDocumentType.NOT_ELDETO)
                            {
                                XbrlType bsexb = XbrlDocumentValidate.CheckBseXbDocument(task.OriginalInfo.FilePath);
                                if (bsexb == XbrlType.GLOBAL)
                                {
                                    task.OriginalInfo.xbType = XbrlType.GLOBAL;
                                }
                            }
                            else
                            {
                                task.OriginalInfo.xbType = XbrlType.XBRL;
                            }
                        }
                    }
                    // Rows are inserted before the add event and the queueing, so the tasks are
                    // stored before the UI or the wait queue sees them.
                    var datas = Mapper.Map<List<UploadItem>>(tasks);
                    TransfeFileDBExtension.GetRepository<UploadItem>().Insert(datas);
                    Logger.Default.Debug("上传任务入库完成。");
                    var msgs = Mapper.Map<List<AddItemModle>>(tasks);
                    EventHelper.GetEvent<AddUploadItemEvent>().Publish(new AddItemMessage(msgs));
                    this.AddToWait(tasks.ToArray());
                    Logger.Default.Debug($"将{tasks.Count}个上传任务移动到等待队列。");

                }
                catch (Exception ex)
                {
                    Logger.Default.Error("批量上传任务创建过程中出现异常 ", ex);
                }
            });
        }

        /// <summary>
        /// Reloads every stored upload row into the freeze queue, ordered by progress descending. A
        /// task that has moved 50 of 100 comes before one at 10 of 100, and tasks with missing
        /// sizes or a total of 0 rank as 0.
        /// </summary>
        public void LoadLocalTask()
        {
            Task.Run(() =>
            {
                var datas = TransfeFileDBExtension.GetRepository<UploadItem>().Select.ToList();
                var infos = Mapper.Map<List<OssUploadTask>>(datas);
                var newInfos = infos.OrderByDescending(x => x.TotalSize != null && x.TransferdSize != null && x.TotalSize > 0 ? (double)x.TransferdSize.Value / (double)x.TotalSize.Value : 0).ToList();
                AddToFreeze(newInfos);
                var msgs = Mapper.Map<List<AddItemModle>>(newInfos);
                EventHelper.GetEvent<AddUploadItemEvent>().Publish(new AddItemMessage(msgs));
            });
        }

        /// <summary>
        /// Publishes CancelDownloadItemEvent with the id and deletes the row. A delete count of 0
        /// shows a "task already finished" alert, and base.Cancel still runs with its result
        /// discarded.
        /// </summary>
        public void Cancel(Guid taskId)
        {
            EventHelper.GetEvent<PririVio.Model.EventModels.Transfer.CancelDownloadItemEvent>().Publish(new CancelDownloadItemMessage(taskId));
            var i = TransfeFileDBExtension.GetRepository<UploadItem>().Delete(x => x.TaskId == taskId);
            if (i == 0)
            {
                ExAlert.GetInstance().ShowAlert("任务已经完成");
            }
            var _ = base.Cancel(taskId);
        }

        /// <summary>
        /// Stops the queued tasks in the base class first, then deletes every stored upload row.
        /// </summary>
        public void CancelAll()
        {
            base.CancelAll();
            TransfeFileDBExtension.GetRepository<UploadItem>().Delete(x => true);
        }

        /// <summary>
        /// Unknown ids are ignored. If opening Explorer on the file throws, the code climbs at most
        /// 50 parent levels to the first directory that exists and opens it; a second failure is
        /// only logged.
        /// </summary>
        public void Location(Guid taskId)
        {
            var task = FindItem(taskId);
            if (task == null) return;
            string filepath = task.OriginalInfo.FilePath;
            try
            {
                ExplorerFileExt.ExplorerFile(filepath);

            }
            catch (Exception)
            {
                try
                {
                    int tryCount = 0;
                    var dir = new Alphaleonis.Win32.Filesystem.FileInfo(filepath).Directory;
                    while (!dir.Exists && tryCount++ < 50)
                    { dir = dir.Parent; }
                    System.Diagnostics.Process.Start(dir.FullName);
                }
                catch (Exception)
                {
                    (Logger.Default).Error(task.FileName + "定位文件打开失败！");
                }
            }
        }

        /// <summary>
        /// Loads one page of 500 stored rows into the freeze queue. Page 2 covers rows 1000 to
        /// 1499, and sorting by progress happens only within the page.
        /// </summary>
        public void SlideLocalTask(int pageindex)
        {
            Task.Run(() =>
            {
                var datas = TransfeFileDBExtension.GetRepository<UploadItem>().Select.Skip(500 * pageindex).Take(500).ToList();
                var infos = Mapper.Map<List<OssUploadTask>>(datas);
                var newInfos = infos.OrderByDescending(x => x.TotalSize != null && x.TransferdSize != null && x.TotalSize > 0 ? (double)x.TransferdSize.Value / (double)x.TotalSize.Value : 0).ToList();

                AddToFreeze(newInfos);
                var msgs = Mapper.Map<List<AddItemModle>>(newInfos);
                EventHelper.GetEvent<AddUploadItemEvent>().Publish(new AddItemMessage(msgs));
            });
        }

        /// <summary>
        /// Loads every stored row after the first remainingCount into the wait queue rather than
        /// the freeze queue. Being async void, any exception cannot be awaited or caught by the
        /// caller.
        /// </summary>
        public async void LoadRemainingTask(int remainingCount)
        {
            await Task.Run(() =>
            {
                var datas = TransfeFileDBExtension.GetRepository<UploadItem>().Select.Skip(remainingCount).ToList();
                var infos = Mapper.Map<List<OssUploadTask>>(datas);
                var newInfos = infos.OrderByDescending(x => x.TotalSize != null && x.TransferdSize != null && x.TotalSize > 0 ? (double)x.TransferdSize.Value / (double)x.TotalSize.Value : 0).ToList();
                AddToWait(newInfos.ToArray());
                var msgs = Mapper.Map<List<AddItemModle>>(newInfos);
                EventHelper.GetEvent<AddUploadItemEvent>().Publish(new AddItemMessage(msgs));
            });
        }
    }
}
