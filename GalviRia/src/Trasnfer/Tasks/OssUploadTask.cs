/*
 * Runs one file upload to Aliyun OSS. Create builds a task from the front-end arguments and reads
 * the file's size and write time from disk. StartAsync wraps Upload in a stack of Polly policies
 * that retry according to the exception type. Several of these clear the cached authorization,
 * client and multipart arguments, so the next attempt fetches them again. Upload either finds that
 * the server already holds the file, or creates or resumes a multipart upload and merges its
 * parts, then calls the server back. On success the task moves from the pending UploadItem table
 * to FinishedItem. Progress reports are throttled separately for the UI and the database.
 */
using Polly;
using GalviRia.Common;
using GalviRia.Module.filetrans;
using GalviRia.Trasnfer.Args;
using GalviRia.Trasnfer.Exceptions;
using GalviRia.Trasnfer.Services;
using GalviRia.Util;
using PririVio.Model.DBModels;
using PririVio.Model.EventModels.Transfer;
using PririVio.Repository;
using PririVio.SeqNlog;
using PririVio.Utils.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PririVio.Model.Emun;

namespace GalviRia.Trasnfer.Tasks
{
	public class OssUploadTask : TransfeTaskBase
	{
		private readonly OssUploadService service;
		
		/// <summary>
		/// This property hides the base class's Authorization of the same name; every read and
		/// write in this class goes to this one.
		/// </summary>
		private OssAuthorization Authorization { get; set; }
		
		public UploadOssArgs OssArgs { get; set; }
		public UploadFrontEndFileArgs OriginalInfo { get; set; }

		public UploadLocalFileArgs UploadArgs { get; set; }

		public string FileName => UploadArgs?.FileName;

		/// <summary>
		/// Each task takes the next value of the shared static counter. Progress&lt;long&gt; runs
		/// ReportProgress on the synchronization context current at construction, or on the thread
		/// pool if there is none.
		/// </summary>
		private OssUploadTask(bool report = true)
		{
			Index = TransfeTaskBase.index++;
			service = new OssUploadService();
			TaskId = Guid.NewGuid();
			this.reportProgress = report;
			if (report)
			{
				progressReport = new Progress<long>(x => ReportProgress(x));
			}
		}

		public static OssUploadTask Create(UploadFrontEndFileArgs info)
		{
			Logger.Default.Debug("创建上传任务" + info.FileName + ",From " + info.FilePath);
			var task = new OssUploadTask(true)
			{
				fileType = (PririVio.Model.Emun.FileType)System.Convert.ToInt32(info.DocSource),
				OriginalInfo = info ?? throw new ArgumentNullException(nameof(info)),
				State = TransferState.None,
				UploadArgs = new UploadLocalFileArgs(),
			};
			task.UploadArgs.FilePath = info.FilePath;
			var file  = new Alphaleonis.Win32.Filesystem.FileInfo(task.UploadArgs.FilePath);
			// If the file is missing, TotalSize, FileSize, FileName and LastWriteTime keep their
			// defaults, and FileName stays null.
			if (file.Exists)
			{
				task.TotalSize = file.Length;
				task.UploadArgs.FileSize = file.Length;
				task.UploadArgs.FileName = info.FileName;
				task.UploadArgs.LastWriteTime = file.LastWriteTime;
			}
			return task;
		}


		internal override async Task StartAsync(Action finishedAction = null, Action breakAction = null)
		{
			try
			{
				State = TransferState.Ready;
				ReportState();
				// A fresh token source is made on each start, so a cancellation left over from an
				// earlier Stop doesn't cancel the restart.
				RefreshCts();
				var token = cts.Token;
				token.ThrowIfCancellationRequested();
				// The first policy is outermost and the last is innermost. RetryFromStartException
				// is retried up to 500 times, IOException up to 100 times, and the rest forever,
				// always 5 s apart. The State != None checks skip Wait reports once Stop has set
				// None.
				var uploadPolicy = Policy.Wrap(
					Policy.Handle<RetryFromStartException>().WaitAndRetry(500, retryAttempt => RetrySpan, onRetry: (ex, ctx, ts) => {
						if (State != TransferState.None)
						{
							Logger.Default.Error("上传任务" + FileName + " 即将清除缓存重新尝试", ex);
							ReportState(TransferState.Wait);
							RetryFromStart();
						}
					}),
				   Policy.Handle<RepeatException>().Or<System.Net.WebException>().OrInner<System.Net.WebException>().WaitAndRetryForever(
					  retryAttempt => RetrySpan, onRetry: (ex, ctx, ts) => {
						  // Only a message containing this exact text, a 403 response, clears the
						  // cached arguments; other web errors retry with the same credentials and
						  // upload id.
						  if (ex.Message.Contains("远程服务器返回错误: (403) 已禁止。"))
						  {
							  CleanOssArgs();
						  }

						  if (State != TransferState.None)
						  {
							  Logger.Default.Error("上传任务" + FileName + " 即将重试", ex);
							  ReportState(TransferState.Wait);
						  }
					  }),
				   Policy.Handle<System.IO.IOException>().OrInner<System.IO.IOException>().WaitAndRetry(100, retryAttempt => RetrySpan, onRetry: (ex, ctx, ts) => {
					   if (State != TransferState.None)
					   {
						   Logger.Default.Error("上传任务" + FileName + " 即将重试", ex);
						   ReportState(TransferState.Wait);
					   }
				   }),
				   Policy.Handle<Aliyun.OSS.Common.OssException>(x => x.ErrorCode == "NoSuchUpload").WaitAndRetryForever(
					  retryAttempt => RetrySpan, onRetry: (ex, ctx, ts) => {
						  if (State != TransferState.None)
						  {
							  Logger.Default.Error("上传任务" + FileName + " OSS异常" + (ex as Aliyun.OSS.Common.OssException).ErrorCode + " 即将清除Oss缓存后重试", ex);
							  CleanOssArgs();
						  }
					  }),
					 Policy.Handle<Aliyun.OSS.Common.OssException>(x => x.ErrorCode == "InvalidAccessKeyId" || x.ErrorCode == "AccessDenied" || x.ErrorCode.ToLower()== "securitytokenexpired").WaitAndRetryForever(
					  retryAttempt => RetrySpan, onRetry: (ex, ctx, ts) => {
						  if (State != TransferState.None)
						  {
							  Logger.Default.Error("上传任务" + FileName + " OSS异常" + (ex as Aliyun.OSS.Common.OssException).ErrorCode
								  + " RequestId:" + (ex as Aliyun.OSS.Common.OssException).RequestId + "即将清除Oss缓存后重试", ex);
							  CleanOssArgs();
						  }
					  }),

					  Policy.HandleInner<OperationCanceledException>().OrInner<TaskCanceledException>().Retry(onRetry: (ex, i) => {
						  throw ex;
					  })
				);
				// This delay is the only await and takes no token; everything after it runs
				// synchronously, including the sleeps between retries.
				await Task.Delay(1000);
				uploadPolicy.Execute(() => Upload(token));
				// Insert comes before delete, so a failure between the two leaves the task in both
				// tables rather than in neither.
				var entity = AutoMapper.Mapper.Map<FinishedItem>(this);
				TransfeFileDBExtension.GetRepository<FinishedItem>().Insert(entity);
				TransfeFileDBExtension.GetRepository<UploadItem>().Delete(x => x.TaskId == this.TaskId);
				finishedAction?.Invoke();
				EventHelper.GetEvent<UploadTaskFinishedEvent>().Publish(this.TaskId);
			}
			catch (TaskCanceledException ex)
			{
				// Stop cancels the token, which ends up here; the state goes back to None rather
				// than Failed.
				Logger.Default.Debug(FileName + " 上传过程中用户暂停,中断上传", ex);
				this.State = TransferState.None;
				ReportState();
			}
			catch(OperationCanceledException ex)
			{
				Logger.Default.Debug(FileName + " 上传过程中用户暂停,中断上传", ex);
				this.State = TransferState.None;
				ReportState();
			}
			catch (BreakException ex)
			{
				Logger.Default.Error(FileName + " 上传过程中发生" + ex.Desc1 + ",中断上传", ex);
				State = TransferState.Failed;
				ReportState(ex.Desc1, ex.Desc2);
			}
			catch (Aliyun.OSS.Common.OssException ex)
			{
				// Only OSS errors that no policy filter matched reach this catch, for example
				// RequestTimeTooSkewed, which gets its own message.
				Logger.Default.Error(FileName + " 上传过程中发生OSS异常,|CODE " + ex.ErrorCode + "|,中断上传", ex);
				var desc1 = "网络错误，请重试";
				switch (ex.ErrorCode)
				{
					case "RequestTimeTooSkewed":
						desc1 = "客户端本地时间和OSS服务器时间相差超过15分钟,请校正系统时间";
						break;
				}
				CleanOssArgs();
				State = TransferState.Failed;
				ReportState(desc1);
			}
			catch (AggregateException ex)
			{
				Logger.Default.Error(FileName + " 上传过程中发生未知异常,中断上传", ex);
				State = TransferState.Failed;
				ReportState("上传异常，请重新上传文件");
			}
			catch (Exception ex)
			{
				Logger.Default.Error(FileName + " 上传过程中发生未知异常,中断上传", ex);
				State = TransferState.Failed;
				ReportState("上传异常，请重新上传文件");
			}
			finally
			{
				
			}
			// This runs on every path, including success, where it follows finishedAction.
			breakAction?.Invoke();
		}

		/// <summary>
		/// Clearing all three forces Upload to fetch a new authorization, build a new client and
		/// get a new ObjectName and UploadId.
		/// </summary>
		private void CleanOssArgs()
		{
			OssArgs = null;
			Authorization = null;
			client = null;
		}

		private void RetryFromStart()
		{
			Authorization = null;
			OssArgs = null;
			client = null;
		}


		/// <summary>
		/// Every call sets State to Begin. The UI is notified at most every 200 ms and the database
		/// written at most every 5 s, and both always on the final byte, when transferd equals
		/// TotalSize. The MinValue start times make the first call do both.
		/// </summary>
		private void ReportProgress(long transferd)
		{
			this.TransferdSize = transferd;
			State = PririVio.Model.Emun.TransferState.Begin;
			if (reportProgress && ((DateTime.Now - lastPublishTime > UIUpdateSpan) || transferd == TotalSize))
			{
				lastPublishTime = DateTime.Now;
				EventHelper.GetEvent<UploadProgressEvent>().Publish(new PririVio.Model.EventModels.Transfer.TransferMessage(this.TaskId, this.TransferdSize, this.TotalSize, this.State));
			}
			if (reportProgress && ((DateTime.Now - lastRecordTime > DBUpdateSpan) || transferd == TotalSize))
			{
				lastRecordTime = DateTime.Now;
				var repoitory = TransfeFileDBExtension.GetRepository<UploadItem>();
				UploadItem entity = new UploadItem()
				{
					TaskId =this.TaskId,
				};
				// Attaching a stub that holds only TaskId and then setting the sizes limits the
				// update to these fields; UpdateAsync isn't awaited, so progress goes on without
				// waiting for the write.
				repoitory.Attach(entity);
				entity.TransferdSize = transferd;
				if (TotalSize != null)
				{
					entity.TotalSize = TotalSize.Value;
				}
				repoitory.UpdateAsync(entity).ConfigureAwait(false);
			}
		}

		internal override void ReportState( string desc1 = null, string desc2 = null)
		{
			if (reportProgress)
			{
				EventHelper.GetEvent<UploadProgressEvent>().Publish(new PririVio.Model.EventModels.Transfer.TransferMessage(this.TaskId, this.TransferdSize, this.TotalSize, this.State, desc1, desc2));
			}
		}

		/// <summary>
		/// A retry runs again from the top. Cached Authorization, client and OssArgs are reused
		/// unless a policy cleared them, so an upload can resume with the same UploadId.
		/// </summary>
		private void Upload(CancellationToken token)
		{
			HasFinishedTransferd = false;
			token.ThrowIfCancellationRequested();
			Logger.Default.Debug("开始上传任务" + FileName + " 存储路径:" + UploadArgs.FilePath);
			State = TransferState.Check;
			ReportState();
			token.ThrowIfCancellationRequested();
			service.VerifyUploadFileStatus(OriginalInfo);
			Logger.Default.Debug("上传任务" + FileName + " 预先检测通过");
			service.CalcAndCheck(UploadArgs,token);
			Logger.Default.Debug("上传任务" + FileName + " 本地检测通过");
			token.ThrowIfCancellationRequested();
			if (Authorization == null)
			{
				Authorization = authorizationService.GetAuthorization();
				Logger.Default.Debug("上传任务" + FileName + " 获取授权");
			}
			token.ThrowIfCancellationRequested();
			Logger.Default.Debug("上传任务" + FileName + " 服务端文件夹校验通过");
			// A non-empty entity id means the server already has a file with this MD5; the OSS
			// transfer is skipped and the id becomes the ObjectName for the callback.
			var entityId = service.Exists(OriginalInfo, UploadArgs.FileMd5);
			if (string.IsNullOrWhiteSpace(entityId))
			{
				token.ThrowIfCancellationRequested();
				if (client == null)
				{
					client = service.CreateClient(Authorization);
					Logger.Default.Debug("上传任务" + FileName + " 创建OssClient");
				}

				token.ThrowIfCancellationRequested();


				// An upload is resumed only when both ObjectName and UploadId are present;
				// otherwise a new multipart upload is started and recorded against TaskId.
				if (OssArgs == null
					|| string.IsNullOrWhiteSpace(OssArgs.ObjectName)
					|| string.IsNullOrWhiteSpace(OssArgs.UploadId))
					{
						OssArgs = service.GetOssArgs(client, Authorization, UploadArgs);
						
						service.UpdateUploadEntity(TaskId, OssArgs);
						Logger.Default.Debug("上传任务" + FileName + " 获取ObjectName:" + OssArgs.ObjectName + ",UploadId:" + OssArgs.UploadId);
					}


				bool exists;
				try
				{
					// The object already exists when an earlier attempt merged its parts but
					// failed before the callback. A NullReferenceException from the client is
					// turned into RepeatException so the forever-retry policy handles it.
					exists = client.DoesObjectExist(Authorization.BucketName, OssArgs.ObjectName);
				}
				catch (NullReferenceException)
				{
					throw new RepeatException("网络异常，引发了了ossclient的NullReferenceException");
				}
				if (!exists)
				{

					List<Aliyun.OSS.PartETag> response = null;
					token.ThrowIfCancellationRequested();
					// The whole token source is passed, not just the token; the call returns the
					// part ETags that the merge needs.
					response = service.UploadMultiPartAsync(client, UploadArgs, Authorization, OssArgs, progressReport, cts);
					Logger.Default.Debug("上传任务" + FileName + " 上传分片结束");
					token.ThrowIfCancellationRequested();
					service.MergeOssParts(client, Authorization, OssArgs, response);
					Logger.Default.Debug("上传任务" + FileName + " 合并分片成功");
				}
				else
				{
					Logger.Default.Debug("上传任务" + FileName + " 之前已完成合并分片");
				}
			}
			else
			{
				OssArgs = new UploadOssArgs();
				OssArgs.ObjectName = entityId;
			}
			token.ThrowIfCancellationRequested();
			// The flag turns true only after the file is on OSS or already on the server, just
			// before the callback.
			HasFinishedTransferd = true;
			// The callback's result replaces OriginalInfo.
			var result = service.CallbackOnFinished(OriginalInfo, Authorization, UploadArgs, OssArgs);
			OriginalInfo = result;
			Logger.Default.Debug("上传任务" + FileName + " 回调服务端完成");
		}

		/// <summary>
		/// OriginalInfo must be non-null; only Id and ProjectId tolerate null. docId repeats fileId
		/// and chatOrMsg is always 0.
		/// </summary>
		internal string GetLocationArgsJson()
		{
			LocationArgs args = new LocationArgs()
			{
				fileId = this.OriginalInfo?.Id?.ToString(),
				projectId = this.OriginalInfo?.ProjectId?.ToString(),
				source = this.OriginalInfo.DocSource,
				chatOrMsg = 0,
				fileName = this.OriginalInfo.FileName,
				orgId = this.OriginalInfo.userdata.orgId,
				userId = this.OriginalInfo.userdata.userId,
				docId = this.OriginalInfo?.Id?.ToString()
			};
			return Newtonsoft.Json.JsonConvert.SerializeObject(args);
		}
	}
}
