/*
 * Uploads one local file to object storage and then registers it with the document backend. The
 * constructor taking front-end args or new-version args wires the MultiPartUpload callbacks for
 * progress, resume size and the local-record lookup; only the front-end one also wires queue and
 * status events. UploadFile, or the new-version methods, hash the file, reuse an existing object
 * when the hash lookup returns a name, and otherwise run the chunked upload. The object name left
 * on MutiPartUpload and the hash in fileMd5 are then read by the insert, rename, crm and personal
 * calls, so those calls must run after an upload step. Progress events update _currentSize,
 * _percent and a per-second byte count, which a one-second timer turns into a speed string.
 */
using System;
using System.Threading;
using PririVio.Model;
using Newtonsoft.Json;
using GalviRia.Util;
using Alphaleonis.Win32.Filesystem;
using System.Windows.Forms;
using GalviRia.Common;
using GalviRia.Module.filetrans.Model;

using GalviRia.Module.filetrans.FileUpload;
using GalviRia.Trasnfer.Services;
using Logger = PririVio.SeqNlog.Logger;

namespace GalviRia.Module.filetrans
{
	/// <summary>
	/// An instance follows a single file through one upload. Each delegate this class invokes is
	/// checked for null first, so leaving one unset only skips that notification and does not fail
	/// the upload.
	/// </summary>
	class UploadFileInfoManager
	{
		/// <summary>
		/// The base that SetUploadProcess subtracts from each cumulative progress value to get the
		/// bytes new since the last event. setCurrentSize overwrites it when a transfer resumes,
		/// and GetProgress adds each increase to it.
		/// </summary>
		private long _currentSize = 0;//标记上传大小  
        /// <summary>
        /// Read once by the two args constructors. The path-only constructor leaves it at 0, which
        /// GetProgress treats as a finished file.
        /// </summary>
        private readonly long _fileSize = 0;

        public CancellationTokenSource CancelToken = new CancellationTokenSource();

        /// <summary>
        /// Owns the chunked transfer. Its ObjectName is what every registration request sends as
        /// the stored file path, so an upload or an instant-upload match must set it before any
        /// insert, rename or version call.
        /// </summary>
        public MultiPartUpload MutiPartUpload = new MultiPartUpload();

		/// <summary>
		/// Local path, set once by whichever constructor runs. It is used for hashing, the
		/// pre-upload checks and the path given to the queue callbacks.
		/// </summary>
		private readonly string filePath = null;

		public long FileSize{
			get{  return _fileSize; }
		}
		
		public string FilePath{
			get{ return filePath;}
		}		

        /// <summary>
        /// Starts as an empty default object. Only the front-end constructor replaces it, so in a
        /// new-version or path-only manager its fields hold defaults.
        /// </summary>
        public UploadFrontEndFileArgs UploadFrontEndFileArgs = new UploadFrontEndFileArgs();

        /// <summary>
        /// Starts as an empty default object and is replaced only by the new-version constructor.
        /// The new-version insert, rename and local-record methods all read this field.
        /// </summary>
        public UploadNewVersionFileArgs UploadNewVersionFileArgs = new UploadNewVersionFileArgs();

        /// <summary>
        /// Stays false until a registration reply sets it. InsertUploadNewVerRenameInfo and
        /// uploadDiskDocInfo both overwrite it on success, so it reflects only the latest reply.
        /// </summary>
        public bool IsAddToRecordList { get; set; } = false;

        /// <summary>
        /// Receives the whole-number percentage from SetProgress. This includes a single jump to
        /// 100 when the object already exists and no bytes are sent.
        /// </summary>
        public EventHandler<UploadFileProgressEventArgs> UploadProgressHandler;
        /// <summary>
        /// 上传中的流量
        /// </summary>
        public EventHandler<UploadFileSpeedEventArgs> UploadSpeedHandler;

        /// <summary>
        /// Carries the backend and local-database calls. The LoadTransRecordHandler property below
        /// reads and writes the handler stored on this helper, so a listener set here is the one
        /// the helper sees.
        /// </summary>
        private readonly UpdateDataBaseInfo updateDataBaseInfo = new UpdateDataBaseInfo();

        #region 更新记录列表传输记录流量信息
        /// <summary>
        /// 记录列表传输记录
        /// </summary>
        public EventHandler<LoadTransRecordEventArgs> LoadTransRecordHandler
        {
            get { return updateDataBaseInfo.LoadTransRecordHandler; }
            set { updateDataBaseInfo.LoadTransRecordHandler = value; }
        }
        #endregion

        /// <summary>
        /// Whole-number percentage. GetProgress recomputes it, or it is forced to 100 on an instant
        /// upload, and SetProgress reads it, so it must be updated before SetProgress runs.
        /// </summary>
        private int _percent = 0;

        #region 记录列表点击上传下载暂停出现的进度条流量信息
        /// <summary>
        /// Time of the previous progress event, moved forward by GetTimeSpan each time it runs.
        /// </summary>
        DateTime _lastTime;

        /// <summary>
        /// Latest speed text written by the timer tick and reused by SetSpeed. It is null until the
        /// first tick that follows some progress.
        /// </summary>
        string _speedStr;
        #endregion

        /// <summary>
        /// Starts at NoException. CheckUploadFileStatus and the missing-file handler in UploadFile
        /// overwrite it, and the value is then sent with the status event.
        /// </summary>
        public FileUploadStatus UploadStatus = FileUploadStatus.NoException;

        #region 上传文件状态事件
        /// <summary>
        /// Raised with the status enum and its description text, through
        /// triggerUploadFileStatusEventHandler.
        /// </summary>
        public EventHandler<UploadFileSatusEventArgs> UploadFileStatusHandler;
        #endregion

        #region  事件

        #region 上传成功之后，更新前端对应数据
        /// <summary>
        /// 更新前端对应数据
        /// </summary>
        public EventHandler<UpdateFrontEndPageEventArgs> UpdateFrontEndPageHander;
        #endregion
        #endregion

        public DataGridViewRow DataGridViewRow;

        /// <summary>
        /// Fixed tag. It is exposed through UploadType and written into the local transfer record
        /// by InsertFileUploadTransLocalDataBase.
        /// </summary>
        readonly string uploadType = "upload";

        /// <summary>
        /// 触发加入队列
        /// </summary>
        public Action<FileUploadInfo> AddFileUploadInfoToQueue;

        public Action<FileUploadInfo> UpdateFileUploadInfoProcessToQueue;

        /// <summary>
        /// Invoked through triggerCompletedFileUploadInfoToQueue, with FilePath set to this
        /// manager's path first.
        /// </summary>
        public Action<FileUploadInfo> CompletedFileUploadInfoToQueue;

        /// <summary>
        /// Holds the default DateTime until SetSpeed first reports. The gap from that default is
        /// huge, so the first SetSpeed call always passes the one-second gate.
        /// </summary>
        DateTime lastReportSpeedTime;

        public string UploadType
        {
            get
            {
                return uploadType;
            }
        }

        /// <summary>
        /// Set by each progress event and cleared by the timer tick. A second with no progress
        /// therefore sends no speed report, and listeners keep showing the last speed.
        /// </summary>
        bool updateByteData = false;

        /// <summary>
        /// Content hash, set by UploadFile or by the new-version methods before the transfer. The
        /// file insert, the personal upload and the add-version calls read it, so it must be filled
        /// before any of them run.
        /// </summary>
        public string fileMd5;

        /// <summary>
        /// Hash of the content hash joined with the path hash. It is handed to the multipart upload
        /// as the key for this file at this path.
        /// </summary>
        private string fileMd5_LocalPath;

        /// <summary>
        /// Bytes received since the last timer tick. SetUploadProcess adds to it and dowork clears
        /// it after reporting.
        /// </summary>
        long currentTransferred = 0;
        /// <summary>
        /// One-second timer that produces speed reports. Only the front-end constructor attaches
        /// dowork and starts it.
        /// </summary>
        readonly System.Timers.Timer t = new System.Timers.Timer(1000);

		/// <summary>
		/// Wires only the local-record lookup. No progress, resume-size, queue or status callbacks
		/// are attached, and _fileSize stays 0, so chunk progress from this form raises no events.
		/// </summary>
		public UploadFileInfoManager(string Path)
		{
            MutiPartUpload.SelectLocalDBUploadFileInfoHandler += selectLocalDBUploadFileInfo;
			this.filePath = Path;
		}

        /// <summary>
        /// This constructor does not start the speed timer or wire the queue and status callbacks,
        /// so a new-version upload gets progress events but no speed, queue or status events.
        /// </summary>
        public UploadFileInfoManager(UploadNewVersionFileArgs newVersionFileArgs)
        {
            this.UploadNewVersionFileArgs = newVersionFileArgs;
            MutiPartUpload.SelectLocalDBUploadFileInfoHandler += selectLocalDBUploadFileInfo;
            MutiPartUpload.SetCurrentSize += setCurrentSize;
            MutiPartUpload.ReprortProcess += SetUploadProcess;
            this.filePath = newVersionFileArgs.FilePath;
            // Without this size GetProgress would see 0 and report 100 on every progress event;
            // with it, the percentage follows the bytes sent.
            _fileSize = Doc.GetFileSize(newVersionFileArgs.FilePath);
        }

        /// <summary>
        /// The speed timer starts at once and keeps firing every second until Stoptime is called,
        /// even after the upload ends.
        /// </summary>
        public UploadFileInfoManager(UploadFrontEndFileArgs frontEndFileArgs)
        {
            MutiPartUpload.ReprortProcess += SetUploadProcess;
            MutiPartUpload.SetCurrentSize += setCurrentSize;
            MutiPartUpload.SelectLocalDBUploadFileInfoHandler += selectLocalDBUploadFileInfo;
            MutiPartUpload.AddFileUploadInfoToQueue += TriggerAddFileUploadInfoToQueue;
            // Status changes reported by the transfer go through the same handler the pre-upload
            // checks use, so listeners see both kinds on one event.
            MutiPartUpload.UpdateUploadState += triggerUploadFileStatusEventHandler;
            MutiPartUpload.CompletedFileUploadInfoToQueue += triggerCompletedFileUploadInfoToQueue;
            this.UploadFrontEndFileArgs = frontEndFileArgs;
            _fileSize = Doc.GetFileSize(frontEndFileArgs.FilePath);
            // The size is read when the object is built; if the file changes later, the stored
            // size differs from the bytes uploaded.
            this.UploadFrontEndFileArgs.FileSize = _fileSize.ToString();
            filePath = frontEndFileArgs.FilePath;

            t.Elapsed += dowork;
            t.AutoReset = true;
            // Starts ticking at once, before any upload begins. Ticks that arrive before the first
            // progress event do nothing, because updateByteData is still false.
            t.Enabled =true;
        }

        /// <summary>
        /// Timer callback, run on a thread-pool thread once a second. It reports only when progress
        /// arrived since the last tick; currentTransferred holds the bytes of that second, so the
        /// speed divides by 1. For example, 2097152 bytes in one tick gives "2MB/s".
        /// </summary>
        public void dowork(object source, System.Timers.ElapsedEventArgs e)
        {
            if (updateByteData)
            {
                _speedStr = GetSpeed(1, currentTransferred);
                if (UploadSpeedHandler!=null)
                {
                    UploadSpeedHandler(this,new UploadFileSpeedEventArgs() { Speed=_speedStr});
                }
                // Reset only after reporting, so bytes counted in one second are never counted
                // again in the next.
                currentTransferred = 0;
                updateByteData = false;
            }
        }

        /// <summary>
        /// The multipart upload sets the already uploaded size when it resumes, so later progress
        /// increases count only new bytes and the percentage starts from the resumed point.
        /// </summary>
        private void setCurrentSize(long uploadedSize)
        {
            _currentSize = uploadedSize;
        }

		/// <summary>
		/// Both queue callbacks set FilePath first, so listeners always get the local path this
		/// manager was built with.
		/// </summary>
		private void triggerCompletedFileUploadInfoToQueue(FileUploadInfo fileUploadInfo)
		{
            fileUploadInfo.FilePath = FilePath;
            if (CompletedFileUploadInfoToQueue!=null)
            {
                CompletedFileUploadInfoToQueue(fileUploadInfo);
            }
        }

		/// <summary>
		/// Handler for the multipart upload's add-to-queue callback. It works the same way as
		/// triggerCompletedFileUploadInfoToQueue but is public.
		/// </summary>
		public void TriggerAddFileUploadInfoToQueue(FileUploadInfo fileUploadInfo)
        {
			fileUploadInfo.FilePath = this.filePath;
            if (AddFileUploadInfoToQueue!=null)
            {
                AddFileUploadInfoToQueue(fileUploadInfo);
            }
		}

        #region 上传新版本的文件
        /// <summary>
        /// DocSource 8 records the new version through the personal add-version call; every other
        /// source goes through the insert and rename calls.
        /// </summary>
        public void UploadNewVersionFile()
        {
            // The whole file is hashed before any transfer. The hash drives the existence lookup
            // and is later sent as the document's hashcode.
            fileMd5 = HashFileUtil.HashFile(this.UploadNewVersionFileArgs.FilePath, HashFileUtil.Md5Type);
            var localPath = ToolUtils.MD5Encode(this.UploadNewVersionFileArgs.FilePath);
            // Same key derivation as UploadFile. A new-version transfer and a front-end transfer
            // of the same content at the same path therefore share one key.
            fileMd5_LocalPath = ToolUtils.MD5Encode(fileMd5 + localPath);

            bool result = false;
            // A non-empty name means storage already holds this content for the user in userdata.
            // In that case the transfer is skipped.
            string objectName = MutiPartUpload.FileIsExists(fileMd5, UploadNewVersionFileArgs.userdata);

            // Stored as text on UploadData. addVersion converts it back to a number for docSize.
            this.UploadNewVersionFileArgs.UploadData.docSize = Doc.GetFileSize(this.UploadNewVersionFileArgs.FilePath).ToString();

            if (string.IsNullOrEmpty(objectName))
            {
                // .Result blocks until the asynchronous upload finishes. Nothing here catches a
                // failure from it, so an exception reaches the caller, wrapped in an
                // AggregateException.
                result = MutiPartUpload.UploadMultipartCos(this.UploadNewVersionFileArgs.FilePath, fileMd5_LocalPath, fileMd5, UploadNewVersionFileArgs.userdata).Result;
                // On cancel, nothing is registered with the backend.
                if (MutiPartUpload.IsCancel)
                    return;
            }
            else
            {
                //进度条置满
                _percent = 100;
                // Listeners get a single 100 percent event in place of chunk progress when the
                // object already exists.
                SetProgress();
                // The registration calls below read ObjectName, so the existing object's name must
                // be stored before they run.
                MutiPartUpload.ObjectName = objectName;
                result = true;
            }

            // When the transfer reports false, no backend call is made and nothing tells the
            // caller.
            if (result)
            {
                if (this.UploadNewVersionFileArgs.UploadData.DocSource.Equals(8))
                {
                    addVersion(UploadNewVersionFileArgs, fileMd5);
                }
                else
                    InsertDB(MutiPartUpload.ObjectName);
            }
        }
        #endregion

        #region 上传新版本的文件，上传完后执行成功后执行解锁
        /// <summary>
        /// 上传新版本文件，并且解锁
        /// </summary>
        /// <returns></returns>
        public bool UploadNewVersionFileAndUnlock()
        {
            // Unlike UploadNewVersionFile, this has no instant-upload lookup and no cancel check.
            // It always sends the bytes and then inserts and unlocks, returning true only when the
            // upload, the insert and the unlock all succeed.
            fileMd5 = HashFileUtil.HashFile(this.UploadNewVersionFileArgs.FilePath, HashFileUtil.Md5Type);
            var localPath = ToolUtils.MD5Encode(this.UploadNewVersionFileArgs.FilePath);
            fileMd5_LocalPath = ToolUtils.MD5Encode(fileMd5 + localPath);

            bool result = MutiPartUpload.UploadMultipartCos(this.UploadNewVersionFileArgs.FilePath, fileMd5_LocalPath, fileMd5, UploadNewVersionFileArgs.userdata).Result;
            if (result)
            {
                Logger.Default.Debug("上传新版本文件到Oss成功" + filePath);
                // The insert and unlock use the object name the transfer left on MutiPartUpload.
                result = InsertDBUnlock(MutiPartUpload.ObjectName);
                if (result)
                {
                    Logger.Default.Debug("上传新版本解锁成功" + filePath);

                    return result;
                }
            }
            return false;
        }


        /// <summary>
        /// The rfsId returned by the insert call becomes the uploadId of the rename and unlock
        /// request, so the insert must succeed first.
        /// </summary>
        public bool InsertDBUnlock(string objectName)
        {
            string fileId = string.Empty;
            string rfsId = string.Empty;
            bool result = InsertFileInfoDatabaseBaseUploadNewVer(ref fileId, ref rfsId, fileMd5);
            if (!result)
            {
                return result;
            }
            result = UpdateFileVersionAndUnlock(rfsId, objectName);
            if (result)
            {
                return result ;
            }
            return false;
        }
        /// <summary>
        /// 先根据rfsId调用后台将前置机已上传的文件移到相应文件表中，同时在file_transes表中将相应ref_trans_file的id字段更新为docid
        /// </summary>
        /// <param name="uploadId"></param>
        /// <param name="objectName"></param>
        public bool UpdateFileVersionAndUnlock(string uploadId, string objectName)
        {
            string url = string.Empty;
            bool res = true;
            UploadNewVerRenameRequestArgs uploadNewVerRenameRequestArgs = getUploadNewRenameAndUnlockRequestArgs(this.UploadNewVersionFileArgs, ref url, uploadId, objectName);
            // Success comes from the ref flag the call sets, not from its return value.
            var result = updateDataBaseInfo.InsertUploadNewVerRenameInfoAndUnlock(uploadNewVerRenameRequestArgs, url, ref res);
            return res;
        }
        /// <summary>
        /// Builds the rename-and-unlock request from the given new-version args and writes the
        /// endpoint into url. The file size is read from disk again, not taken from docSize, and
        /// userdata comes from this instance's field, not from the parameter.
        /// </summary>
        public UploadNewVerRenameRequestArgs getUploadNewRenameAndUnlockRequestArgs(UploadNewVersionFileArgs uploadNewVersionFileArgs, ref string url, string uploadId, string objectName)
        {
            UploadNewVerRenameRequestDataArgs data = new UploadNewVerRenameRequestDataArgs();
            data.FileId = uploadNewVersionFileArgs.UploadData.DocId.ToString();
            // Id is copied only when present, so the request keeps its own default otherwise.
            if(uploadNewVersionFileArgs.UploadData.Id != null)
            {
                data.Id = uploadNewVersionFileArgs.UploadData.Id.ToString();
            }
            data.FileName = uploadNewVersionFileArgs.UploadData.DocName;
            data.FileSize = Doc.GetFileSize(uploadNewVersionFileArgs.FilePath).ToString();
            data.ProjId = uploadNewVersionFileArgs.UploadData.ProjectId.ToString();
            data.UploadId = uploadId;
            data.UpdateBy = uploadNewVersionFileArgs.userdata.userId.ToString();
            // A version upload always sends "0" as UploadFileDir.
            data.UploadFileDir = "0";
            data.DocSource = uploadNewVersionFileArgs.UploadData.DocSource.ToString();
            data.ObjectName = objectName;
            data.logType = uploadNewVersionFileArgs.UploadData.logType;
            data.editorType = uploadNewVersionFileArgs.UploadData.editorType;
            data.xbType = uploadNewVersionFileArgs.UploadData.xbType;
            UploadNewVerRenameRequestArgs uploadNewVerRenameRequestArgs = new UploadNewVerRenameRequestArgs
            {
                UserId = uploadNewVersionFileArgs.userdata.userId.ToString(),
                Token = uploadNewVersionFileArgs.Token,
                ProjectName = uploadNewVersionFileArgs.ProjectName,
                ProjectId = uploadNewVersionFileArgs.userdata.projectId.ToString(),
                PaperFlag = uploadNewVersionFileArgs.PaperFlag.ToString(),
                SourceName = uploadNewVersionFileArgs.SourceName,
                userdata = UploadNewVersionFileArgs.userdata,
                NewVerRenameRequestDataArgs = data
            };
            url = ConstOperation.DOC_URL;
            // Only sources 0, 1 and 2 add an endpoint; any other source leaves url as the bare
            // DOC_URL.
            if (uploadNewVersionFileArgs.UploadData.DocSource==0)
            {
                url += ConstOperation.Doc_Add_Doc_VersionAndUnlock;
            }
            if (uploadNewVersionFileArgs.UploadData.DocSource == 1)
            {
                url += ConstOperation.Doc_Add_Paper_VersionAndUnlock;
            }
            if (uploadNewVersionFileArgs.UploadData.DocSource == 2)
            {
                url += ConstOperation.Doc_Add_Crm_VersionAndUnlock;
            }

            return uploadNewVerRenameRequestArgs;
        }
        #endregion

        #region 把文件信息插入数据库（新的版本）
        /// <summary>
        /// Follows the same insert-then-rename order as InsertDBUnlock but calls the version
        /// endpoints without unlock. The outcome of either step is not returned.
        /// </summary>
        public  void InsertDB(string objectName)
        {
            string fileId = string.Empty;
            string rfsId = string.Empty;
            bool result = InsertFileInfoDatabaseBaseUploadNewVer(ref fileId, ref rfsId, fileMd5);
            if (!result)
                return;
            result = UpdateFileVersion(rfsId, objectName);
        }
        #endregion
        /// <summary>
        ///  更新访问的objectName 
        /// </summary>
        private void UpdateObjectNameUploadID(FileUploadInfo fileUploadInfo, UserDataInfo info)
        {
            // A stored record that has both an object name and an upload id restores the earlier
            // multipart session. Anything less, including no record at all, hands the choice to
            // MutiPartUpload.UpdateObjectName with the path and user info.
            if (fileUploadInfo != null && fileUploadInfo.ObjectName != null && fileUploadInfo.UploadId !=null)
            {
                MutiPartUpload.ObjectName = fileUploadInfo.ObjectName;
                MutiPartUpload.UploadId = fileUploadInfo.UploadId;
            }
            else
            {
                MutiPartUpload.UpdateObjectName(filePath, info);
            }
        }

        /// <summary>
        /// 查询本地sqlite 查看文件是否上传
        /// </summary>
        /// <param name="fileMd5"></param>
        private void selectLocalDBUploadFileInfo(string fileMd5, UserDataInfo info)
        {
            // MutiPartUpload calls this with a hash when it needs to know whether this file was
            // uploaded before. The lookup reads the local transfer records.
            FileUploadInfo fileUploadInfo = UpdateDataBaseInfo.SelectLocalDBFileUploadInfo(fileMd5);
            UpdateObjectNameUploadID(fileUploadInfo, info);
            
        }

        /// <summary>
		/// 设置上传进度 完成的字节数
		/// </summary>
		private void SetUploadProcess(object sender, FileUploadProgressEventArgs args)
		{
            // Tells the next timer tick that bytes arrived, so it will report a speed.
            updateByteData = true;
            // args.Completed is cumulative, so the increase is the difference from the last known
            // size. For example, 5242880 completed after 3145728 gives 2097152. GetProgress then
            // adds that to _currentSize, which makes it equal args.Completed again.
            var increaseBytes = args.Completed - _currentSize;
            // Accumulates the bytes of the current second. The timer divides this by 1 and then
            // clears it.
            currentTransferred += increaseBytes;
            // Must come before SetProgress, which reads the _percent this call recomputes.
            GetProgress(increaseBytes);
            SetProgress();
      
            GetTimeSpan();
        }

		/// <summary>
		/// timeSpan is in seconds; the value is scaled to B/s, KB/s or MB/s with up to two
		/// decimals. For example, 1536 bytes over 1 second gives "1.5KB/s".
		/// </summary>
		private string GetSpeed(double timeSpan, long increaseNums)
		{
			// The local copy hides the field of the same name, so this method never changes the
			// per-second counter.
			long currentTransferred = increaseNums;
			var speedRound = currentTransferred / timeSpan;
			var unitstring = string.Empty;
			// The bands are half-open. For example 1023 bytes over 1 second gives "1023B/s", 1024
			// gives "1KB/s", and 1048576 gives "1MB/s".
			if (speedRound < 1024)
			{
				unitstring = "B/s";
			}
			else if (speedRound >= 1024 && speedRound < 1024 * 1024)
			{
				unitstring = "KB/s";
				speedRound = speedRound / 1024;
			}
			else if (speedRound >= 1024 * 1024)
			{
				unitstring = "MB/s";
				speedRound = speedRound / 1024 / 1024;
			}
			// The format "0.##" drops trailing zeros and rounds to two places, so 2.0 prints "2"
			// and 1.456 prints "1.46".
			string speedRoundTemp = speedRound.ToString("0.##");
			speedRoundTemp = string.Format("{0}{1}", speedRoundTemp, unitstring);

			return speedRoundTemp;
		}
		/// <summary>  
		/// 获得上传进度(字段)  
		/// </summary>  

		private int GetProgress(long partIncrementBytes)
		{
			// The addition is made under a lock on this instance. The percentage is then worked
			// out from the updated total.
			lock (this)
			{
				_currentSize += partIncrementBytes;
			}
			// An empty file counts as 100% so the percentage never divides by zero.
			float fpercent = _fileSize == 0 ? 1 : (float)_currentSize / _fileSize;
			// For example 3145728 of 10485760 bytes gives 0.3 and _percent 30. Convert.ToInt32
			// rounds to the nearest whole number, so 29.6 becomes 30, not 29.
			_percent = Convert.ToInt32(fpercent * 100);
			return _percent;
		}

		/// <summary>
		/// 设置上传进度
		/// </summary>
		private void SetProgress()
		{
			// Sends whatever _percent holds now, so callers must update _percent before calling
			// this.
			if (UploadProgressHandler!=null)
			{
                UploadProgressHandler(this, new UploadFileProgressEventArgs { percent = _percent });
			}
		}
		/// <summary>
		/// Returns the seconds since the previous call and moves the mark forward. The first call
		/// measures from the default DateTime and returns a very large span.
		/// </summary>
		private double GetTimeSpan()
		{
			DateTime currTime = DateTime.Now;
			TimeSpan ts = currTime - _lastTime;
			double timeSpan = ts.TotalSeconds;
			_lastTime = currTime;
			return timeSpan;
		}

        /// <summary>
        /// Reports at most once per second and reuses the last speed string from the timer, without
        /// working it out again.
        /// </summary>
        public void SetSpeed()
		{
			DateTime currTime = DateTime.Now;
			TimeSpan ts = currTime - lastReportSpeedTime;
			double timeSpan = ts.TotalSeconds;
			if (timeSpan < 1)//高于1秒则上报。
			{
				return;
			}
			// The mark moves only when a report goes out, so calls made within a second of the
			// last report are dropped.
			lastReportSpeedTime = currTime;
			if (UploadSpeedHandler!=null)
			{
				UploadSpeedHandler(this, new UploadFileSpeedEventArgs { Speed = _speedStr });
			}
		}

        #region 获取插入文件数据接口参数
        /// <summary>
        /// Builds the file insert request from the front-end args. FilePath carries the storage
        /// object name, not the local path, and FileSize is the size read at construction.
        /// ValidateName is always sent as "False".
        /// </summary>
        public InsertFileInfoArgs getInsertFileInfoArgs(string fileHashCode)
        {
            return new InsertFileInfoArgs
            {
                UserId = UploadFrontEndFileArgs.userdata.userId,
                Token = ConstOperation.ParaTokenValue,
                LoginType = ConstOperation.loginType,
                ProjectId = UploadFrontEndFileArgs.userdata.projectId,
                userdata = UploadFrontEndFileArgs.userdata,
                InsertFileInfoData = new InsertFileInfoData
                {
                    ProjectId = UploadFrontEndFileArgs.userdata.projectId,
                    FileName = UploadFrontEndFileArgs.FileName,
                    FilePath = MutiPartUpload.ObjectName,
                    FileSize = FileSize.ToString(),
                    FileDesc = string.Empty,
                    CreateBy = UploadFrontEndFileArgs.userdata.userId,
                    UpdateBy = UploadFrontEndFileArgs.userdata.userId,
                    DocSource =UploadFrontEndFileArgs.DocSource,
                    ValidateName = false.ToString(),
                    FileHashcode = fileHashCode,
                    xbType=Convert.ToInt32(UploadFrontEndFileArgs.xbType)
                }
            };
        }
        #endregion

        #region 获取插入文件数据接口参数
        /// <summary>
        /// Same request shape for a new version. Name, source and xbType come from UploadData,
        /// FileSize is this instance's size, and userdata is read from the instance field, not from
        /// the parameter.
        /// </summary>
        public InsertFileInfoArgs getInsertFileInfoArgs(UploadNewVersionFileArgs  uploadNewVersionFileArgs, string fileHashCode)
        {
            return new InsertFileInfoArgs
            {
                UserId = uploadNewVersionFileArgs.userdata.userId,
                Token = ConstOperation.ParaTokenValue,
                LoginType = ConstOperation.loginType,
                ProjectId = uploadNewVersionFileArgs.userdata.projectId.ToString(),
                userdata = UploadNewVersionFileArgs.userdata,
                InsertFileInfoData = new InsertFileInfoData
                {
                    ProjectId = uploadNewVersionFileArgs.userdata.projectId.ToString(),
                    FileName = uploadNewVersionFileArgs.UploadData.DocName,
                    FilePath = MutiPartUpload.ObjectName,
                    FileSize = FileSize.ToString(),
                    FileDesc = string.Empty,
                    CreateBy = uploadNewVersionFileArgs.userdata.userId,
                    UpdateBy = uploadNewVersionFileArgs.userdata.userId,
                    DocSource = uploadNewVersionFileArgs.UploadData.DocSource.ToString(),
                    ValidateName = false.ToString(),
                    FileHashcode = fileHashCode,
                    xbType=uploadNewVersionFileArgs.UploadData.xbType
                }
            };
        }
        #endregion

        #region 获取调用后台重命名的接口一些参数
        /// <summary>
        /// Builds the rename request for a front-end upload. The rfsId from the insert becomes
        /// UploadIdRename, the endpoint is chosen by DocSource, and the file size is read from disk
        /// again and written back into UploadFrontEndFileArgs.FileSize.
        /// </summary>
        public UploadNewVerRenameRequestArgs getUploadNewRenameRequestArgs(string rfsId, ref string url, string fileId, string objectName, string fileDir = "")
        {
             UploadNewVerRenameRequestDataArgs data = new UploadNewVerRenameRequestDataArgs();
            data.FileName = UploadFrontEndFileArgs.FileName;
            data.UpdateBy = UploadFrontEndFileArgs.userdata.userId;
            data.UploadDir = UploadFrontEndFileArgs.UploadDir;
            data.DocSource = UploadFrontEndFileArgs.DocSource;
            var doc_source = data.DocSource.ToString();
            // int.Parse throws when DocSource is not numeric, so this builder fails before any
            // request is made.
            int iDocSource = int.Parse(doc_source);
            url = ConstOperation.DOC_URL;
            data.ProjectId = UploadFrontEndFileArgs.userdata.projectId;

            data.UploadIdRename = rfsId;

            data.FileId = fileId;

            // Front-end uploads always register as FileType "0".
            data.FileType = "0";

            UploadFrontEndFileArgs.FileSize = Doc.GetFileSize(UploadFrontEndFileArgs.FilePath).ToString();

            data.FileSize = UploadFrontEndFileArgs.FileSize;
            data.ParentId = UploadFrontEndFileArgs.ParentId;
            data.ObjectName = objectName;
            data.xbType = Convert.ToInt32(UploadFrontEndFileArgs.xbType);
            // A null directory turns into "" so the string calls below do not throw.
            fileDir = string.IsNullOrEmpty(fileDir) ? "" : fileDir;
            
            // Removes "/FileName" from the directory path, leaving the parent folder as FileDir.
            if (!data.FileName.Equals(fileDir) || !(fileDir.IndexOf("/") == -1))
            {
                // For example "docs/q1/report.docx" with FileName "report.docx" gives "docs/q1",
                // and an empty fileDir stays "". FileDir is left unassigned only when fileDir
                // equals the file name and has no slash.
                data.FileDir = fileDir.Replace("/" + data.FileName, "");


            }
            // Source 0 goes to the project-folder endpoint; every other source goes to the
            // paper-folder endpoint.
            url = url + (iDocSource == 0 ? ConstOperation.ProjectDir_Insert_urlweb : ConstOperation.PaperDir_Insert_urlweb);

            UploadNewVerRenameRequestArgs uploadNewVerRenameRequestArgs = new UploadNewVerRenameRequestArgs
            {
                UserId = UploadFrontEndFileArgs.userdata.userId,
                Token = UploadFrontEndFileArgs.Token,
                ProjectName = UploadFrontEndFileArgs.ProjectName,
                ProjectId = UploadFrontEndFileArgs.userdata.projectId,
                PaperFlag = UploadFrontEndFileArgs.PaperFlag,
                SourceName = UploadFrontEndFileArgs.SourceName,
                userdata = UploadFrontEndFileArgs.userdata,
                NewVerRenameRequestDataArgs = data
            };
            return uploadNewVerRenameRequestArgs;
        }
        #endregion

        #region 上传代码缩减版
        /// <summary>
        /// Counterpart of getUploadNewRenameAndUnlockRequestArgs for the plain version endpoints.
        /// It fills the same fields except editorType.
        /// </summary>
        public UploadNewVerRenameRequestArgs getUploadNewRenameRequestArgs(UploadNewVersionFileArgs uploadNewVersionFileArgs, ref string url, string uploadId, string objectName)

        {
            UploadNewVerRenameRequestDataArgs data = new UploadNewVerRenameRequestDataArgs();
            data.FileId = uploadNewVersionFileArgs.UploadData.DocId.ToString();
            if (uploadNewVersionFileArgs.UploadData.Id != null)
            {
                data.Id = uploadNewVersionFileArgs.UploadData.Id.ToString();
            }
            data.FileName = uploadNewVersionFileArgs.UploadData.DocName;
            data.FileSize = Doc.GetFileSize(uploadNewVersionFileArgs.FilePath).ToString();
            data.ProjId = uploadNewVersionFileArgs.UploadData.ProjectId.ToString();
            data.UploadId = uploadId;
            data.UpdateBy = uploadNewVersionFileArgs.userdata.userId.ToString();
            data.UploadFileDir = "0";
            data.DocSource = uploadNewVersionFileArgs.UploadData.DocSource.ToString();
            data.ObjectName = objectName;
            data.logType =uploadNewVersionFileArgs.UploadData.logType;
            data.xbType = uploadNewVersionFileArgs.UploadData.xbType;
            UploadNewVerRenameRequestArgs uploadNewVerRenameRequestArgs = new UploadNewVerRenameRequestArgs
            {
                UserId = uploadNewVersionFileArgs.userdata.userId.ToString(),
                Token = uploadNewVersionFileArgs.Token,
                ProjectName = uploadNewVersionFileArgs.ProjectName,
                ProjectId = uploadNewVersionFileArgs.userdata.projectId.ToString(),
                PaperFlag = uploadNewVersionFileArgs.PaperFlag.ToString(),
                SourceName = uploadNewVersionFileArgs.SourceName,
                userdata = UploadNewVersionFileArgs.userdata,
                NewVerRenameRequestDataArgs = data
            };
            url = ConstOperation.DOC_URL;
            // Any source other than 0 or 1 falls to the crm version endpoint.
            if (uploadNewVersionFileArgs.UploadData.DocSource == 0)
                url += ConstOperation.Doc_Add_Doc_Version;
           else if (uploadNewVersionFileArgs.UploadData.DocSource == 1)
                url += ConstOperation.Doc_Add_Paper_Version;
           else
                url += ConstOperation.Doc_Add_Crm_Version;

            return uploadNewVerRenameRequestArgs;
        }
        #endregion

        #region 上传后，刷新前端的数据
        /// <summary>
        /// 上传后，刷新前端的数据
        /// </summary>
        /// <param name="datas"></param>
        private void triggerUpdateFrontEndPageHander(string datas, string parentId, string docSource, string projectId)
        {
            // Sends the reply's data block together with the parent folder, source and project id
            // to the page listener.
            if (UpdateFrontEndPageHander != null)
            {
                UpdateFrontEndPageHander(this, new UpdateFrontEndPageEventArgs{Datas=datas, ParentId= parentId, DocSource = docSource, ProjectId= projectId});
            }
        }
        #endregion

        #region 调用后台，更新文件表信息(项目文档，公共文件库，个人文件库)
        /// <summary>
        /// 调用后台，更新文件表信息(项目文档，个人文件库)
        /// </summary>
        /// <param name="rfsId"></param>
        /// <param name="fileId"></param>
        /// <returns></returns>
        public GalviRia.Trasnfer.Services.OssUploadService.Result InsertUploadNewVerRenameInfo(string rfsId, string fileId, string objectName, string uploadWay, string fileDir = "")
        {
            string url = string.Empty;
            UploadNewVerRenameRequestArgs uploadNewVerRenameRequestArgs = getUploadNewRenameRequestArgs(rfsId, ref url, fileId, objectName, fileDir);
            // The caller's uploadWay is copied into the request data. Further down, the reply's
            // own uploadWay overwrites the local variable.
            if(uploadNewVerRenameRequestArgs!=null && uploadNewVerRenameRequestArgs.NewVerRenameRequestDataArgs!=null)
                uploadNewVerRenameRequestArgs.NewVerRenameRequestDataArgs.uploadWay = uploadWay;
            var result = updateDataBaseInfo.InsertUploadNewVerRenameInfo(uploadNewVerRenameRequestArgs, url);
            if (result.State)
            {
                // Every field read below comes from the datas block of the reply, not from the top
                // level.
                var datas = ToolUtils.getJson(result.Msg, ConstOperation.KeyOfDatas);
                var fileBusinessInfo= this.UploadFrontEndFileArgs.FileBusinessInfos;

                // A business id already set on the front-end args takes priority over the id the
                // server returns.
                var docId = (fileBusinessInfo != null && !string.IsNullOrWhiteSpace(fileBusinessInfo.Id))
                    ? fileBusinessInfo.Id
                    : ToolUtils.getJson(datas, "id");
                var docName = ToolUtils.getJson(datas,"docName");
                if(!string.IsNullOrEmpty(docName)){
                    // A name returned by the server replaces the local one, so later requests and
                    // listeners use the server's name.
                    UploadFrontEndFileArgs.FileName = docName;
                }
                
                // Stored back on the args so callers can read the registered document id once this
                // method returns.
                UploadFrontEndFileArgs.Id = docId;
                uploadWay = ToolUtils.getJson(datas, "uploadWay");
                var uploadWayIsSuccess = ToolUtils.getJson(datas, "uploadWayIsSuccess");
                // The page is refreshed when uploadWay is "1" with uploadWayIsSuccess false, and
                // whenever uploadWayIsSuccess is true. If both hold, the page would be refreshed
                // twice, but they cannot both hold.
                if (uploadWay.Equals("1") && uploadWayIsSuccess.ToLower() == "false")
                {
                    //上传成功资源管理框触发刷新数据
                   
                    triggerUpdateFrontEndPageHander(datas, this.UploadFrontEndFileArgs.ParentId, this.UploadFrontEndFileArgs.DocSource, this.UploadFrontEndFileArgs.userdata.projectId);
                   
                }
                if (uploadWayIsSuccess.ToLower() == "true")
                {
                    //上传成功资源管理框触发刷新数据
                    triggerUpdateFrontEndPageHander(datas, this.UploadFrontEndFileArgs.ParentId, this.UploadFrontEndFileArgs.DocSource, this.UploadFrontEndFileArgs.userdata.projectId);

                }
                // Only uploadWay "3" with success sets the record-list flag; every other reply
                // clears it.
                if (uploadWay == "3" && uploadWayIsSuccess.ToLower() == "true")
                {
                    IsAddToRecordList = true;
                }
                else
                {
                    IsAddToRecordList = false;
                }
                return result;
            }
            else
            {
                return result;
            }
        }
        #endregion

        #region 把文件信息插入数据库（调用后台接口 ， 个人文件库和项目文档）
        /// <summary>
        /// 把文件信息插入数据库（调用后台接口 ， 只包含个人文件库和项目文档）
        /// </summary>
        public bool InsertFileInfoDatabase(ref string fileId, ref string rfsId, string fileHashCode)
        {
            // fileId is cleared before the call. rfsId goes in as given, and both are filled by
            // the insert.
            InsertFileInfoArgs insertFileInfoArgs = getInsertFileInfoArgs(fileHashCode);
            fileId = string.Empty;
            return updateDataBaseInfo.InsertFileInfoDataBase(insertFileInfoArgs, ref fileId, ref rfsId);
        }
        #endregion

        #region 上传crm文件
        /// <summary>
        /// The token comes from the global login, not from the args. DocSize is the size string set
        /// on the args by the constructor or by the rename builder.
        /// </summary>
        private InsertCrmFileInfoRequestArgs getInsertCrmFileInfoRequestArgs(string rfsId, string fileId)
        {
            InsertCrmFileInfoRequestDataArgs insertFileInfoDataArgs = new InsertCrmFileInfoRequestDataArgs
            {
                CrmId = UploadFrontEndFileArgs.CrmId,
                ParentId = UploadFrontEndFileArgs.ParentId,
                DocName = UploadFrontEndFileArgs.FileName,
                LoginType = ConstOperation.loginType,
                RfsId = rfsId,
                DocSize = UploadFrontEndFileArgs.FileSize,
                FileId = fileId,
                CrmType = UploadFrontEndFileArgs.CrmType,
                DocType = 0.ToString()
            };


            InsertCrmFileInfoRequestArgs insertFileInfoArgs = new InsertCrmFileInfoRequestArgs
            {
                Token = Global.loginout.data.token,
                UserId = UploadFrontEndFileArgs.userdata.userId,
                SourceName = UploadFrontEndFileArgs.SourceName,
                Data = insertFileInfoDataArgs,
                userdata = UploadFrontEndFileArgs.userdata
            };
            return insertFileInfoArgs;
        }

        public bool InsertCrmFileInfoDatabase(string rfsId, string fileId)
        {
            InsertCrmFileInfoRequestArgs insertCrmFileInfoRequestArgs = getInsertCrmFileInfoRequestArgs(rfsId, fileId);
            Request request = new Request();

            var FileInfoUrl = ConstOperation.DOC_URL + ConstOperation.Crm_Insert_Url;
            // Passes 60000 as the timeout argument and true as the last flag, while the
            // personal-disk calls pass false.
            var res = request.submitRequest(FileInfoUrl, insertCrmFileInfoRequestArgs, null, null, 60000, true);
            var code = ToolUtils.getJson(res, "code");
            var datas = ToolUtils.getJson(res, "data");

            triggerUpdateFrontEndPageHander(datas, this.UploadFrontEndFileArgs.ParentId, this.UploadFrontEndFileArgs.DocSource, this.UploadFrontEndFileArgs.userdata.projectId);

            // A missing or non-numeric code makes int.Parse throw. The page refresh above has
            // already fired, whatever the result.
            return int.Parse(code) == 0;
        }
        #endregion

        #region 将上传成功了文件插入到数据库当中
        /// <summary>
        /// 将上传成功了文件插入到数据库当中
        /// </summary>
        public bool InsertFileInfoDatabaseBaseUploadNewVer(ref string fileId, ref string rfsId, string fileHashCode)
        {
            // Reads this instance's UploadNewVersionFileArgs. A manager built with front-end args
            // therefore sends the defaults of the empty new-version object.
            InsertFileInfoArgs insertFileInfoArgs = getInsertFileInfoArgs(UploadNewVersionFileArgs, fileHashCode);
            return updateDataBaseInfo.InsertFileInfoDataBase(insertFileInfoArgs, ref fileId, ref rfsId);
        }
        #endregion

        #region 上传新版本文件信息至数据库
        /// <summary>
        /// The uploadId is the rfsId returned by the insert. The method returns the backend's State
        /// flag as is.
        /// </summary>
        public bool UpdateFileVersion(string uploadId, string objectName)
        {
            string url = string.Empty;
            UploadNewVerRenameRequestArgs uploadNewVerRenameRequestArgs = getUploadNewRenameRequestArgs(this.UploadNewVersionFileArgs, ref url, uploadId, objectName);
            var result = updateDataBaseInfo.InsertUploadNewVerRenameInfo(uploadNewVerRenameRequestArgs, url);
            return result.State;
        }
        #endregion

        #region 插入到文件传输表信息
        /// <summary>
        /// 上传新版本文件的时候会调用的函数
        /// 插入到本地数据库数据
        /// </summary>
        /// <param name="uploadNewVersionFileArgs"></param>
        public void InsertFileUploadTransLocalDataBase(UploadNewVersionFileArgs uploadNewVersionFileArgs)
        {
            var docName = uploadNewVersionFileArgs.UploadData.DocName;
            var fileInfo = new Alphaleonis.Win32.Filesystem.FileInfo(uploadNewVersionFileArgs.FilePath);
            // Only the folder of the local file is kept as the source address, not the full path.
            var sourceAddress = fileInfo.DirectoryName;
            var procId = uploadNewVersionFileArgs.userdata.projectId.ToString();
            string refTransFileId = string.Empty;
            // DocSource 8 uses DocId to identify the record; every other source uses Id.
            if (uploadNewVersionFileArgs.UploadData.DocSource.Equals(8))
            {
                refTransFileId = uploadNewVersionFileArgs.UploadData.DocId.ToString();
            }
            else
            {
                refTransFileId = uploadNewVersionFileArgs.UploadData.Id;
            }

            string docSource = uploadNewVersionFileArgs.UploadData.DocSource.ToString();
            var orgId = uploadNewVersionFileArgs.userdata.orgId;
            var orgName = uploadNewVersionFileArgs.userdata.orgName;
            // Always records the fixed "upload" tag as the transfer type.
            updateDataBaseInfo.UpdateLocalFileTransInfo(docName, sourceAddress, procId, refTransFileId, docSource, uploadType, orgId, orgName);
        }
        #endregion

        /// <summary>
        /// Source 8 registers through the disk personal endpoint; every other source uses the file
        /// insert and then either rename or crm insert. Exceptions are logged and give State false.
        /// </summary>
        public GalviRia.Trasnfer.Services.OssUploadService.Result InsertDataBase(UploadFileInfoManager uploadFileInfo, UploadFrontEndFileArgs UploadFrontEndFileArgs)
        {
            // Starts as a failed result, so an exception caught below returns State false unless
            // an earlier step already set it.
            GalviRia.Trasnfer.Services.OssUploadService.Result result = new GalviRia.Trasnfer.Services.OssUploadService.Result();
            result.State = false;
            try
            {
                string fileId = string.Empty;
                string rfsId = string.Empty;
                //如果文件上传到磁盘，需要调用不同接口 insert > ShareDiskFile/uploadDiskDocInfo
                if (Convert.ToInt32(UploadFrontEndFileArgs.DocSource) != 8)
                {
                    //将上传成功了的文件数据插入到对应数据库当中
                    result = InsertFileDataSwtich(ref fileId, ref rfsId, UploadFrontEndFileArgs.uploadWay);
                }
                else
                {
                    // This route reads FileSize and fileMd5 from uploadFileInfo, while the stored
                    // object name comes from this instance's MutiPartUpload.
                    result.State = uploadFileSwitch(uploadFileInfo, UploadFrontEndFileArgs);
                    return result;
                }
            }
            catch (Exception exp)
            {
                // A non-numeric DocSource makes Convert.ToInt32 throw, which is logged here and
                // returns the default failed result.
                PririVio.SeqNlog.Logger.Default.Error("调用后台接口将上传文件信息插入数据库的操作异常", exp);
            }
            return result;
        }

        /// <summary>
        /// Only forwards to uploadDiskDocInfo and returns its result.
        /// </summary>
        public bool uploadFileSwitch(UploadFileInfoManager uploadFileInfo, UploadFrontEndFileArgs UploadFrontEndFileArgs)
        {
            return uploadDiskDocInfo(uploadFileInfo, UploadFrontEndFileArgs);
        }
        /// <summary>
        /// Registers an upload to the personal disk through the personal upload endpoint. On a S200
        /// status it stores the returned id and the record-list flag, then refreshes the page.
        /// </summary>
        public bool uploadDiskDocInfo(UploadFileInfoManager uploadFileInfo, UploadFrontEndFileArgs UploadFrontEndFileArgs)
        {
            try
            {
                CreateEmptyFloderRequestDataPersonArgs dataPersionArgs = new CreateEmptyFloderRequestDataPersonArgs();

                dataPersionArgs.docName = UploadFrontEndFileArgs.FileName;
                // FileType must parse as an integer. Otherwise the catch below logs the error and
                // returns false.
                dataPersionArgs.docType = int.Parse(UploadFrontEndFileArgs.FileType);
                dataPersionArgs.parentId = UploadFrontEndFileArgs.ParentId;
                dataPersionArgs.docPath = MutiPartUpload.ObjectName;
                dataPersionArgs.docSize = uploadFileInfo.FileSize;
            
                if (string.IsNullOrEmpty(UploadFrontEndFileArgs.FileDir))//个人文件库
                    dataPersionArgs.filePath = UploadFrontEndFileArgs.FileName;//个人文件库重名，current：文件名，parent：如果是目录则文件夹名；
                else
                    dataPersionArgs.filePath = UploadFrontEndFileArgs.FileDir;
                //后缀名取最后一个。
                var lastIndex = UploadFrontEndFileArgs.FileName.Split('.').Length-1;
                // For example "a.tar.gz" gives "gz", and a name with no dot gives the whole name
                // as its suffix.
                dataPersionArgs.docSuffix = UploadFrontEndFileArgs.FileName.Split('.')[lastIndex];
                dataPersionArgs.hashcode = uploadFileInfo.fileMd5;
                dataPersionArgs.uploadWay = UploadFrontEndFileArgs.uploadWay;
                // crmId falls back to "0" when the login has none.
                CreateEmptyFloderRequestPersonArgs insertFileInfoArgs = new CreateEmptyFloderRequestPersonArgs
                {
                    token = Global.loginout.data.token,
                    loginType = "pc",
                    crmId = Global.loginout.data.userinfo.crmId == null ? "0" : Global.loginout.data.userinfo.crmId,
                    Data = dataPersionArgs
                };
                string FileInfoUrl = string.Empty;
                string metheds = string.Empty;
                Request request = new Request();
                string strStatus = string.Empty; string strMsg = string.Empty;
                //file/personal/add
                FileInfoUrl = ConstOperation.DOC_URL + ConstOperation.PERSON_upload;
                metheds = request.submitRequest(FileInfoUrl, insertFileInfoArgs, null, null, 60000, false);
                strStatus = ToolUtils.getJson(metheds, ConstOperation.KeyOfStatus);
                var datas = ToolUtils.getJson(metheds, ConstOperation.KeyOfDatas);
                // Any status other than S200 logs the URL with the serialized request and returns
                // false, with no page refresh.
                if (strStatus != ServerResultStatus.S200)
                {
                    Logger.Default.Error("uploadDiskDocInfo:" + FileInfoUrl + ",args:" + JsonConvert.SerializeObject(insertFileInfoArgs));
                    return false;
                }
                // The id key in the reply depends on the request: "id" for a file (type 0) when
                // InterFacePerson is 0, "docId" otherwise.
                if (UploadFrontEndFileArgs.FileType.Equals("0") && UploadFrontEndFileArgs.InterFacePerson.Equals(0)) {

                    var docId = ToolUtils.getJson(datas, "id");

                    UploadFrontEndFileArgs.Id = docId;


                }
                else
                {
                    var docId = ToolUtils.getJson(datas, "docId");
                    UploadFrontEndFileArgs.Id = docId;
                }

                var uploadWay = ToolUtils.getJson(datas, "uploadWay");
                var uploadWayIsSuccess = ToolUtils.getJson(datas, "uploadWayIsSuccess");
                if (uploadWay == "3" && uploadWayIsSuccess.ToLower() == "true")
                {
                    IsAddToRecordList = true;
                }
                else
                {
                    IsAddToRecordList = false;
                }

                // Refreshes the page on every successful reply, unlike
                // InsertUploadNewVerRenameInfo, which refreshes only for particular uploadWay
                // replies.
                triggerUpdateFrontEndPageHander(datas, UploadFrontEndFileArgs.ParentId, UploadFrontEndFileArgs.DocSource, UploadFrontEndFileArgs.userdata.projectId);
                return true;
            }
            catch (Exception err)
            {
                Logger.Default.Error("uploadDiskDocInfo:ERR,args:" + err.Message, err);
                return false;
            }

           
        }

        /// <summary>
        /// Adds a version to a personal document, with DocId as the request id. On success the
        /// returned id is written to UploadFrontEndFileArgs.Id, and no page refresh is raised.
        /// </summary>
        public bool addVersion(UploadNewVersionFileArgs uploadNewVersionFileArgs, string fileMd5) {
            try {
                CreateEmptyFloderRequestDataPersonArgs dataPersionArgs = new CreateEmptyFloderRequestDataPersonArgs();
                dataPersionArgs.id = uploadNewVersionFileArgs.UploadData.DocId.ToString();
                dataPersionArgs.docName = uploadNewVersionFileArgs.UploadData.DocName;
                dataPersionArgs.docPath = MutiPartUpload.ObjectName;
                // docSize was filled with the local file size by UploadNewVersionFile before this
                // call.
                dataPersionArgs.docSize = Convert.ToInt64(uploadNewVersionFileArgs.UploadData.docSize);
                // The suffix is taken from UploadData.FileType as given, with no parsing of the
                // file name.
                dataPersionArgs.docSuffix = uploadNewVersionFileArgs.UploadData.FileType;
                dataPersionArgs.hashcode = fileMd5;
                CreateEmptyFloderRequestPersonArgs addVersionRequestArgs = new CreateEmptyFloderRequestPersonArgs {
                    token = Global.loginout.data.token,
                    loginType = "pc",
                    crmId = Global.loginout.data.userinfo.crmId == null ? "0" : Global.loginout.data.userinfo.crmId,
                    Data = dataPersionArgs
                };
                string FileInfoUrl = string.Empty;
                Request request = new Request();
                string strStatus = string.Empty;
                string metheds = string.Empty;
                FileInfoUrl = ConstOperation.DOC_URL + ConstOperation.PERSON_ADDVERSION;
                metheds = request.submitRequest(FileInfoUrl, addVersionRequestArgs, null, null, 60000, false);
                strStatus = ToolUtils.getJson(metheds, ConstOperation.KeyOfStatus);
                if (strStatus != ServerResultStatus.S200) {
                    Logger.Default.Error("addVersion:" + FileInfoUrl + ",args:" + JsonConvert.SerializeObject(addVersionRequestArgs) + ",status:" + metheds);
                    return false;
                }
                var datas = ToolUtils.getJson(metheds, ConstOperation.KeyOfDatas);
                var docId = ToolUtils.getJson(datas, "id");
                this.UploadFrontEndFileArgs.Id = docId;
                return true;
            } catch (Exception err) {
                Logger.Default.Error(err.Message, err);
                return false;
            }
        }
        /// <summary>
        /// Front-end counterpart that overwrites the document with the given id. It reads size and
        /// hash from uploadFileInfo and refreshes the page on success.
        /// </summary>
        public bool addVersion(UploadFileInfoManager uploadFileInfo,string id)
        {
            try
            {
                CreateEmptyFloderRequestDataPersonArgs dataPersionArgs = new CreateEmptyFloderRequestDataPersonArgs();
                dataPersionArgs.id = id;//覆盖id
                dataPersionArgs.docName = this.UploadFrontEndFileArgs.FileName;
                dataPersionArgs.docPath = MutiPartUpload.ObjectName;
                dataPersionArgs.docSize = uploadFileInfo.FileSize;
                // The leading dot is removed from the extension; a name without an extension gives
                // an empty suffix.
                dataPersionArgs.docSuffix = System.IO.Path.GetExtension(this.UploadFrontEndFileArgs.FileName).Replace(".","");
                Console.WriteLine(dataPersionArgs.docSuffix);
                dataPersionArgs.hashcode = uploadFileInfo.fileMd5;
                 
                CreateEmptyFloderRequestPersonArgs addVersionRequestArgs = new CreateEmptyFloderRequestPersonArgs
                {
                    token = Global.loginout.data.token,
                    loginType = "pc",
                    crmId = Global.loginout.data.userinfo.crmId == null ? "0" : Global.loginout.data.userinfo.crmId,
                    Data = dataPersionArgs
                };
                string FileInfoUrl = string.Empty;
                Request request = new Request();
                string strStatus = string.Empty;
                string metheds = string.Empty;

                FileInfoUrl = ConstOperation.DOC_URL + ConstOperation.PERSON_ADDVERSION;
                metheds = request.submitRequest(FileInfoUrl, addVersionRequestArgs, null, null, 60000, false);
                strStatus = ToolUtils.getJson(metheds, ConstOperation.KeyOfStatus);
                if (strStatus != ServerResultStatus.S200)
                {
                    Logger.Default.Error("addVersion:" + FileInfoUrl + ",args:" + JsonConvert.SerializeObject(addVersionRequestArgs) + ",status:" + metheds);
                    return false;
                }
                var datas = ToolUtils.getJson(metheds, ConstOperation.KeyOfDatas);
                var docId = ToolUtils.getJson(datas, "id");
                UploadFrontEndFileArgs.Id = docId;
                //更新缓存和页面数据
                triggerUpdateFrontEndPageHander(datas, UploadFrontEndFileArgs.ParentId, UploadFrontEndFileArgs.DocSource, UploadFrontEndFileArgs.userdata.projectId);
                return true;
            }
            catch (Exception err)
            {
                Logger.Default.Error(err.Message, err);
                return false;
            }
        }

      

        #region 插入到数据库
        public GalviRia.Trasnfer.Services.OssUploadService.Result InsertFileDataSwtich(ref string fileId, ref string rfsId, string uploadWay)
        {
            GalviRia.Trasnfer.Services.OssUploadService.Result result = new GalviRia.Trasnfer.Services.OssUploadService.Result();
            result.State = false;
            try
            {
                // fileMd5 must already be set by UploadFile, because the insert sends it as the
                // file hashcode.
                result.State = InsertFileInfoDatabase(ref fileId, ref rfsId, fileMd5);
                if (!result.State)
                {
                    return result;
                }
                // Source 2 is crm and registers through the crm insert; the rename call is
                // skipped.
                if (!(int.Parse(UploadFrontEndFileArgs.DocSource) == 2))
                {
                    // The rfsId and fileId filled by the insert tell the rename call which pending
                    // record to complete.
                    result = InsertUploadNewVerRenameInfo(rfsId, fileId, MutiPartUpload.ObjectName, uploadWay, UploadFrontEndFileArgs.FileDir);
                }
                else
                {
                    result.State = InsertCrmFileInfoDatabase(rfsId, fileId);
                }
                return result;
            }
            catch (Exception exp)
            {
                // Failures here are logged at debug level only, with the message and stack trace.
                Logger.Default.Debug("调用后台接口插入数据库异常" + exp.Message + "  " + exp.StackTrace);
            }
            return result;
        }
        #endregion

        #region  上传中的状态
        private void triggerUploadFileStatusEventHandler(FileUploadStatus  uploadFileStatus)
        {
            // The row tip is the description text attached to the status value, read through
            // EnumHelper.
            UploadFileSatusEventArgs args = new UploadFileSatusEventArgs() { FileUploadStatus=uploadFileStatus,DataGridViewRowTip= EnumHelper.GetDescription(uploadFileStatus)};
            if (UploadFileStatusHandler != null)
            {
                UploadFileStatusHandler(this, args);
            }
        }
        #endregion
         
        /// <summary>
        /// Returns true when the object is on storage, either through instant upload or a finished
        /// chunked upload; it does not register the document with the backend, which InsertDataBase
        /// does afterwards.
        /// </summary>
        public bool UploadFile(string isGlobalChatFile = "")
        {
            try
            {
                #region 检测服务端是否活动

                Precodition precodition2 = new Precodition();

                // Blocks the calling thread, retrying every 3 seconds with no limit and no
                // cancellation check until the local connection reports up.
                while (!precodition2.LocalConnectionStatus())
                {
                    Logger.Default.Debug(UploadFrontEndFileArgs?.FileName + $"  网络中断正在重试", PririVio.Utils.LogCategory.UploadFile);
                    Thread.Sleep(3000);
                }
                #endregion

                #region 检测状态
                // A failed check raises the status event and returns before hashing, so no bytes
                // are sent.
                if (!CheckUploadFileStatus())
                {
                    Logger.Default.Debug("检测状态未通过 " + UploadFrontEndFileArgs?.FileName, PririVio.Utils.LogCategory.UploadFile);
                    triggerUploadFileStatusEventHandler(UploadStatus);
                    return false;
                }
                #endregion

                bool result = false;

                // The content hash drives instant upload; hashing it again with the path hash
                // gives a key that tells apart two local copies of the same content, so resume
                // state is kept per path.
                fileMd5 = HashFileUtil.HashFile(filePath, HashFileUtil.Md5Type);
                var localPath = ToolUtils.MD5Encode(filePath);
                fileMd5_LocalPath = ToolUtils.MD5Encode(fileMd5 + localPath);

                // Stored on the args so later stages and listeners read the same hash.
                UploadFrontEndFileArgs.Md5 = fileMd5;
                string objectName = string.Empty;
                // Any non-empty value picks the lookup without user data, used for avatars and
                // public chat covers.
                if (!string.IsNullOrEmpty(isGlobalChatFile))//头像或公共对话的封面
                {
                    // The lookup here takes only the hash, with no user data.
                    objectName = MutiPartUpload.FileIsExists(fileMd5);
                }
                else
                {
                    objectName = MutiPartUpload.FileIsExists(fileMd5, UploadFrontEndFileArgs.userdata);
                }
                // A non-empty object name means the content is already stored: progress is set to
                // 100 without sending bytes and the existing object is reused.
                if (!string.IsNullOrEmpty(objectName))//秒传
                {
                    Logger.Default.Debug("执行秒传 " + UploadFrontEndFileArgs?.FileName, PririVio.Utils.LogCategory.UploadFile);
                    _percent = 100;
                    SetProgress();

                    MutiPartUpload.ObjectName = objectName;

                    result = true;
                }
                else
                {
                    Logger.Default.Debug("开始分块上传 " + UploadFrontEndFileArgs?.FileName, PririVio.Utils.LogCategory.UploadFile);

                    // The display name is handed to the multipart upload before the transfer
                    // starts.
                    MutiPartUpload.FileName = UploadFrontEndFileArgs?.FileName;
                    // .Result blocks this thread until the chunked upload ends. An exception from
                    // it is caught by the general handler below, which returns false.
                    result = MutiPartUpload.UploadMultipartCos(filePath, fileMd5_LocalPath, fileMd5, UploadFrontEndFileArgs.userdata).Result;
                }
                return result;
            }
            catch(System.IO.FileNotFoundException)
            {
                // Set before the status event so listeners receive FileNotExist.
                UploadStatus = FileUploadStatus.FileNotExist;             
                triggerUploadFileStatusEventHandler(UploadStatus);
                // Marks the transfer as cancelled so the multipart upload stops, and a missing
                // file is not retried.
                MutiPartUpload.IsCancel = true;
                return false;
            }
            catch (Exception er)
            {
                Logger.Default.Error(er.Message, er);
                // Any other error is logged and returns false, leaving UploadStatus unchanged.
                return false;
            }
        }

        /// <summary>
        /// The size is compared in KB, so maxSize is in GB: with the default 100, a file is too big
        /// when fileSize / 1024 &gt; 104857600, that is above 100 GB. Integer division drops up to
        /// 1023 bytes first.
        /// </summary>
        public bool IsMaxFileSize(long fileSize,int maxSize = 100)
        {
            var flag = false;
            var _fileSize = fileSize / 1024;
            if(_fileSize> maxSize * 1024 * 1024)
            {
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// Runs every check without stopping at the first failure, so when several checks fail
        /// UploadStatus holds the last one set (file not readable, then missing, then too big, and
        /// so on), not the first.
        /// </summary>
        public bool CheckUploadFileStatus()
        {
            bool result = true;

            //lock
            if (bool.Parse(UploadFrontEndFileArgs.IsLock))
            {
                UploadStatus = FileUploadStatus.IsLocked;
                result = false;
            }

            //文件名为空
            string fileNameWithoutExtension = Alphaleonis.Win32.Filesystem.Path.GetFileNameWithoutExtension(FilePath);
            if(string.IsNullOrEmpty(fileNameWithoutExtension))
            {
                UploadStatus = FileUploadStatus.FileNameIsEmpty;
                result = false;
            }

            //没后缀名
            var fileExtension = Alphaleonis.Win32.Filesystem.Path.GetExtension(FilePath);
            // A name such as "README" with no dot fails here.
            if(string.IsNullOrEmpty(fileExtension))
            {
                UploadStatus = FileUploadStatus.HaveNoExetention;
                result = false;
            }
            //docx签章验证
            try
            {
                // Uses the args' path, which the front-end constructor sets from the same value as
                // FilePath. Anything thrown inside this try, such as a non-numeric DocSource or a
                // failing validator, is swallowed by the empty catch, and the remaining checks
                // still run.
                var fileAbsPath = this.UploadFrontEndFileArgs.FilePath;
                // Checked as a substring of the extension, so ".docx" and ".docxx" both match;
                // personal and crm document sources skip the xbrl check.
                if (fileExtension.ToLower().Contains("docx")
                    && int.Parse(this.UploadFrontEndFileArgs.DocSource) != Convert.ToInt32(UploadSource.PERSON_DOC)
                    && int.Parse(this.UploadFrontEndFileArgs.DocSource) != Convert.ToInt32(UploadSource.Crm_DOC))
                {
                    // Validation runs only when IsOpenXbrlValidatePriviledge is set and true; null
                    // or false skips it.
                    if (!(UploadFrontEndFileArgs.IsOpenXbrlValidatePriviledge.HasValue && UploadFrontEndFileArgs.IsOpenXbrlValidatePriviledge.Value)) { }
                    else
                    {
                        // Any result other than -1 marks the document as ELDETO_XBRL, and -1 falls
                        // through to the Bse check.
                        var res = PririVio.Common.XbrlDocumentValidate.CheckEldeToXbDocument(fileAbsPath);
                        //不成功的话，再检查是不是财政部的xbrl文档
                        if ((int)res == -1)
                        {
                            var res2 = PririVio.Common.XbrlDocumentValidate.CheckBseXbDocument(fileAbsPath);
                            if (res2 == PririVio.Enums.XbrlType.BSE_XBRL)//财政部
                            {
                                this.UploadFrontEndFileArgs.xbType = PririVio.Enums.XbrlType.BSE_XBRL;
                                if (UploadFrontEndFileArgs.uploadWay.Equals("2"))//检查是不是覆盖上传
                                {
                                    // A Bse xbrl document with uploadWay "2" sets result back to
                                    // true, which undoes a lock, empty name or missing extension
                                    // failure already recorded above, though UploadStatus keeps
                                    // that earlier failure value.
                                    result = true;
                                }
                            }
                        }
                        else
                        {
                            // The detected type is written to the args and later sent as xbType in
                            // the insert and rename requests.
                            this.UploadFrontEndFileArgs.xbType = PririVio.Enums.XbrlType.ELDETO_XBRL;
                            //检查是不是覆盖上传
                            if (UploadFrontEndFileArgs.uploadWay.Equals("2"))
                            {
                                // An ELDETO_XBRL document cannot be sent as an overwrite, that is
                                // with uploadWay "2".
                                UploadStatus = FileUploadStatus.FileNoNewVersionUpload;
                                result = false;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            // FileInfo.Length throws FileNotFoundException for a missing file, so this call is
            // reached before the File.Exists check below; that exception reaches the
            // FileNotFoundException handler in UploadFile.
            var fileInfo = new FileInfo(filePath);
            // Receives the length in bytes, which IsMaxFileSize turns into KB.
            if (IsMaxFileSize(fileInfo.Length))
            {
                UploadStatus = FileUploadStatus.FileSizeTooBig;
                result = false;                
            }

            //不存在
            if (!File.Exists(filePath))
            {
                UploadStatus = FileUploadStatus.FileNotExist;
                result = false;
            }

            //被锁定了
            if (!Doc.canReadFile(filePath))
            {
                // Doc.canReadFile is checked last, so its status overrides every earlier one when
                // several checks fail.
                UploadStatus = FileUploadStatus.FileReadFaild;
                result = false;
            }
            
            return result;
        }

        /// <summary>
        /// Must be called to stop the speed reports; the timer otherwise runs for the life of the
        /// object.
        /// </summary>
        public void Stoptime()
        {
            // Disables the timer so no new ticks start. A tick already running on a thread-pool
            // thread may still finish and report once more.
            t.Enabled = false;
            t.Stop();
        }
    }
}
