/*
 * Downloads one Aliyun OSS object to a local file as a pausable task that retries on failure and
 * reports its progress to the UI through Prism events and to the database through FreeSql. Create
 * builds a queued task, or, for folder entries, may only create the local folder and return null.
 * StartAsync reloads the stored file info by TaskId and runs Download under a chain of Polly retry
 * policies. Download runs a fixed series of steps and checks the cancellation token between them:
 * resolve paths and the object name, check local storage, get authorization and a client, fetch
 * and verify metadata, download the chunks, then rename the file. Authorization, client and
 * MetaData are cached across attempts until CleanAllCache clears them.
 */
#region Using Directives

using Aliyun.OSS;
using Aliyun.OSS.Common;
using AutoMapper;
using FreeSql;
using Newtonsoft.Json;
using Polly;
using Prism.Events;
using GalviRia.Module.filetrans;
using GalviRia.Module.filetrans.FileDowload;
using GalviRia.Trasnfer.Exceptions;
using GalviRia.Trasnfer.Services;
using GalviRia.Util;
using PririVio.Model.DBModels;
using PririVio.Model.EventModels.Transfer;
using PririVio.Model.Emun;
using PririVio.Repository;
using PririVio.SeqNlog;
using PririVio.Utils.Events;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

#endregion Using Directives

namespace GalviRia.Trasnfer.Tasks
{
    public class OssDownloadTask : TransfeTaskBase
    {
        private readonly OssDownloadService service;

        /// <summary>
        /// Set to true by every failure catch in StartAsync, so the next Download asks the service
        /// for the object name even when OriginalInfo already holds one; Download resets it to
        /// false once it has resolved the name.
        /// </summary>
        private bool resolveObjectName;

        /// <summary>
        /// 缓存OssMetaData，暂停重启只需获取一次
        /// </summary>
        public ObjectMetadata MetaData { get; private set; }

        /// <summary>
        /// 缓存 文件信息
        /// </summary>
        public DownloadInfo OriginalInfo { get; set; }

        /// <summary>
        /// Reads through OriginalInfo, which StartAsync replaces with the copy stored in the
        /// database, so messages logged after start use the stored name.
        /// </summary>
        public string FileName => OriginalInfo.FileName;

        /// <summary>
        /// 任务要下载的文件，完整的文件可传 path 为空
        /// </summary>
        public DownLoadArgs Downloadargs { get; set; } = new DownLoadArgs();

        /// <summary>
        /// Private, so tasks come from Create; when report is false, ReportProgress and ReportState
        /// publish no events and ReportProgress writes no progress rows.
        /// </summary>
        private OssDownloadTask(bool report = true) : base()
        {
            Index = index++;
            service = new OssDownloadService();
            TaskId = Guid.NewGuid();
            reportProgress = report;
            if (report)
            {
                // Progress<long> posts each value to the SynchronizationContext captured here, if
                // one exists, so ReportProgress runs on the thread that created the task when that
                // thread has a context.
                progressReport = new Progress<long>(x => ReportProgress(x));
            }
        }

        /// <summary>
        /// For a folder entry the result is null in two cases: the entry has an empty path, or the
        /// local folder did not exist and has just been created. A task is built only when the
        /// folder already exists. Example: path "A", FileName "B" and LocalFileFloder "D:\dl" give
        /// "D:\dl\A\B".
        /// </summary>
        public static OssDownloadTask Create(DownloadInfo info)
        {
            if (info.DocType.Equals(TransferDocType.项目文件夹))
            {
                if (((DownloadFileInfo)info).path == string.Empty)
                    return null;
                //在本地创建相应文件夹
                var nextpath = ((DownloadFileInfo)info).path + "\\" + info.FileName;
                var newPath = Alphaleonis.Win32.Filesystem.Path.Combine(info.LocalFileFloder, nextpath);

                //如果说不存在文件夹
                if (!Alphaleonis.Win32.Filesystem.Directory.Exists(newPath))
                {
                    Alphaleonis.Win32.Filesystem.Directory.CreateDirectory(newPath);
                    return null;
                }
            }

            // LocalPath and TempPath stay empty until Download fills them from GetSavePath.
            var task = new OssDownloadTask()
            {
                OriginalInfo = info ?? throw new ArgumentNullException(nameof(info)),
                State = TransferState.排队中,
            };
            task.Downloadargs = new DownLoadArgs()
            {
                TempPath = string.Empty,
                LocalPath = string.Empty,
                FileName = info.FileName,
            };

            return task;
        }

        /// <summary>
        /// Groups tasks that share a LocalPath (an ordinal, case-sensitive match). The first task
        /// of a group keeps its path and each later one gets "(j)" before its extension. Each pass
        /// rebuilds SingleTasks from the full list minus the group plus the group, so the list from
        /// the last pass is returned. An empty input returns an empty list.
        /// </summary>
        public static List<OssDownloadTask> DistinctTasks(List<OssDownloadTask> tasks)
        {
            List<OssDownloadTask> SingleTasks = new List<OssDownloadTask>();
            for (int i = 0; i < tasks.Count; i++)
            {
                // The match includes tasks[i] itself, so every group has at least one member.
                var result = tasks.Exists(n => n.Downloadargs.LocalPath.Equals(tasks[i].Downloadargs.LocalPath));
                if (result)
                {
                    var sameList = tasks.Where(n => n.Downloadargs.LocalPath.Equals(tasks[i].Downloadargs.LocalPath)).ToList();
                    SingleTasks = tasks.Except(sameList).ToList();
                    for (int j = 0; j < sameList.Count; j++)
                    {
                        if (j == 0)
                        {
                            continue;
                        }
                        Alphaleonis.Win32.Filesystem.FileInfo fileInfo = new Alphaleonis.Win32.Filesystem.FileInfo(sameList[j].Downloadargs.LocalPath);
                        // Example: FullName "D:\dl\a.txt" with j = 2 becomes "D:\dl\a(2).txt"; a
                        // file without an extension just gets "(2)" appended.
                        var newPath = fileInfo.FullName.Substring(0, fileInfo.FullName.Length - fileInfo.Extension.Length) + "(" + j.ToString() + ")" + fileInfo.Extension;
                        sameList[j].Downloadargs.LocalPath = Alphaleonis.Win32.Filesystem.Path.Combine(fileInfo.DirectoryName, newPath);
                    }
                    SingleTasks.AddRange(sameList);
                }
            }
            return SingleTasks;
        }

        /// <summary>
        /// Clearing these makes the next Download call fetch new authorization, build a new client
        /// and request the metadata again, which is what a retry needs after a credential or token
        /// error; resolveObjectName is left as it is.
        /// </summary>
        public void CleanAllCache()
        {
            client = null;
            Downloadargs.ObjectName = null;
            Authorization = null;
            MetaData = null;
        }

        /// <summary>
        /// Runs for every chunk progress value. The UI event and the database write are limited
        /// separately, to one per UIUpdateSpan and one per DBUpdateSpan, but a value equal to
        /// TotalSize skips both limits, so the final count is always sent.
        /// </summary>
        public void ReportProgress(long transferd)
        {
            TransferdSize = transferd;
            State = TransferState.下载中;

            #region 上报UI

            if (reportProgress && (DateTime.Now - lastPublishTime > UIUpdateSpan || transferd == TotalSize))
            {
                lastPublishTime = DateTime.Now;
                EventHelper.GetEvent<DownloadProgressEvent>().Publish(
                    new TransferMessage(TaskId, TransferdSize, TotalSize, State));
            }

            #endregion 上报UI

            #region 数据库记录

            if (reportProgress && (DateTime.Now - lastRecordTime > DBUpdateSpan || transferd == TotalSize))
            {
                lastRecordTime = DateTime.Now;
                // A stub holding only TaskId is attached and then changed, so the update writes
                // TransferdSize and TotalSize without loading the row. UpdateAsync is not awaited,
                // so this returns before the write completes.
                IBaseRepository<DownloadItem> repository = TransfeFileDBExtension.GetRepository<DownloadItem>();
                var entity = new DownloadItem
                {
                    TaskId = this.TaskId
                };
                repository.Attach(entity);
                entity.TransferdSize = transferd;
                entity.TotalSize = TotalSize;
                repository.UpdateAsync(entity);
            }

            #endregion 数据库记录
        }

        /// <summary>
        /// Unlike ReportProgress this is not rate-limited; it publishes the current counts and
        /// State, plus up to two description strings.
        /// </summary>
        internal override void ReportState(string desc1 = null, string desc2 = null)
        {
            if (reportProgress)
                EventHelper.GetEvent<DownloadProgressEvent>().Publish(
                    new TransferMessage(TaskId, TransferdSize, TotalSize, State, desc1, desc2)
                );
        }

        /// <summary>
        /// Returns an empty string when Source is null, "4" or "2", or when sourceType contains
        /// "version"; a null sourceType is treated as empty. PERSON_DOC files use FileId and leave
        /// docId and chatOrMsg unset, while other sources use Id as both fileId and docId. The JSON
        /// is then passed through Doc.parseStr.
        /// </summary>
        internal string GetLocationArgsJson()
        {
            LocationArgs locatin = new LocationArgs();
            if (OriginalInfo.Source == null || OriginalInfo.Source == "4" || OriginalInfo.Source == "2" || (OriginalInfo.sourceType ?? "").Contains("version"))
                return string.Empty;
            else
            {
                if (OriginalInfo.Source != ((int)UploadSource.PERSON_DOC).ToString())
                {
                    locatin.fileId = OriginalInfo.Id.ToString();
                    locatin.projectId = OriginalInfo.ProjectId.ToString();
                    locatin.source = OriginalInfo.Source;
                    locatin.chatOrMsg = 0;
                    locatin.fileName = OriginalInfo.FileName;
                    locatin.orgId = OriginalInfo.userdata.orgId;
                    locatin.userId = OriginalInfo.userdata.userId;
                    locatin.docId = OriginalInfo.Id.ToString();
                }
                else
                {
                    locatin.fileId = OriginalInfo.FileId.ToString();
                    locatin.source = OriginalInfo.Source;
                    locatin.orgId = OriginalInfo.userdata.orgId;
                    locatin.projectId = OriginalInfo.ProjectId.ToString();
                    locatin.userId = OriginalInfo.userdata.userId;
                    locatin.fileName = OriginalInfo.FileName;
                }
                var location = JsonConvert.SerializeObject(locatin);
                return Doc.parseStr(location);
            }
        }

        /// <summary>
        /// Deletes only the "{TaskId}.rdsource" folder under TempPath, and only when a stored
        /// objectname exists.
        /// </summary>
        internal void CleanTempFiles()
        {
            if (OriginalInfo.objectname != null)
            {
                service.DeleteTempFloder(Alphaleonis.Win32.Filesystem.Path.Combine(Downloadargs.TempPath, $"{TaskId}.rdsource"));
                Logger.Default.Debug($"下载任务{OriginalInfo.FileName} 删除分片文件夹");
            }
        }

        /// <summary>
        /// breakAction at the end runs after success as well as after each handled failure, while
        /// finishedAction runs only on success.
        /// </summary>
        internal override async Task StartAsync(Action finishedAction = null, Action breakAction = null)
        {
            try
            {
                State = TransferState.连接中;
                ReportState();

                // The cts is refreshed before its token is read, so a task paused earlier can
                // start again.
                RefreshCts();
                #region 定义失败重试策略

                var token = cts.Token;
                token.ThrowIfCancellationRequested();

                // Policy.Wrap nests the policies in the order listed, so an exception from
                // Download reaches the OSS policy first and the RetryFromStartException policy
                // last. RepeatException is therefore handled by the IOException policy, which is
                // nearer the call. Every policy retries without end after RetrySpan, and none of
                // them handles OperationCanceledException, so a pause escapes to the catch below.
                var downloadPolicy = Policy.Wrap(

                Polly.Policy.Handle<RetryFromStartException>()
                    .WaitAndRetryForever(retryAttempt => RetrySpan, (ex, ctx, ts) =>
                    {
                        Logger.Default.Error($"下载任务{FileName} 网络或Repeat异常 即将清除缓存后重试", ex);
                        CleanAllCache();
                    }),

                Polly.Policy.Handle<RepeatException>().Or<WebException>()
                    .WaitAndRetryForever(retryAttempt => RetrySpan, (ex, ctx, ts) =>
                    {
                        CleanAllCache();
                        Logger.Default.Error($"下载任务{FileName} 网络或Repeat异常 即将重试", ex);
                        ReportState(TransferState.网络异常);
                    }),

                Polly.Policy.Handle<RepeatException>().Or<IOException>()
                    .WaitAndRetryForever(retryAttempt => RetrySpan, (ex, ctx, ts) =>
                    {
                        CleanAllCache();
                        Logger.Default.Error($"下载任务{FileName} IO或Repeat异常 即将重试", ex);
                        ReportState(TransferState.网络异常);
                    }),

                Polly.Policy.Handle<OssException>(x =>
                                               x.ErrorCode == OssErrorCode.InvalidAccessKeyId ||
                                               x.ErrorCode == OssErrorCode.AccessDenied ||
                                               x.ErrorCode.ToLower() == "securitytokenexpired")
                        .WaitAndRetryForever(retryAttempt => RetrySpan, (ex, ctx, ts) =>
                        {
                            Logger.Default.Error($"下载任务{FileName} OSS异常{(ex as OssException).ErrorCode} RequestId:{(ex as OssException).RequestId}即将清除Oss缓存后重试", ex);
                            CleanAllCache();
                        })
                );

                #endregion 定义失败重试策略

                // The stored record may hold an objectname saved by UpdateDownEntity in an earlier
                // run, which lets Download skip resolving the name again.
                var downJson = TransfeFileDBExtension.SelectTopOne(TaskId);
                OriginalInfo = JsonConvert.DeserializeObject<DownloadFileInfo>(downJson);

                await Task.Delay(1000);
                // Execute is synchronous, so the download and its retry waits block the thread
                // that runs this method; a pause during a wait takes effect when Download next
                // checks the token.
                downloadPolicy.Execute(() => Download(token));

                // Success path: the task is mapped into a finished record and its pending
                // DownloadItem rows are deleted; after that, the callback runs and the finished
                // event is published.
                var entity = Mapper.Map<FinishedItem>(this);
                TransfeFileDBExtension.FinishedItemInsert(entity);
                TransfeFileDBExtension.GetRepository<DownloadItem>().Delete(x => x.TaskId == this.TaskId);
                finishedAction?.Invoke();
                EventHelper.GetEvent<DownloadTaskFinishedEvent>().Publish(TaskId);
            }
            catch (OperationCanceledException e)
            {
                Logger.Default.Debug($"{FileName} 下载过程中用户暂停,中断下载", e);
                ReportState(TransferState.已暂停);
            }
            catch (BreakException e)
            {
                Logger.Default.Error($"{FileName} 下载过程中发生{e.Desc1},中断下载", e);
                State = TransferState.下载失败;
                ReportState(e.Desc1, e.Desc2);
                Downloadargs.ObjectName = null;//强制重来
                resolveObjectName = true;
            }
            catch (OssException e)
            {
                // Access-key, access-denied and expired-token errors are retried without end by
                // the innermost policy, so only other OSS codes reach this catch.
                // RequestTimeTooSkewed publishes its own message before the general failure
                // report.
                Logger.Default.Error($"{FileName} 上传过程中发生OSS异常,中断上传", e);
                string reson = "网络错误，请重试";
                switch (e.ErrorCode)
                {
                    case OssErrorCode.RequestTimeTooSkewed:
                        reson = "客户端本地时间和OSS服务器时间相差超过15分钟,请校正系统时间";
                        ReportState(reson, "");
                        break;
                    default:
                        break;
                }
                State = TransferState.下载失败;
                ReportState("下载异常，请重新下载文件");
                Downloadargs.ObjectName = null;//强制重来
                resolveObjectName = true;
            }
            catch (Exception e)
            {
                Logger.Default.Error($"{FileName} 下载过程中发生未知异常,中断下载   "+e.Message, e);
                State = TransferState.下载失败;
                ReportState("下载异常，请重新下载文件");
                Downloadargs.ObjectName = null;//强制重来
                resolveObjectName = true;
            }
            breakAction?.Invoke();
        }

        /// <summary>
        /// Each token check lets a pause stop the download between steps, and every retry runs the
        /// whole sequence again. Steps whose cached value is still set skip the network call.
        /// </summary>
        private void Download(CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            Logger.Default.Debug($"开始下载任务{FileName} 存储路径:{Downloadargs.LocalPath},临时存储路径:{Downloadargs.TempPath}");
            State = TransferState.下载中;
            ReportState();

            #region 获取下载路径

            // Paths are worked out again on every attempt, so CleanTempFiles and DistinctTasks see
            // real paths only after this has run once.
            OssDownloadService.GetSavePath(OriginalInfo, out string localPath, out string tempPath);
            Downloadargs.TempPath = tempPath;
            Downloadargs.LocalPath = localPath;
            Downloadargs.FileName = OriginalInfo.FileName;

            #endregion 获取下载路径

            token.ThrowIfCancellationRequested();

            #region 获取objectName

            // The stored objectname is used as it is unless a failure has set the flag. A newly
            // resolved name is written back with UpdateDownEntity, so the next start can read it
            // from the database.
            if (resolveObjectName || string.IsNullOrEmpty(OriginalInfo.objectname))
            {
                Downloadargs.ObjectName = service.GetObjectName(OriginalInfo);
                service.UpdateDownEntity(TaskId, OriginalInfo, Downloadargs);
                resolveObjectName = false;
            }
            else
            {
                Downloadargs.ObjectName = OriginalInfo.objectname;
            }
            Logger.Default.Debug($"下载任务{FileName} 获取objectName成功 objectName：{Downloadargs.ObjectName}。");

            #endregion 获取objectName

            token.ThrowIfCancellationRequested();

            #region 校验本地文件，清理临时文件

            service.ValidLocalStorage(FileName, Downloadargs.LocalPath);
            Logger.Default.Debug($"下载任务{FileName} 本地验证通过。");
            #endregion 校验本地文件，清理临时文件

            token.ThrowIfCancellationRequested();

            #region 缓存获取 Authorization

            if (Authorization == null)
            {
                Authorization = authorizationService.GetAuthorization();
            }
            Logger.Default.Debug($"下载任务{FileName} 获取授权成功");
            #endregion 缓存获取 Authorization

            token.ThrowIfCancellationRequested();

            #region 创建Oss客户端

            if (client == null)
            {
                client = service.CreateClient(Authorization);
            }
            Logger.Default.Debug($"下载任务{FileName} 创建OSSClient成功");
            #endregion 创建Oss客户端

            token.ThrowIfCancellationRequested();

            #region 从oss请求 metaData，缓存获取 metaData

            if (MetaData == null)
            {
                MetaData = service.GetObjectMetadata(client, Authorization, Downloadargs.ObjectName);
            }
            // TotalSize comes from the cached metadata, and ReportProgress compares each count
            // with it to send the final update.
            TotalSize = MetaData.ContentLength;
            Logger.Default.Debug($"下载任务{FileName} 请求oss metaData成功");
            #endregion 从oss请求 metaData，缓存获取 metaData

            token.ThrowIfCancellationRequested();

            #region 校验 Metadata

            service.VerifyMetadata(MetaData);
            Logger.Default.Debug($"下载任务{FileName} 校验oss metaData通过");
            #endregion 校验 Metadata

            token.ThrowIfCancellationRequested();

            #region 分片下载

            // The whole cts is passed in, not just the token, so the chunk download can observe
            // the same pause.
            service.DownloadChunks(client, Downloadargs, MetaData, Authorization, TaskId.ToString(), progressReport, cts);
            Logger.Default.Debug($"下载任务{FileName} 下载分片完毕");
            #endregion 分片下载

            token.ThrowIfCancellationRequested();

            #region 重命名文件

            // The file reaches LocalPath only after every chunk has finished.
            service.ReNameFile(Downloadargs.TempPath, Downloadargs.LocalPath);
            Logger.Default.Debug($"下载任务{FileName} 合并分片完毕");
            #endregion 重命名文件

            service.ExecuteJavaScript(OriginalInfo);
        }
    }
}
