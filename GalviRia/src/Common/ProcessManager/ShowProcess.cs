/*
 * Runs one file transfer for the desktop client and reports its state to a subscriber and to the
 * embedded page. Start refuses to run when the manager reports it is full or already holds the
 * same key, otherwise it registers the instance, runs Doing on the calling thread and unregisters
 * it afterwards. Doing sends DownLoad and OpenFile through MutiPartDownload, whose progress passes
 * through ProgressChanged into Result and then onReportInfo. The upload path sends
 * UploadFileInfoManager progress through setProgress straight to the page as JSON instead.
 * IsCancel is the shared flag: Cancle sets it, and the progress delegates and the upload watcher
 * task copy it onto the transfer object so the transfer can stop.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalviRia.Common.RequestArgs.inputArgs;
using GalviRia.Module.filetrans;
using GalviRia.Module.filetrans.FileDowload;
using GalviRia.UC;
using GalviRia.Util;
using PririVio.Model;
using PririVio.Model.Emun;
using PririVio.SeqNlog;
using PririVio.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Diagnostics;

using AlphaFS = Alphaleonis.Win32.Filesystem;
using GalviRia.Module.JavaScriptBiningNet;
using GalviRia.Forms;

namespace GalviRia.Common.ProcessManager
{
    /// <summary>
    /// One file operation (download, open or new-version upload) tracked by ShowProcessManager
    /// under its Key and reporting progress through Result and onReportInfo.
    /// </summary>
    public class ShowProcess
    {
        /// <summary>
        /// The key picks its format from sourse: "2" gives crmType-3-file_id, "8" gives 4-file_id,
        /// anything else gives orgid-proj_id-file_id. For example, orgid "7", proj_id "12" and
        /// file_id "99" give "7-12-99".
        /// </summary>
        public String Key
        {
            // Computed on every read from readonly fields, so the value cannot change after
            // construction and the manager can look the instance up by it at any time.
            get
            {
                string key;

                // sourse is compared as text here, so "08" or " 8" falls to the default format
                // even though OpenFile's Convert.ToInt32 would read it as 8.
                switch (sourse)
                {
                    case "2":
                        // For example, crmType "5" and file_id "99" give "5-3-99"; orgid and
                        // proj_id are ignored for this source.
                        key = string.Format("{0}-{1}-{2}", crmType, 3, file_id);
                        break;
                    case "8":
                        //圈子文件
                        key = string.Format("{0}-{1}", 4, file_id);
                        break;
                    default:
                        key = string.Format("{0}-{1}-{2}", orgid, proj_id, file_id);
                        break;
                }

                return key;
            }
        }

        /// <summary>
        /// Written by Cancle and read from other threads: the download progress delegates, the
        /// upload watcher task and setProgress all check it.
        /// </summary>
        public bool IsCancel { get; set; } = false;

        /// <summary>
        /// The same instance is mutated by Doing, ProgressChanged, upload and Cancle, and Report
        /// hands this instance itself to onReportInfo, so a subscriber that keeps it sees later
        /// changes too.
        /// </summary>
        public ShowProcessResult Result { get; set; }= new ShowProcessResult();

        /// <summary>
        /// Selects the branch in Doing, the message rules in ProgressChanged and the cleanup done
        /// by Cancle; None makes Doing return false.
        /// </summary>
        private readonly OperateType operateType = OperateType.None;

        /// <summary>
        /// DownPath and len_path are both filled from model.path. sourse is parsed with
        /// Convert.ToInt32 in OpenFile, so it must hold a number there.
        /// </summary>
        private readonly string pi_id, len_path, len_rev, filepath, size, proj_id, file_id, crmType, editor,filename,doc_id,doc_name, sourse,orgid, DownPath;
        private readonly bool isLockUpload; //控制 下载文件时  修改 文件锁 isCodeOption参数 是否为 1   
        public UpLoadComplete onUpLoadComplete;
        /// <summary>
        /// Invoked by Report with Result; when nothing is attached, reports are simply dropped.
        /// </summary>
        public ReportInfo onReportInfo;

        /// <summary>
        /// Replaced in the constructor by the model's dictionary. upload reads "source", "docId",
        /// "docName", "parentId", "id", "type", "logType", "projectName" and "sourceName" through
        /// the indexer, so a missing key throws KeyNotFoundException, which Doing catches and turns
        /// into false; only "xbType" is optional and defaults to "0".
        /// </summary>
        public Dictionary<string, string> dic_UpdateInfo = new Dictionary<string, string>();
        /// <summary>
        /// 用户数据
        /// </summary>
        public UserDataInfo UserData;

        /// <summary>
        /// 只读加锁 : true 加锁   false 不做处理
        /// </summary>
        private readonly bool isLockOpen = false;
        /// <summary>
        /// Copies every field from the model once. The fields are readonly, so the key and the
        /// target paths stay fixed for the life of the instance.
        /// </summary>
        public ShowProcess(ShowProcessModel model)
        {
            // UserData is not set here; the caller must assign it before Start, because DownLoad
            // and OpenFile pass it to GetOssFilePath and read projectId, and upload parses userId
            // and projectId.
            this.editor = model.editor;
            this.crmType = model.crmType;

            this.orgid = model.orgid;
            this.pi_id = model.pi_id;
            this.proj_id = model.proj_id;
            this.file_id = model.file_id;

            this.len_path = model.path;
            // len_rev names the staging subfolder that DownLoad and OpenFile pass to
            // OssDownloadChunkedCutFile as tempPath.
            this.len_rev = model.rev;

            this.filepath = model.filePath;
            this.size = model.size;

            this.operateType = model.OperateType;

            // Stores a reference to the model's dictionary rather than a copy, so entries the
            // caller changes before upload runs are the ones uploaded.
            this.dic_UpdateInfo = model.UpdateInfo;
            this.isLockOpen = model.IsLockOpen;

            this.doc_id = model.doc_id;
            this.doc_name = model.doc_name;
            this.sourse =model.source;
            this.DownPath = model.path;
            this.isLockUpload = model.IsLockUpload;


        }



        /// <summary>
        /// Runs the operation synchronously. It returns false when six operations are already
        /// running or when one with the same key is already registered.
        /// </summary>
        public bool Start()
        {
            // Stays false when the manager reports it is full, so a refused start and a failed
            // transfer look the same to the caller.
            bool isSuccess = false;

            try
            {
                // When IsFullAlert returns true, nothing is registered, nothing runs and no report
                // is sent.
                if (!ShowProcessManager.GetInstance().IsFullAlert())
                {

                    // Rebuilds the same key as the Key property. Both must change together, or the
                    // Remove below would miss the entry that Add registered.
                    string key = string.Empty;

                    switch (sourse)
                    {
                        case "2":
                            key = string.Format("{0}-{1}-{2}", crmType, 3, file_id);
                            break;
                        case "8":                       
                            key = string.Format("{0}-{1}", 4, file_id);
                            break;
                        default:
                            key = string.Format("{0}-{1}-{2}", orgid, proj_id, file_id);
                            break;
                    }

                    // A second Start for the same file while the first is still registered returns
                    // false here, before Add, so the running transfer is left untouched.
                    ShowProcess sh =  ShowProcessManager.GetInstance().Find(key);
                    if(sh != null)
                    {
                        return false;
                    }

                    // From here until Remove the manager holds this instance, which is how Find
                    // can reach it by key.
                    ShowProcessManager.GetInstance().Add(this);

                    // Doing runs synchronously, so Start blocks for the whole transfer; Cancle has
                    // to be called from another thread to have any effect while it runs.
                    isSuccess = Doing();

                    // If Doing throws, the catch skips this Remove and the entry stays in the
                    // manager. That blocks the key and also counts toward the limit of six.
                    ShowProcessManager.GetInstance().Remove(key);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the manager calls end up here; isSuccess keeps whatever value it
                // had when the exception was thrown.
                Logger.Default.Error(ex.Message, ex);
            }

            return isSuccess;
        }



        //执行
        private bool Doing()
        {
            try
            {
                // Result is initialised before dispatch. OperateType values other than DownLoad,
                // OpenFile and Upload fall through and return false.
                Result.OperateType = operateType;
                // The same text is shown for download, open and upload; only the read-only lock
                // flag changes it.
                Result.Message = isLockOpen ? "正在只读打开...请稍候" : "正在努力加载...请稍候";

                switch (operateType)
                {
                    case OperateType.DownLoad:
                        return DownLoad();
                    case OperateType.OpenFile:
                        return OpenFile();
                    case OperateType.Upload:
                        return upload();
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
            // Reached for unhandled operation types and after any exception from the three
            // handlers, such as a missing dictionary key in upload.
            return false;
        }


        //下载文件
        private bool DownLoad()
        {

            bool isSuccess = false;

            int proess = 0;

            try
            {
                Dictionary<string, object> args = new Dictionary<string, object>();
                args.Add("localPath", filepath);
                args.Add("proj_id", proj_id);
                args.Add("file_id", file_id);
                args.Add("doc_id", doc_id);
                args.Add("doc_name", doc_name);

                MutiPartDownload multiPartDownLoad = new MutiPartDownload();

                // Downloads are refused when the local clock is out of the allowed range.
                // ProgressChanged then maps "RequestTimeTooSkewed" to the clock message.
                if (!ToolUtils.TimeAllow(15))
                {
                    isSuccess = false;
                    // This exact string is what ProgressChanged compares with Equals for the
                    // down_false status, so changing it here means changing it there too.
                    Result.ErrorMessage = "RequestTimeTooSkewed";
                }
                else
                {
                    //获取大文件进度
                    multiPartDownLoad.onReportProgress += delegate (int p)
                    {
                        // After a cancel the delegate stops reporting progress and only flags the
                        // downloader, so the last reported percent stays in Result.Progress.
                        if (!IsCancel)
                        {
                            proess = p;
                            ProgressChanged(p, FrmShowProcess.down_doing);
                        }
                        else
                        {
                            multiPartDownLoad.IsCancel = true;
                        }
                    };
                    string text_1 = string.Empty;
                    // GetOssFilePath fills text_1 through ref with a status code alongside the
                    // returned path; "-3131" is the no-permission case handled next.
                    string OssFilePath = multiPartDownLoad.GetOssFilePath(doc_id, ref text_1, UserData);
                    //无操作权限文件
                    if (text_1.Equals("-3131"))
                    {
                        FrmMain.Instance.Value.csToFront_showTips("无操作权限，请联系对应项目组负责人处理", Global.GetCurrentForm(UserData.orgId, UserData.projectId));
                        // Returning here skips the final ProgressChanged call, so onReportInfo
                        // never gets a completed report for a no-permission download; the user
                        // only sees the tip.
                        return false;
                    }
                    // Downloads are staged under the file\temp\<rev> folder, resolved by
                    // Global.getPath.
                    string localRev = string.Empty,
                      rev = ConstOperation.temp + "\\" + len_rev,
                      tempPath = Global.getPath(ConstOperation.file + "\\" + rev);
                    // filepath is the destination and tempPath the staging folder; localRev is
                    // passed as an empty string.
                    isSuccess = multiPartDownLoad.OssDownloadChunkedCutFile(filepath, tempPath, localRev, OssFilePath);
                }

                // The final report always uses 100, whatever the outcome.
                ProgressChanged(100, isSuccess ? FrmShowProcess.down_true : FrmShowProcess.down_false);
            }
            catch (Exception ex)
            {
                // Logged at Debug level only, so failed downloads do not show up in error-level
                // logs.
                Logger.Default.Debug("文件下载发生异常" + ex.Message, LogCategory.TS_ZY);

                // isSuccess is usually false here, but if the exception came from the success
                // report itself (for example from a subscriber), isSuccess is already true and
                // down_true is reported a second time.
                ProgressChanged(100, isSuccess ? FrmShowProcess.down_true : FrmShowProcess.down_false);
            }

            return isSuccess;
        }


        //预览文件
        private bool OpenFile()
        {

            int proess = 0;
            string loaclRev = string.Empty;
            bool isSuccess = false;

            try
            {
                Dictionary<string, object> args = new Dictionary<string, object>();
                args.Add("localPath", filepath);
                args.Add("proj_id", UserData.projectId);
                args.Add("file_id", file_id);
                args.Add("doc_id", doc_id);
                args.Add("doc_name", doc_name);

                MutiPartDownload multiPartDownLoad = new MutiPartDownload();

                if (!ToolUtils.TimeAllow(15))
                {
                    isSuccess = false;
                    Result.ErrorMessage = "RequestTimeTooSkewed";
                }
                else
                {
                    // Uses the same staging folder as DownLoad for a given len_rev, so a download
                    // and an open of the same revision share it.
                    string rev = ConstOperation.temp + "\\" + len_rev,
                           tempPath = Global.getPath(ConstOperation.file + "\\" + rev);
                    // Convert.ToInt32 returns 0 for a null sourse and throws FormatException for
                    // non-numeric text; the exception goes to the catch below and is reported as
                    // down_false.
                    isSuccess = false;
                    // Personal documents are downloaded straight from DownPath. Every other source
                    // first resolves its storage path through GetOssFilePath.
                    if (Convert.ToInt32(sourse) == Convert.ToInt32(UploadSource.PERSON_DOC))
                    {
                        //获取大文件进度
                        multiPartDownLoad.onReportProgress += delegate (int p)
                        {
                            if (!IsCancel)
                            {
                                proess = p;
                                ProgressChanged(p, FrmShowProcess.down_doing);
                            }
                            else
                            {
                                multiPartDownLoad.IsCancel = true;
                            }
                        };
                        loaclRev = string.Empty;
                        // DownPath is used directly as the storage object path, so no
                        // GetOssFilePath lookup and no permission check happen for personal
                        // documents.
                        isSuccess = multiPartDownLoad.OssDownloadChunkedCutFile(filepath, tempPath, loaclRev, DownPath);

                        // Each branch sends its own final report at 100 percent with the outcome.
                        ProgressChanged(100, isSuccess ? FrmShowProcess.down_true : FrmShowProcess.down_false);

                    }
                    else
                    {
                        //获取大文件进度
                        multiPartDownLoad.onReportProgress += delegate (int p)
                        {
                            if (!IsCancel)
                            {
                                proess = p;
                                ProgressChanged(p, FrmShowProcess.down_doing);
                            }
                            else
                            {
                                multiPartDownLoad.IsCancel = true;
                            }
                        };
                        string text_1 = string.Empty;
                        string OssFilePath = multiPartDownLoad.GetOssFilePath(doc_id, ref text_1, UserData);
                        //无操作权限文件
                        if (text_1.Equals("-3131"))
                        {
                            FrmMain.Instance.Value.csToFront_showTips("无操作权限，请联系对应项目组负责人处理", Global.GetCurrentForm(UserData.orgId, UserData.projectId));
                            // As in DownLoad, this early return sends no final progress report.
                            return false;
                        }
                        // Same call as the personal branch except for the trailing null argument
                        // and the path resolved by GetOssFilePath.
                        isSuccess = multiPartDownLoad.OssDownloadChunkedCutFile(filepath, tempPath, loaclRev, OssFilePath, null);

                        ProgressChanged(100, isSuccess ? FrmShowProcess.down_true : FrmShowProcess.down_false);

                    }
                }
                 
            }
            catch (Exception ex)
            {
                Logger.Default.Debug("文件打开发生异常" + ex.Message, LogCategory.TS_ZY);

                // Same rule as DownLoad: whatever isSuccess holds when the exception occurs
                // decides between down_true and down_false.
                ProgressChanged(100, isSuccess ? FrmShowProcess.down_true : FrmShowProcess.down_false);
            }

            return isSuccess;
        }

        //更新版本
        private bool upload()
        {
            bool IsSuccess = false;
            // The loop body always reaches a break, so it runs at most once. If IsCancel is
            // already set, nothing is uploaded and the method returns false.
            while (IsCancel == false)
            {
                Dictionary<string, object> args = new Dictionary<string, object>();
                args.Add("proj_id", proj_id);
                args.Add("localpath", filepath);

                // 水印立体文件要判断  文件类型
                int tempSource = Int32.Parse(dic_UpdateInfo["source"].ToString());
                // 文档转换为图文档
                bool paperFlag = tempSource == 1;
                //修改为新版本参数
                UploadNewVersionDatas uploadNewVersionDatas = new UploadNewVersionDatas()
                {
                    AuditProjectId = string.Empty,
                    DocId = int.Parse(dic_UpdateInfo["docId"]),
                    DocName = dic_UpdateInfo["docName"],
                    DocSource = int.Parse(dic_UpdateInfo["source"]),
                    ParentId = int.Parse(dic_UpdateInfo["parentId"]),
                    ProjectId = int.Parse(UserData.projectId),
                    Id = dic_UpdateInfo["id"],
                    FileType = dic_UpdateInfo["type"],
                    logType = dic_UpdateInfo["logType"],
                    xbType = int.Parse(dic_UpdateInfo.ContainsKey("xbType") ? dic_UpdateInfo["xbType"] : "0"),
                    editorType = editor
                };

                // int.Parse on UserData.userId and projectId throws for empty or non-numeric
                // values, which aborts the upload through Doing's catch.
                UploadNewVersionFileArgs uploadNewVersionFileArgs = new UploadNewVersionFileArgs()
                {
                    FilePath = filepath,
                    LoginType = ConstOperation.loginType,
                    UserId = int.Parse(UserData.userId),
                    ProjectId = int.Parse(UserData.projectId),
                    Token = ConstOperation.ParaTokenValue,
                    ProjectName = dic_UpdateInfo["projectName"],
                    SourceName = dic_UpdateInfo["sourceName"],
                    PaperFlag = paperFlag,
                    userdata = UserData,
                    UploadData = uploadNewVersionDatas
                };

                UploadFileInfoManager filePartUploadManager = new UploadFileInfoManager(uploadNewVersionFileArgs);
                // Upload progress goes only to setProgress, which pushes it to the page; it does
                // not pass through ProgressChanged, so Result.Progress and onReportInfo get no
                // upload progress.
                filePartUploadManager.UploadProgressHandler += this.setProgress;

                //加开始延迟                
                Task.Factory.StartNew(async () => {


                    // The lambda captures the local IsSuccess variable, so the assignments further
                    // down in this method are the values the loop sees.
                    await Task.Delay(10);

                    while (true)
                    {
                        // A cancel wins over success: when IsCancel is set, the multipart uploader
                        // is flagged to stop and the loop ends.
                        if (this.IsCancel)
                        {
                            Logger.Default.Debug("取消回传 文件路径为：" + filepath);

                            filePartUploadManager.MutiPartUpload.IsCancel = true;
                            break;
                        }


                        // Ends the loop once the foreground code has recorded success, without
                        // touching the uploader.
                        if (IsSuccess)
                        {
                            Logger.Default.Debug("中止回传上传Oss  文件路径为：" + filepath);
                            break;
                        }
                    }
                });

                // 个人文件 保存时 只上传到OSS
                if (tempSource == Convert.ToInt32(UploadSource.PERSON_DOC))
                {
                    // The return value of UploadNewVersionFile is not checked; this source only
                    // sends the file to storage and does not call the unlock variant.
                    filePartUploadManager.UploadNewVersionFile();
                    // the watcher task above waits for IsSuccess (or a cancel) and spins until then
                    IsSuccess = true;

                    JObject joResult = new JObject();
                    joResult["result"] = true;
                    // The reply has the shape {"result": ..., "uploadId": ..., "docPath": ...},
                    // read from the multipart uploader after the transfer finished.
                    joResult["uploadId"] = filePartUploadManager.MutiPartUpload.UploadId;
                    joResult["docPath"] = filePartUploadManager.MutiPartUpload.ObjectName;
                    string json = joResult.ToString();
                    string value = ToolUtils.getJson(json, ConstOperation.KeyOfResult);

                    // Result.Return holds the serialised JObject text; the callers of Start read
                    // it from Result.
                    Result.Return = json;

                    // Each branch ends in break, so the loop only decides whether the body runs at
                    // all.
                    break;
                }
                else if (tempSource == Convert.ToInt32(UploadSource.Crm_DOC))
                {
                    // CRM documents use the same upload-and-unlock call as the default branch, and
                    // result reflects its outcome.
                    IsSuccess = filePartUploadManager.UploadNewVersionFileAndUnlock();

                    JObject object_result = new JObject();
                    object_result["result"] = IsSuccess;
                    object_result["uploadId"] = filePartUploadManager.MutiPartUpload.UploadId;
                    object_result["docPath"] = filePartUploadManager.MutiPartUpload.ObjectName;
                    string s = object_result.ToString();
                    string str = ToolUtils.getJson(s, ConstOperation.KeyOfResult);

                    Result.Return = s;

                    break;
                }
                else
                {
                    IsSuccess = filePartUploadManager.UploadNewVersionFileAndUnlock();
                    JObject object_Result = new JObject();
                    object_Result["result"] = IsSuccess;
                    object_Result["uploadId"] = filePartUploadManager.MutiPartUpload.UploadId;
                    object_Result["docPath"] = filePartUploadManager.MutiPartUpload.ObjectName;
                    string str = object_Result.ToString();
                    // Same reply shape as the other branches, with result set to the upload
                    // outcome.
                    Result.Return = str;

                    break;
                }
            }

            return IsSuccess;
        }

        private void setProgress(object sender, UploadFileProgressEventArgs uploadFileProgressEventArgs)
        {

            bool completed = false;
            int progress_type = 0;
            // A percent above 100 is taken as the completion signal. It is clamped to 100 and sent
            // to the page with IsCompleted true.
            if (uploadFileProgressEventArgs.percent > 100)
            { 
                // The event args object itself is changed. For example, percent 101 becomes 100
                // with completed true, while exactly 100 stays 100 with completed false.
                uploadFileProgressEventArgs.percent = 100;
                completed = true;
            }
            //取消 
            if (this.IsCancel)
            {
            }
            else
            {
                // Maps the document source to the page's progress type: 0→1, 1→2, 2→3, 8→4, and
                // anything else→1.
                switch (((UploadFileInfoManager)sender).UploadNewVersionFileArgs.UploadData.DocSource)
                {
                    // The ProgressType value sent to the page is chosen from the document source
                    // here.
                    case 0://费控档案
                        progress_type = 1;
                        break;
                    case 1://决策文件
                        progress_type = 2;
                        break;
                    case 2:
                        progress_type = 3;
                        break;
                    case 8:
                        progress_type = 4;//圈子文件
                        break;
                    default:
                        progress_type = 1;
                        break;
                }

                //异步
                ProgressAsyncToJsModel progressAsyncToJsModel = new ProgressAsyncToJsModel();
                // Reached only while IsCancel is false; after Cancle, upload progress events are
                // dropped and the page receives no further updates.
                progressAsyncToJsModel.orgId = ((UploadFileInfoManager)sender).UploadNewVersionFileArgs.userdata.orgId;
                progressAsyncToJsModel.projectId = ((UploadFileInfoManager)sender).UploadNewVersionFileArgs.userdata.projectId;
                
                // cloud_file_id comes from the "id" entry of dic_UpdateInfo, through
                // UploadData.Id, which lets the page match the progress to the right file.
                progressAsyncToJsModel.cloud_file_id = ((UploadFileInfoManager)sender).UploadNewVersionFileArgs.UploadData.Id.ToString();
                progressAsyncToJsModel.Message = "生成新版本";
                progressAsyncToJsModel.Progress = uploadFileProgressEventArgs.percent;
                progressAsyncToJsModel.IsCompleted = completed;
                progressAsyncToJsModel.ProgressType = progress_type;
                progressAsyncToJsModel.DateTimeNow = DateTime.Now;
                progressAsyncToJsModel.IsNetError = false;
                progressAsyncToJsModel.OpenType = 2;

                // Pushes the progress to the embedded page as JSON through the
                // PC.CsToJS_DownloadShowProgress handler.
                FrmMain.GetInstance().cw.addCSharpToJsEventHandler("PC.CsToJS_DownloadShowProgress", JsonConvert.SerializeObject(progressAsyncToJsModel));
            }
        }


        /// <summary>
        /// Clamps progress to 100 and then updates Result.Message according to operateType and
        /// status. Each matching branch ends by calling Report.
        /// </summary>
        private void ProgressChanged(int process,string status)
        {
            if (process > 100)
                process = 100;

            // Progress is stored before any branch, so even a status that changes no message still
            // updates Result.Progress.
            Result.Progress = process;
            //更新版本
            if (operateType == OperateType.UpVersion &&
                operateType == OperateType.Upload)
            {

                if (Result.ErrorMessage.IndexOf("error")> -1)
                {
                    Result.Message = "网络连接异常！";

                    if (!Result.IsNetError)
                    {

                        Result.IsNetError = true;

                        ExAlert.GetInstance().ShowAlert("网络连接失败!", FrmMain.GetInstance());
                    }
                    DeleteFile();
                    Result.IsCompleted = true;

                    Report();
                }
            }



            //详细里面 下载和打开  OpenFile
            if (operateType == OperateType.DownLoad ||
                operateType == OperateType.OpenFile ||
                operateType == OperateType.CustomerTemplateDownLoad ||
                operateType == OperateType.DownLoadConnFile || operateType == OperateType.SystemTemplateDownLoad)
            {

                // Statuses other than the four down_* values leave Message unchanged, but the
                // result is still reported.
                if (status.Equals(FrmShowProcess.down_doing))
                {
                    Result.Message = "正在下载文件 " + filename;
                }
                else if (status.Equals(FrmShowProcess.down_true))
                {
                    Result.Message = "文件下载完成！";
                    Result.IsCompleted = true;
                }
                else if (status.Equals(FrmShowProcess.down_false))
                {
                    string str = "下载失败！";
                    string returnStr = Result.ErrorMessage;

                    // Only an exact match with the value set by DownLoad or OpenFile gives the
                    // clock message; any other error text gives the generic failure text.
                    if (returnStr.Equals("RequestTimeTooSkewed"))
                    {
                        str = "计算机时间与服务器时间误差较大，请修改本地时间后重试";
                    }

                    Result.Message = str;
                    Result.IsCompleted = true;
                }
                else if (status.Equals(FrmShowProcess.down_cancel))
                {
                    Result.Message = "您已取消！";
                    Result.IsCompleted = true;
                }

                // Called for every status of these types, including each down_doing tick, so a
                // subscriber receives a report per progress event.
                Report();
            }


            if (operateType == OperateType.Upload)
            {
                // While ErrorMessage contains "error", the upload_* statuses are ignored and
                // IsCompleted is not set here.
                if (Result.ErrorMessage.IndexOf("error") > -1)
                {
                    string str = "正在努力上传...请稍候..." + filename;
                    // Unlike the download branch, this checks for the clock error as a substring
                    // of ErrorMessage.
                    if (Result.ErrorMessage.IndexOf("RequestTimeTooSkewed") > -1)
                    {
                        str = "计算机时间与服务器时间误差较大，请修改本地时间后重试";
                    }
                    Result.Message = str;
                }
                else
                {
                    if (status.Equals(FrmShowProcess.upload_doing))
                    {
                        Result.Message = "正在努力上传...请稍候..." + filename;
                       
                    }
                    else if (status.Equals(FrmShowProcess.upload_false))
                    {
                        // For Upload, upload_false does not complete the operation; it only
                        // changes the message to a retrying text.
                        Result.Message = "网络不稳定...正在努力上传..." + filename;
                    }
                    else if (status.Equals(FrmShowProcess.upload_true))
                    {
                        Result.Message = "更新版本完成！";

                        Result.IsCompleted = true;
                    }
                    else if (status.Equals(FrmShowProcess.upload_cancel))
                    {
                        Result.Message = "您已取消！";

                        Result.IsCompleted = true;
                    }
                }

                // Sent for every Upload status, even when ErrorMessage holds an error and no
                // completion flag is set.
                Report();
            }

            // For these upload types, upload_false is final and sets IsCompleted, unlike the
            // Upload branch above.
            if (operateType == OperateType.UpLoadCustomerTemplate
                || operateType == OperateType.UpLoadConnFile)
            {
                if (status.Equals(FrmShowProcess.upload_doing))
                {
                    Result.Message = "请勿取消，正在上传 " + filename;
                }
                else if (status.Equals(FrmShowProcess.upload_false))
                {
                    string str = "上传失败！";
                    string returnStr = Result.ErrorMessage;

                    if (returnStr.Equals("RequestTimeTooSkewed"))
                    {
                        str = "计算机时间与服务器时间误差较大，请修改本地时间后重试";
                    }

                    Result.Message = str;
                    Result.IsCompleted = true;
                }
                else if (status.Equals(FrmShowProcess.upload_true))
                {
                    Result.Message = "上传完成！";

                    Result.IsCompleted = true;
                }
                else if (status.Equals(FrmShowProcess.upload_cancel))
                {
                    Result.Message = "您已取消！";

                    Result.IsCompleted = true;
                }

                // Report runs once at the end of the branch, whichever status matched.
                Report();
            }
        }

        /// <summary>
        /// Sets the flag and then waits 500 ms so the transfer loops can observe it. After that,
        /// Upload copies the local file to the desktop, and only the operation types outside the
        /// listed set delete the local file.
        /// </summary>
        public void Cancle()
        {
            // IsCancel is set before Result.IsCancle and before the pause, so the transfer loops
            // can see it during the 500 ms sleep, which blocks the calling thread.
            IsCancel = true;
            Result.IsCancle = true;
            System.Threading.Thread.Sleep(500);

            if (operateType == OperateType.Upload)
            {
                // The local file is copied to the desktop before anything else happens; Upload is
                // excluded from the deletion below, so the original stays in place as well.
                SaveFileToDesk();

                // Only Upload is marked completed here; for downloads the completion comes from
                // the progress reports or from DownLoad's final report.
                Result.IsCompleted = true;
            }

            //修改版本时删除临时文件
            if (operateType != OperateType.UpLoadCustomerTemplate &&
                operateType != OperateType.Upload && operateType != OperateType.UpLoadConnFile &&
                operateType != OperateType.OpenFile && operateType != OperateType.UpVersion)
            {
                // For example, a cancelled DownLoad removes the partial local file, while a
                // cancelled OpenFile keeps it.
                DeleteFile();
            }

            // Always sent, so the subscriber learns of the cancel even when no completion flag was
            // set.
            Report();
        }

        /// <summary>
        /// 桌面保存文件
        /// </summary>
        private void SaveFileToDesk()
        {
            try
            {
                //桌面
                string desktop = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                // filepath is the local file of the upload; for OpenFile and DownLoad it is their
                // download target instead.
                string source = filepath;
                // The backup name is "备份文件", then ToolUtils.getTime(), an underscore and the full
                // file name. The copy overwrites any existing file with that name.
                string target = "备份文件" + ToolUtils.getTime() + "_" + Doc.getFullName(filepath);

                // AlphaFS is used here and in DeleteFile for the path and file calls instead of
                // System.IO.
                string targetFullName = AlphaFS.Path.Combine(desktop, target);
                //保存
                AlphaFS.File.Copy(source, targetFullName, true);

                //打开电脑桌面文件夹
                if (AlphaFS.File.Exists(targetFullName))
                {
                    // Opens Explorer with the backup file selected.
                    Process.Start("Explorer.exe", "/select,\"" + targetFullName + "\"");
                }
            }
            catch (Exception ex)
            {
                // A failed copy or Explorer launch is logged only; Cancle carries on and still
                // reports.
                Logger.Default.Error(ex.Message, ex);
            }
        }


        private void Report()
        {
            if (onReportInfo != null)
            {
                // Invoked synchronously on the thread that called ProgressChanged or Cancle, so a
                // slow subscriber delays the transfer or the cancel.
                onReportInfo(Result);
            }
        }

        //删除文件
        private void DeleteFile()
        {
            try
            {
                // Failures are logged and swallowed, so a locked or missing file never breaks
                // cancel or the error reporting.
                AlphaFS.File.Delete(filepath);
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so the caller's remaining steps (setting
                // IsCompleted, Report) still run.
                Logger.Default.Error(ex.Message, ex);
            }
        }
    }
}
