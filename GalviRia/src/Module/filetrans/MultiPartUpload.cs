/*
 * Uploads a local file to cloud object storage in parts, either through a shared OSS client or
 * through a COS client driven by a CosTransmission helper. UpdateClient asks the backend for
 * temporary credentials and replaces the static clients, bucket name and endpoint, so every
 * instance uses the newest ones. The OSS path needs UpdateClient, then UpdateObjectName, then
 * InitiateMultipartUpload before UploadMultipartOss; that method lists the parts already on the
 * server, uploads the missing 10 MiB pieces, merges them and reports completion.
 * UploadMultipartCos refreshes the client itself, starts a transfer, polls it until it ends and
 * compares the remote size with the local one. Progress, status changes and queue records leave
 * the class only through its public delegate fields, and IsCancel is checked between steps on both
 * paths.
 */
using Aliyun.OSS;
using Aliyun.OSS.Common;
using Aliyun.OSS.Util;
using HeadObjectRequest = COSXML.Model.Object.HeadObjectRequest;
using GalviRia.Common;
using GalviRia.Common.RequestArgs.inputArgs;
using GalviRia.Common.RequestArgs.outputArgs;
using GalviRia.Module.filetrans.Model;
using GalviRia.Util;
using PririVio.SeqNlog;
using PririVio.Utils;
using PririVio.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using static GalviRia.Common.RequestArgs.inputArgs.BaseInputArgs;

namespace GalviRia.Module.filetrans
{
    /// <summary>
    /// 分片上传至Oss
    /// </summary>
    public class MultiPartUpload
    {
        /// <summary>
        /// 分片上传至Oss的客户端
        /// </summary>
        private static volatile OssClient client = null;
        /// <summary>
        /// 分片上传至cos的客户端
        /// </summary>
        private static volatile COSXML.CosXmlServer cosclient;

        /// <summary>
        /// Static, so they are shared by every instance: updateAuthorization overwrites bucketName
        /// and endpoint on each successful credential request, and interfacesUrl is reset by
        /// InitInterface from every constructor.
        /// </summary>
        private static string endpoint = null;
        private static string bucketName = null;
        private static string interfacesUrl = null;

        /// <summary>
        /// 获取文件上传信息的URL
        /// </summary>
        private static readonly string authorizationArgsPartUrl = "/rfs/uploadOuterNetSts";
        /// <summary>
        /// Path that updateAuthorization appends to interfacesUrl to fetch temporary credentials;
        /// the plain authorizationArgsPartUrl above is not used by any method here.
        /// </summary>
        private static readonly string authorizationArgsPartUrlCos = "/rfs/cos/uploadOuterNetSts";
        //获取文件上传地址
        private static readonly string fileUploadPartUrl = "/rfs/getStsUploadPath";
        
        /// <summary>
        /// 判断文件是否已经存在URL
        /// </summary>
        private static readonly string fileIsExistPartUrl = "/rfs/isExistByHash";

        /// <summary>
        /// Raised only from the COS transfer's progress callback, with the completed and total byte
        /// counts it reports.
        /// </summary>
        public EventHandler<FileUploadProgressEventArgs> ReprortProcess;
        public EventHandler ReportCompleteOrCancel;
        /// <summary>
        /// fileSize is re-read from disk at the start of each upload; partCount is computed from it
        /// only on the OSS path, before UploadParts runs.
        /// </summary>
        private long fileSize = 0;
        private long partCount = 0;
        
        /// <summary>
        /// Each holds the last full URL built, including query string, and is overwritten on every
        /// request.
        /// </summary>
        private static string authorizationArgsUrl = string.Empty; //获取阿里云授权信息连接
        private static string fileUploadFileUrl = string.Empty; //获取Oss的文件路径名称
        public EventHandler<FileUploadOssEventArgs> UpdateLocalDataBaseHadler;
        public EventHandler CompleteLocalDBUploadFileInfoHandler;
        /// <summary>
        /// Invoked with the local MD5 path argument and the user info before the part count is
        /// computed and before the upload is queued.
        /// </summary>
        public Action<string, UserDataInfo> SelectLocalDBUploadFileInfoHandler;
        /// <summary>
        /// 文件的MD5值
        /// </summary>
        private string md5;
        /// <summary>
        /// 更新本地存储上传的进度
        /// </summary>
        public Action UpdateLocalDBUploadProcess;
        /// <summary>
        /// 已经上传的大小
        /// </summary>
        private long uploadedSize = 0;
        /// <summary>
        /// 添加文件上传至信息至队列
        /// </summary>
        public Action<FileUploadInfo> AddFileUploadInfoToQueue;
        /// <summary>
        /// 更新文件上传信息至队列
        /// </summary>
        public Action<FileUploadInfo> UpdateFileUploadInfoProcessToQueue;
        /// <summary>
        /// 更新文件上传已经完成
        /// </summary>
        public Action<FileUploadInfo> UpdateFileUploadInfoCompletedToQueue;
        /// <summary>
        /// Receives the record built by TriggerCompletedFileUploadInfoToQueueHandler, which has
        /// HasCompleted set to true, after a successful merge or COS transfer.
        /// </summary>
        public Action<FileUploadInfo> CompletedFileUploadInfoToQueue;
        
        /// <summary>
        /// 更新用户状态
        /// </summary>
        public Action<FileUploadStatus> UpdateUploadState;

        /// <summary>
        /// Receives the byte count a resumed upload starts from, worked out from the parts already
        /// on the server.
        /// </summary>
        public Action<long> SetCurrentSize;

        /// <summary>
        /// 分片大小，10M
        /// </summary>
        public int partSize = 1024 * 1024 * 10;

        /// <summary>
        /// 文件预览的域名
        /// </summary>
        public string previewPath { get; set; }
        /// <summary>
        /// 上传至Oss的Key的路径（包括文件名） 例如：rfs/2018-07/02/hjf.txt
        /// </summary>
        public string ObjectName { get; set; }
        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Set by the public InitiateMultipartUpload and used to list, upload, merge and abort
        /// parts; it is also copied into queue records and, on a NoSuchUpload error, used to delete
        /// the local record.
        /// </summary>
        public string UploadId { get; set; }
        /// <summary>
        /// 文件路径
        /// </summary>
        public string FilePath;
        /// <summary>
        /// 分片的完成状态（成功上传的分片）
        /// </summary>
        private readonly List<PartETag> partETags;
        /// <summary>
        /// 分片上传完成
        /// </summary>
        public bool HasCompleted { get; set; }
        /// <summary>
        /// volatile so that a flag set on one thread is seen by others; both upload methods set it
        /// to true once the upload is queued.
        /// </summary>
        private volatile bool _isUploading = false;

        /// <summary>
        /// Getter and setter go straight to _isUploading with no side effect, unlike IsCancel.
        /// </summary>
        public bool IsUploading
        {
            get => _isUploading;
            set => _isUploading = value;
        }//用于判断是否是上传状态（包括暂停）

        /// <summary>
        /// One helper per instance; it keeps the uploadComplete and uploadResult flags that
        /// UploadMultipartCos polls, and it is the target of CancelUpload when IsCancel is set.
        /// </summary>
        CosTransmission cosTransmission = new CosTransmission();
        /// <summary>
        /// 是否取消
        /// </summary>
        private volatile bool _isCancel = false;

        /// <summary>
        /// The part loops and the COS polling loop read the backing field, so cancellation takes
        /// effect at the next part or the next 500 ms poll.
        /// </summary>
        public bool IsCancel
        {
            get => _isCancel;
            set
            {
                _isCancel = value;
                // Runs on every assignment, including IsCancel = false, so any set also tells the
                // COS transfer to cancel.
                cosTransmission.CancelUpload();
            }
        }//是否取消

        /// <summary>
        /// 文件信息
        /// </summary>
        private readonly FileUploadInfo fileUploadInfo = new FileUploadInfo();

        /// <summary>
        /// partETags must exist before UploadParts clears and refills it; InitInterface runs here
        /// so interfacesUrl is filled before any request URL is built.
        /// </summary>
        public MultiPartUpload()
        {
            partETags = new List<PartETag>();
            InitInterface();
        }

        public static void InitInterface()
        {
            // Static field, so building any instance resets the base URL for all instances.
            interfacesUrl = ConstOperation.DOC_URL;
            
        }


        //获取上传Ur11（oss-cn-hangzhou.aliyuncs.com）、BucketName( 这两个参数由oss服务端直接返回)、accessKeyId、accessKeySecret、securityToken
        private void updateAuthorization(out string accessKeyId, out string accessKeySecret,
            out string expriation, out string securityToken, string now, out string region,out string upload,out string udType)
        {
            // Requests temporary storage credentials from the backend and returns them through the
            // out parameters, while also writing bucketName, endpoint and previewPath directly.
            Request submitdate = new Request();
            // The session token goes in the query string; the request uses a 60000 ms timeout.
            string args = "?token=" + ConstOperation.ParaTokenValue;
            authorizationArgsUrl = interfacesUrl + authorizationArgsPartUrlCos + args;
            string response = submitdate.submitRequest(authorizationArgsUrl, null,
                null, null, 60000, true); //获得请求的上传文件路径的操作

            string status = ToolUtils.getJson(response, ConstOperation.KeyOfStatus);
            // All outputs start empty, so on a non-zero status the caller gets empty strings
            // rather than stale values.
            accessKeyId = string.Empty;
            accessKeySecret = string.Empty;
            expriation = string.Empty;
            securityToken = string.Empty;
            upload = region = udType= string.Empty;
            
            string datas = ToolUtils.getJson(response, ConstOperation.KeyOfDatas);
            // Status "0" marks success; only then are the data fields read.
            if (status == "0")
            {
                accessKeyId = ToolUtils.getJson(datas, "accessKeyId");
                accessKeySecret = ToolUtils.getJson(datas, "accessKeySecret");
                expriation = ToolUtils.getJson(datas, "expiration"); //超时时间
                securityToken = ToolUtils.getJson(datas, "securityToken");
                now = ToolUtils.getJson(datas, "now");
                //上传的Bucket的名称
                bucketName = ToolUtils.getJson(datas, "bucketName");
                //Oss上传的Endpoint
                endpoint =
                    string.Format(ConstOperation.protocol + ToolUtils.getJson(datas, "endPoint"));

                // Unlike bucketName and endpoint, previewPath belongs to this instance only.
                previewPath = ToolUtils.getJson(datas, "previewPath");
                region= ToolUtils.getJson(datas, "region");
                upload = ToolUtils.getJson(datas, "uploadDomain");
                udType = ToolUtils.getJson(datas, "udType");
            }
            else
            {
                // On failure the static bucketName and endpoint keep whatever a previous
                // successful call set.
                Logger.Default.Error(
                    "访问后台接口出现异常，code码为" + status + "访问url为：" + interfacesUrl + authorizationArgsPartUrlCos + ",响应为" +
                    datas);
            }
        }

        /// <summary>
        ///     更换客户端
        /// </summary>
        public void UpdateClient()
        {
            // Builds both storage clients from one credential response, so the COS and OSS clients
            // always hold the same key, secret and token.
            try
            {
                Precodition pre = new Precodition();
                // Without a local connection the method returns and the existing clients stay in
                // place.
                if (pre.LocalConnectionStatus())
                {
                    //获取授权信息的URL
                    string accessKeyId = string.Empty;
                    string accessKeySecret = string.Empty;
                    string expriation = string.Empty;
                    string securityToken = string.Empty;
                    string startTime = string.Empty;
                    string region = string.Empty;
                    string upload = string.Empty;
                    string udType = string.Empty;
                    updateAuthorization(out accessKeyId, out accessKeySecret,
                        out expriation, out securityToken, startTime, out region,out upload,out udType);
                    // udType "1" selects the client that sends uploads through the returned upload
                    // domain; any other value, including empty, uses the plain regional client.
                    if (udType == "1")
                    {
                        // The expiration string is parsed to ticks; if updateAuthorization failed
                        // it is empty, DateTime.Parse throws, and the catch below logs it, so
                        // neither client is replaced.
                        cosclient = cosTransmission.GetCosUpload(accessKeyId, accessKeySecret,
                        region, securityToken, DateTime.Parse(expriation).Ticks,upload);
                    }
                    else
                    {
                        cosclient = cosTransmission.GetCos(accessKeyId, accessKeySecret,
                        region, securityToken, DateTime.Parse(expriation).Ticks);
                    }

                    // The part loops compare the current time against this stamp to decide when to
                    // call UpdateClient again.
                    upOssClientTime = DateTime.Now;

                    Logger.Default.Info("重新创建cosClient：accessKeyId-" + accessKeyId);
                    // The OSS part and merge calls go through their own client, replaced with the
                    // same credentials.
                    client = new OssClient(endpoint, accessKeyId, accessKeySecret, securityToken, new ClientConfiguration());
                }
                
            }
            catch (Exception ex)
            {
                // Any failure, including a bad expiration format, is logged and swallowed; callers
                // get no signal that the clients were not replaced.
                Logger.Default.Error("更新client异常" + ex.Message + "  " + ex.StackTrace);
            }
        }

        /// <summary>
        /// 获取Oss文件路径返回
        /// </summary>
        public void UpdateObjectName(string filePath,UserDataInfo info)
        {
            //获取文件的类型（依据后缀名进行判断）
            string fileType = Doc.getDocType(filePath);
            // The file type comes from the path's extension; the backend picks the storage key
            // from it, and an error status leaves ObjectName empty.
            string objectName = getUploadFileUrl(fileType,info);

            ObjectName = objectName;
        }
        /// <summary>
        /// 获取Oss文件路径返回
        /// </summary>
        public static List<string> updateObjectNames(BatchesGetUploadStoragePathsRequestArgs requestArgs)
        {
            List<string> objectNames = new List<string>();


            return objectNames;
        }

        /// <summary>
        /// 获取上传的路径
        /// </summary>
        /// <param name="fileType"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        private string getUploadFileUrl(string fileType , UserDataInfo info)
        {     
            // Asks the backend for a storage path for this file type; the path is read from the
            // datas field when status is "0", otherwise an empty string is returned.
            string param = "?fileType=" + fileType;
            fileUploadFileUrl = interfacesUrl + fileUploadPartUrl + param;

            Request req = new Request();
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            BaseInputArgs reqArgs = new BaseInputArgs{userdata = info};

            string getResponse = req.submitRequest(fileUploadFileUrl,null
                ,null, null, 60000, true);  

            string fileUploadPath = string.Empty;

            // When the request returns its network-failure text, the method reports WebException,
            // waits one second and calls itself again, with no limit on attempts, until some other
            // response arrives.
            if (getResponse == "网络异常")
            {
                triggerUpdateUploadState(FileUploadStatus.WebException);
                Thread.Sleep(1000);
                return getUploadFileUrl(fileType, info);
            }
            
            string status = ToolUtils.getJson(getResponse, ConstOperation.KeyOfStatus);
            string datas = ToolUtils.getJson(getResponse, ConstOperation.KeyOfDatas);
            if (status == "0")
            {
                fileUploadPath = ToolUtils.getJson(datas, "path");
            }
            else
            {

            }
            return fileUploadPath;
        }

        /// <summary>
        /// （v2 cos上传）文件是否已经上传判断,false全新文件(判断病毒)，true(秒传),string (上传到私有云需要的上传地址)
        /// </summary>
        /// <returns></returns>
        public string FileIsExists(string fileMd5, UserDataInfo info)
        {
            // Queries the backend by MD5 for an existing copy and returns the datas field of a
            // successful reply, or an empty string after reporting OtherException.
            string objectName = string.Empty;

         
            // The MD5 is appended as the last path segment, for example
            // ".../rfs/isExistByHash/<md5>".
            string completeUpload = string.Format(interfacesUrl + fileIsExistPartUrl + "/" + fileMd5);

            Request req = new Request();
            BaseInputArgs reqArgs = new BaseInputArgs { userdata = info };

            string isSuccess = req.HttpGetRequest(completeUpload, reqArgs, null,
                Request.GET, 60000, true);

            if (req.isSuccess(isSuccess))
            {
                objectName = ToolUtils.getJson(isSuccess, ConstOperation.KeyOfDatas);
            }
            else
            {
                triggerUpdateUploadState(FileUploadStatus.OtherException);
            }

            return objectName;
        }

        /// <summary>
        /// （私有云）文件是否已经上传判断,false全新文件(判断病毒)，true(秒传),string (上传到私有云需要的上传地址)
        /// </summary>
        /// <returns></returns>
        public string FileIsExists(string filemd5)
        {
            // Posts the hash to the chat file lookup endpoint and returns its ossUrl; an error
            // reply reports OtherException, and a reply without data returns an empty string.
            string ossURL = string.Empty;
            string interfaceUrl = interfacesUrl + "/im/chat/file/queryChatFileByHash";
            Request req = new Request();
            GlobalChatSendFileInputArgs reqArgs = new GlobalChatSendFileInputArgs
            {
                data = new DataContent { hashCode = filemd5 }
            };
            string result = req.submitRequest(interfaceUrl, reqArgs, null, null, 60000, false);
            if (req.isSuccess(result))
            {
                // A reply that passes isSuccess but has no data object leaves ossURL empty.
                GlobalChatSendFileOuttArgs outarg = Newtonsoft.Json.JsonConvert.DeserializeObject<GlobalChatSendFileOuttArgs>(result);
                if (outarg != null && outarg.data != null)
                    ossURL = outarg.data.ossUrl;
            }
            else
            {
                triggerUpdateUploadState(FileUploadStatus.OtherException);
            }
            return ossURL;
        }

        /// <summary>
        /// 分片上传至Oss
        /// </summary>
        public bool UploadMultipartOss(string fileToUpload, string fileMd5_LocalPath, string fileMd5Str,
          UserDataInfo info)
        {
            // Resumable OSS upload; uses the static client, bucketName and the instance's
            // ObjectName and UploadId, which must already be set by UpdateClient, UpdateObjectName
            // and InitiateMultipartUpload.
            try
            {
                Precodition pre = new Precodition();

                // Blocks the calling thread, polling every 3 seconds, for as long as the local
                // connection is down.
                while (!pre.LocalConnectionStatus())
                {
                    Logger.Default.Debug(FileName + "  网络中断正在重试",
                                 LogCategory.LocalFileTransfer);

                    Thread.Sleep(3000);
                }

                // A cancel before any work returns false without touching the queue or the server.
                if (_isCancel)
                {
                    Logger.Default.Debug("用户取消 " + FileName,
                                   LogCategory.LocalFileTransfer);

                    return false;
                }

                fileSize = Doc.GetFileSize(fileToUpload);

                md5 = fileMd5Str;
                Logger.Default.Debug(string.Format("{0}  MD5{1} filesize {2}", FileName, md5, fileSize),
                                      LogCategory.LocalFileTransfer);

                // Runs before the part count and queueing so the handler can act on the file
                // before the upload starts.
                TriggerSelectLocalDBUploadFileInfoHandler(fileMd5_LocalPath, info);

                // Ceiling of fileSize / partSize; for a 25 MiB file this gives 3 parts.
                partCount = GetPartCount();
                Logger.Default.Debug(string.Format("{0}  MD5{1} filesize {2} partCount{3}", FileName, md5, fileSize, partCount),
                                      LogCategory.LocalFileTransfer);

                // Marks the upload as running before it is queued, so a queue consumer sees it as
                // in progress.
                _isUploading = true;

                TriggerAddFileUploadInfoToQueue();
                Logger.Default.Debug(FileName + "  触发添加或修改文件上传信息到队列",
                                LogCategory.LocalFileTransfer);

                //分片上传
                bool success = true;
                // success is passed by reference and set to false by UploadParts on cancel, on any
                // caught error, or when the part sizes do not add up to fileSize.
                UploadParts(bucketName, ObjectName, fileToUpload, UploadId, ref success, info);

                if (success)
                {
                    //合并分片
                    CompleteMultipartUploadResult completeResult = CompleteUploadPart(bucketName, ObjectName, UploadId, partETags);

                    // The size check against the object's metadata only logs a mismatch; it does
                    // not change the result.
                    ObjectMetadata metadata = client.GetObjectMetadata(completeResult.BucketName, completeResult.Key);
                    if (metadata.ContentLength != fileSize)
                    {
                        Logger.Default.Debug(FileName + " 上传后大小不同不同不同步  " + completeResult.BucketName + " " + completeResult.Key);
                    }

                    if (completeResult != null)
                    {
                        Logger.Default.Debug(string.Format("{0} 完成分片上传 CompleteUploadPart partETags.count {1}", FileName, partETags.Count),
                                        LogCategory.LocalFileTransfer);

                        // Only an HTTP 200 merge result fires the completed-queue handler and
                        // returns true.
                        if (completeResult.HttpStatusCode == HttpStatusCode.OK)
                        {
                            TriggerCompletedFileUploadInfoToQueueHandler();
                            return true;
                        }
                        return false;
                    }

                    Logger.Default.Debug(FileName + " 完成分片上传 CompleteUploadPart invokeError",
                                    LogCategory.LocalFileTransfer);
                    return false;
                }
                return false;
            }
            catch (OssException ex)
            {
                // Bad digest or key errors rebuild the clients so a later attempt uses new
                // credentials; NoSuchUpload deletes the local record for this UploadId so it is
                // not resumed again.
                switch (ex.ErrorCode)
                {
                    case "InvalidDigest":
                    case "InvalidAccessKeyId":
                        UpdateClient();
                        break;
                    case "NoSuchUpload":
                        //删除当前Uploadid
                        FileUploadInfo fileUploadInfo = new FileUploadInfo();
                        fileUploadInfo.UploadId = UploadId;
                        UpdateDataBaseInfo.DeleteFileUploadInfoToDB(fileUploadInfo);
                        break;
                }

                Logger.Default.Error("分片上传出现异常" + ex.Message + "  " + ex.StackTrace);
                return false;
            }
            catch (FileNotFoundException fnet)
            {
                triggerUpdateUploadState(FileUploadStatus.FileNoExist);

                Logger.Default.Error(fnet.Message, fnet);
                return false;
            }
            catch (Exception ex)
            {
                Logger.Default.Error("分片上传出现异常" + ex.Message + "  " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// COS path: unlike the OSS path it calls UpdateClient itself and leaves part splitting to
        /// CosTransmission, then waits for that transfer to finish.
        /// </summary>
        public async Task<bool> UploadMultipartCos(string fileToUpload, string fileMd5_LocalPath, string fileMd5Str,
          UserDataInfo info)
        {
            try
            {
                Precodition pre = new Precodition();

                // Blocks the thread, polling every 3 seconds, while the local connection is down.
                while (!pre.LocalConnectionStatus())
                {
                    Logger.Default.Debug(FileName + "  网络中断正在重试",
                                 LogCategory.LocalFileTransfer);

                    Thread.Sleep(3000);
                }


                if (_isCancel)
                {
                    Logger.Default.Debug("用户取消 " + FileName,
                                   LogCategory.LocalFileTransfer);

                    return false;
                }

                // Throwing here sends a missing file to the FileNotFoundException handler, which
                // reports FileNoExist.
                if (!Alphaleonis.Win32.Filesystem.File.Exists(fileToUpload)) throw new FileNotFoundException("文件不存在", fileToUpload);


                fileSize = Doc.GetFileSize(fileToUpload);

                md5 = fileMd5Str;
                Logger.Default.Debug(string.Format("{0}  MD5{1} filesize {2}", FileName, md5, fileSize),
                                      LogCategory.LocalFileTransfer);


                TriggerSelectLocalDBUploadFileInfoHandler(fileMd5_LocalPath, info);



                _isUploading = true;

                TriggerAddFileUploadInfoToQueue();
                Logger.Default.Debug(FileName + "  触发添加或修改文件上传信息到队列",
                                LogCategory.LocalFileTransfer);

                //重新生成并更换客户端
                UpdateClient();

                // The progress callback forwards the completed and total byte counts to
                // ReprortProcess; completion is detected by polling uploadComplete below.
                cosTransmission.UploadFile(cosclient, bucketName, ObjectName, fileToUpload, (long c, long t) => {
                    ReprortProcess?.Invoke(this, new FileUploadProgressEventArgs() { Completed = c, Total = t });
                });

                // Polls every 500 ms with no time limit; a cancel seen here returns false, and the
                // transfer itself was already told to stop by the IsCancel setter.
                while (!cosTransmission.uploadComplete)
                {
                    if (_isCancel)
                    {
                        Logger.Default.Debug("用户取消 " + FileName,
                                       LogCategory.LocalFileTransfer);

                        return false;
                    }

                    await Task.Delay(500);
                }

                // uploadResult is read only after uploadComplete is true, so it reflects the
                // finished transfer.
                if (cosTransmission.uploadResult)
                {
                    // Both sizes are compared as decimal strings: a 1048576-byte file needs the
                    // HEAD request to report "1048576", and any HEAD failure returns "" and so
                    // fails the check.
                    string cloudFileLength = GetOssMetaDatas(bucketName, ObjectName);

                    if (fileSize.ToString() != cloudFileLength)
                    {
                        return false;
                    }


                    TriggerCompletedFileUploadInfoToQueueHandler();

                    return true;
                }
                return false;
            }
            catch (FileNotFoundException fnet)
            {
                triggerUpdateUploadState(FileUploadStatus.FileNoExist);

                Logger.Default.Error(fnet.Message, fnet);
                return false;
            }
            catch (Exception ex)
            {
                Logger.Default.Error("UploadMultipartCos 上传出现异常" + ex.Message + "  " + ex.StackTrace);

                return false;
            }


        }

        /// <summary>
        /// Sends a HEAD request through the COS client and returns the object size as a string, or
        /// an empty string after logging on any exception.
        /// </summary>
        public string GetOssMetaDatas(string bName,string objectfilename)
        {
            try
            {
                // 文件元数据
                HeadObjectRequest request = new HeadObjectRequest(bName, objectfilename);

                COSXML.Model.Object.HeadObjectResult result = cosclient.HeadObject(request);

                return result.size.ToString();
            }
            catch (WebException webex)
            {
                Logger.Default.Error(webex.Message + "  " + webex.StackTrace, webex);

                return "";
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message + "  " + ex.StackTrace, ex);

                return "";
            }
        }

        /// <summary>
        /// 分片上传enty结束
        /// </summary>
        public void TriggerSelectLocalDBUploadFileInfoHandler(string fileMd5, UserDataInfo info)
        {
            // Forwards to the optional handler; nothing happens when none is attached.
            if (SelectLocalDBUploadFileInfoHandler != null)
            {
                SelectLocalDBUploadFileInfoHandler(fileMd5, info);
            }
        }

        /// <summary>
        /// 分片上传enty结束
        /// </summary>
        public void TriggerCompletedFileUploadInfoToQueueHandler()
        {
            // Builds a new completion record from the current UploadId, md5 and ObjectName,
            // stamped with the current local time.
            FileUploadInfo fileUploadInfo = new FileUploadInfo
            {
                UploadId = UploadId,
                Md5 = md5,
                ObjectName = ObjectName,
                UpdateTime = DateTime.Now.ToString(),
                HasCompleted = true
            };

            if (CompletedFileUploadInfoToQueue != null)
            {
                CompletedFileUploadInfoToQueue(fileUploadInfo);
            }
        }

        /// <summary>
        /// 分片上传
        /// </summary>
        /// <param name="objectName"></param>
        /// <returns></returns>
        public string InitiateMultipartUpload(string objectName)
        {

            // Starts a multipart upload for objectName in the static bucket, stores the returned
            // id in UploadId and returns it; failures are logged and rethrown.
            try
            {
                var request = new InitiateMultipartUploadRequest(bucketName, objectName);


                InitiateMultipartUploadResult result = client.InitiateMultipartUpload(request);
                UploadId = result.UploadId;


            }
            catch (Exception ex)
            {
                Logger.Default.Error(string.Format("获取uploadId出现异常,异常类型{0}message{1},{2}", ex.GetType(), ex.Message, ex.StackTrace));
                throw ex;
            }
            return UploadId;

        }
        /// <summary>
        /// Same request as the public overload, but the id is only returned and UploadId is left
        /// unchanged.
        /// </summary>
        private string InitiateMultipartUpload(string bucketName, string objectName)
        {
            var request = new InitiateMultipartUploadRequest(bucketName, objectName);

            
            InitiateMultipartUploadResult result = client.InitiateMultipartUpload(request);
            return result.UploadId;
        }

        /// <summary>
        /// 添加或者修改文件上传信息到队列
        /// </summary>
        private void TriggerAddFileUploadInfoToQueue()
        {
            // The record carries only the id, MD5 and object name, so the queue consumer can match
            // it to later progress and completion records.
            FileUploadInfo fileUploadInfo = new FileUploadInfo
            {
                UploadId = UploadId,
                Md5 = md5,
                ObjectName = ObjectName,

            };

            if (AddFileUploadInfoToQueue != null)
            {
                AddFileUploadInfoToQueue(fileUploadInfo);
            }
        }



        /// <summary>
        /// Forwards the resume byte count to SetCurrentSize when a handler is attached.
        /// </summary>
        private void triggerSetCurrentUploadedFileSize(long uploadedSize)
        {
            if (SetCurrentSize != null)
                SetCurrentSize(uploadedSize);
        }

        /// <summary>
        /// 更新用户状态
        /// </summary>
        /// <param name="fileUploadStatus"></param>
        private void triggerUpdateUploadState(FileUploadStatus fileUploadStatus)
        {
            // Shared by every failure branch that has to show a state to the user; nothing happens
            // without a handler.
            if (UpdateUploadState != null)
            {
                UpdateUploadState(fileUploadStatus);
            }
        }



        /// <summary>
        /// 分片上传
        /// </summary>
        /// <param name="bucketName">Bucker名称</param>
        /// <param name="objectName">objectnName</param>
        /// <param name="fileToUpload">上传的文件路径</param>
        /// <param name="uploadId">初始化的Id</param>
        private void UploadParts(string bucketName, string objectName, string fileToUpload, string uploadId, ref bool success, UserDataInfo info = null)
        {
            // Uploads every part of the file not yet on the server for uploadId and leaves
            // partETags holding the listed and new parts; the outcome is returned through success,
            // not by exception.
            try
            {
                Precodition pre = new Precodition();

                while (!pre.LocalConnectionStatus())
                {
                    Logger.Default.Debug(FileName + "  网络中断正在重试",
                               LogCategory.LocalFileTransfer);

                    Thread.Sleep(3000);
                }

                // Cleared so a retry on the same instance does not merge ETags from an earlier run
                // twice.
                partETags.Clear();

                PartListing listPartsResult;
                int trasferedNum = 0;

                //获取已经上传的所有文件分片start
                List<Part> parts;
                trasferedNum = GetTrasferedPartList(out listPartsResult, out parts);
                // The listed parts are turned into PartETags with their sizes, so the merge and
                // the final size sum include them.
                partETags.AddRange(parts.Select(x => new PartETag(x.PartNumber, x.ETag, x.PartETag.Crc64, x.Size)));

                // Estimated by counting every listed part as a full part: 3 listed parts give 3 ×
                // 10485760 = 31457280 bytes, even if one of them is the shorter last part.
                uploadedSize = (long)trasferedNum * partSize;

                Logger.Default.Debug(string.Format("{0} trasferedNum {1} uploadedSize{2} ", FileName, trasferedNum, uploadedSize), LogCategory.LocalFileTransfer);

                triggerSetCurrentUploadedFileSize(uploadedSize);

                Logger.Default.Debug(FileName + " 打开Stream ", LogCategory.LocalFileTransfer);
                using (var fs = Alphaleonis.Win32.Filesystem.File.Open(fileToUpload, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    Logger.Default.Debug(FileName + " 打开Stream 成功", LogCategory.LocalFileTransfer);
                    // Walks every part index and skips the parts already on the server, so gaps
                    // are filled. The upload part number is i + 1, because storage part numbers
                    // start at 1.
                    for (var i = 0; i < partCount; i++)
                    {
                        if (parts.Any(x => x.PartNumber == i + 1)) continue;
                        // Rebuilds the clients when the Minutes component of the time since
                        // upOssClientTime was set is over 30.
                        if ((DateTime.Now - upOssClientTime).Minutes > 30) UpdateClient();

                        Logger.Default.Debug(string.Format("{0} 分块{1}开始 总计{2} ", FileName, i, partCount), LogCategory.LocalFileTransfer);

                        if (_isCancel)
                        {
                            Logger.Default.Debug(string.Format("{0} 上传分片取消 时间：{1}", FileName, DateTime.Now), LogCategory.LocalFileTransfer);

                            success = false;
                            return;
                        }


                        //定位到本次上传片的初始位置
                        long startPos = (long)partSize * i;
                        fs.Seek(startPos, SeekOrigin.Begin);

                        // The last part takes the remainder: for a 25 MiB file, part index 2
                        // starts at 20 MiB and is 5 MiB long.
                        long length = partSize < fileSize - startPos ? partSize : fileSize - startPos;

                        // Computing the digest reads length bytes and moves the stream position,
                        // which is why the stream is sought back to startPos before the request is
                        // built.
                        string md5Digest = OssUtils.ComputeContentMd5(fs, length);

                        Logger.Default.Debug(string.Format("{0} 分块{1}  开始字节{2} 长度{3} md5{4}", FileName, i, startPos, length, md5Digest), LogCategory.LocalFileTransfer);

                        //再次定位到本次上传片的初始位置
                        fs.Seek(startPos, SeekOrigin.Begin);

                        var uploadPartRequest = new UploadPartRequest(bucketName, objectName, uploadId)
                        {
                            InputStream = fs,
                            PartSize = length,
                            PartNumber = (i + 1),
                            StreamTransferProgress = streamProgressCallback,
                            Md5Digest = md5Digest
                        };

              
                        Logger.Default.Debug(FileName + " client.UploadPart", LogCategory.LocalFileTransfer);

                        // Errors thrown by the client leave the loop and reach the OssException or
                        // general catch below, which set success to false.
                        UploadPartResult uploadPartResult = client.UploadPart(uploadPartRequest);

                        // A part without an HTTP 200 result is only logged; its missing length
                        // makes the size check after the loop fail.
                        if (uploadPartResult != null && uploadPartResult.HttpStatusCode.Equals(HttpStatusCode.OK))
                        {
                            partETags.Add(uploadPartResult.PartETag);
                            Logger.Default.Debug(string.Format("{0} 分块{1}结束 总计{2} ", FileName, i, partCount), LogCategory.LocalFileTransfer);
                        }
                        else
                        {
                            Logger.Default.Debug(FileName + " upload_result null", LogCategory.LocalFileTransfer);
                        }
                    }
                }

                // Adds the lengths of listed and newly uploaded parts: a 25 MiB file must come to
                // 10 + 10 + 5 MiB, otherwise success is set to false.
                long cloudFileLength = partETags.Sum(x => x.Length);
                if (cloudFileLength != fileSize)
                {
                    Logger.Default.Error(FileName + " 分片总大小与文件大小不同步 即将重试 剩余重试次数");
                    success = false;
                    return;

                }

            }

            catch (OssException ex)
            {
                switch (ex.ErrorCode)
                {
                    case "InvalidDigest":
                    case "InvalidAccessKeyId":
                        UpdateClient();

                        break;
                    case "NoSuchUpload":
                        //删除当前Uploadid
                        FileUploadInfo fileUploadInfo = new FileUploadInfo();
                        fileUploadInfo.UploadId = UploadId;
                        UpdateDataBaseInfo.DeleteFileUploadInfoToDB(fileUploadInfo);

                        break;
                }

                Logger.Default.Error(string.Format("获取已经上传的分片数,异常类型{0}Code{1} RequestId:{2}", ex.GetType(), ex.ErrorCode, ex.RequestId), ex);

                success = false;
            }
            catch (FileNotFoundException fileEx)
            {
                // Goes through the IsCancel property, so the COS transfer is told to cancel as
                // well, and the user is shown FileNoExist.
                IsCancel = true;

                triggerUpdateUploadState(FileUploadStatus.FileNoExist);

                Logger.Default.Error(fileEx.Message, fileEx);
                success = false;
            }
            catch (Exception e)
            {

                Logger.Default.Error(e.Message, e);
                success = false;

            }
        }

        /// <summary>
        /// 分片上传（v2 cos上传）
        /// </summary>
        private void UploadPartsCos(string bucketName, string objectName, string fileToUpload, string uploadId, ref bool success, UserDataInfo info = null)
        {
            // Resume variant that lists existing parts through the COS client and continues from
            // the count of listed parts.
            try
            {
                Precodition pre = new Precodition();

                while (!pre.LocalConnectionStatus())
                {
                    Logger.Default.Debug(FileName + "  网络中断正在重试",
                               LogCategory.LocalFileTransfer);

                    Thread.Sleep(3000);
                }

                partETags.Clear();

                Dictionary<int, string> partTags = new Dictionary<int, string>();
                int trasferedNum = 0;

                //获取已经上传的所有文件分片start
                List<COSXML.Model.Tag.ListParts.Part> parts = cosTransmission.GetParts(cosclient, bucketName, objectName, uploadId);

                // Part numbers arrive as strings and are parsed; a duplicate number makes
                // ToDictionary throw, which the general catch logs before setting success to
                // false.
                partTags = parts.ToDictionary(x => int.Parse(x.partNumber), x => x.eTag);
                trasferedNum = parts.Count;
                // Unlike UploadParts, the resume size is the sum of the sizes reported for each
                // listed part.
                uploadedSize = parts.Sum(x => long.Parse(x.size));

                Logger.Default.Debug(string.Format("{0} trasferedNum {1} uploadedSize{2} ", FileName, trasferedNum, uploadedSize), LogCategory.LocalFileTransfer);

                triggerSetCurrentUploadedFileSize(uploadedSize);

                Logger.Default.Debug(FileName + " 打开Stream ", LogCategory.LocalFileTransfer);
                using (var fs = Alphaleonis.Win32.Filesystem.File.Open(fileToUpload, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    Logger.Default.Debug(FileName + " 打开Stream 成功", LogCategory.LocalFileTransfer);
                    // Resumes at index trasferedNum: with 2 parts listed it uploads part numbers 3
                    // onward, without checking which numbers were listed.
                    for (var i = trasferedNum; i < partCount; i++)
                    {
                        if ((DateTime.Now - upOssClientTime).Minutes > 30) UpdateClient();

                        Logger.Default.Debug(string.Format("{0} 分块{1}开始 总计{2} ", FileName, i, partCount), LogCategory.LocalFileTransfer);

                        if (_isCancel)
                        {
                            Logger.Default.Debug(string.Format("{0} 上传分片取消 时间：{1}", FileName, DateTime.Now), LogCategory.LocalFileTransfer);

                            success = false;
                            return;
                        }


                        //定位到本次上传片的初始位置
                        long startPos = (long)partSize * i;
                        fs.Seek(startPos, SeekOrigin.Begin);

                        long length = partSize < fileSize - startPos ? partSize : fileSize - startPos;

                        string md5Digest = OssUtils.ComputeContentMd5(fs, length);

                        Logger.Default.Debug(string.Format("{0} 分块{1}  开始字节{2} 长度{3} md5{4}", FileName, i, startPos, length, md5Digest), LogCategory.LocalFileTransfer);

                        //再次定位到本次上传片的初始位置
                        fs.Seek(startPos, SeekOrigin.Begin);

                        var uploadPartRequest = new UploadPartRequest(bucketName, objectName, uploadId)
                        {
                            InputStream = fs,
                            PartSize = length,
                            PartNumber = (i + 1),
                            StreamTransferProgress = streamProgressCallback,
                            Md5Digest = md5Digest
                        };


                        Logger.Default.Debug(FileName + " client.UploadPart", LogCategory.LocalFileTransfer);

                        // Each part is sent with the OSS client and the same request shape as in
                        // UploadParts.
                        UploadPartResult uploadPartResult = client.UploadPart(uploadPartRequest);

                        if (uploadPartResult != null && uploadPartResult.HttpStatusCode.Equals(HttpStatusCode.OK))
                        {
                            partETags.Add(uploadPartResult.PartETag);
                            Logger.Default.Debug(string.Format("{0} 分块{1}结束 总计{2} ", FileName, i, partCount), LogCategory.LocalFileTransfer);
                        }
                        else
                        {
                            Logger.Default.Debug(FileName + " upload_result null", LogCategory.LocalFileTransfer);
                        }
                    }
                }

                long cloudFileLength = partETags.Sum(x => x.Length);
                if (cloudFileLength != fileSize)
                {
                    Logger.Default.Error(FileName + " 分片总大小与文件大小不同步 即将重试 剩余重试次数");
                    success = false;
                    return;

                }

            }

            catch (OssException ex)
            {
                switch (ex.ErrorCode)
                {
                    case "InvalidDigest":
                    case "InvalidAccessKeyId":
                        UpdateClient();

                        break;
                    case "NoSuchUpload":
                        //删除当前Uploadid
                        FileUploadInfo fileUploadInfo = new FileUploadInfo();
                        fileUploadInfo.UploadId = UploadId;
                        UpdateDataBaseInfo.DeleteFileUploadInfoToDB(fileUploadInfo);

                        break;
                }

                Logger.Default.Error(string.Format("获取已经上传的分片数,异常类型{0}Code{1} RequestId:{2}", ex.GetType(), ex.ErrorCode, ex.RequestId), ex);

                success = false;
            }
            catch (FileNotFoundException fileEx)
            {
                // Sets cancel through the property, so the COS transfer is told to stop too.
                IsCancel = true;

                triggerUpdateUploadState(FileUploadStatus.FileNoExist);

                Logger.Default.Error(fileEx.Message, fileEx);
                success = false;
            }
            catch (Exception e)
            {

                Logger.Default.Error(e.Message, e);
                success = false;

            }
        }

        /// <summary>
        /// 获取文件的分片数
        /// </summary>
        /// <returns></returns>
        private long GetPartCount()
        {
            // Ceiling division: 25 MiB / 10 MiB is 2 with a remainder, so 3; an empty file gives 0
            // parts.
            long partCount = fileSize / partSize;
            if (fileSize % partSize != 0)
            {
                partCount++;
            }
            return partCount;
        }

        /// <summary>
        ///返回分片个数 并且把输出参数outParts赋值
        /// </summary>
        /// <returns></returns>
        private int GetTrasferedPartList(out PartListing listPartsResult, out List<Part> outParts)
        {
            // Pages through ListParts starting at marker 0, feeding each NextPartNumberMarker into
            // the next request until IsTruncated is false; returns the total number of parts
            // across pages, and listPartsResult ends as the last page.
            int pageNum = 0;
            outParts = new List<Part>();

            int PartNumberMarker = 0;

            do
            {

                ListPartsRequest listPartsRequest = new ListPartsRequest(bucketName, ObjectName, UploadId)
                {
                    PartNumberMarker = PartNumberMarker
                };
                listPartsResult = client.ListParts(listPartsRequest);

                IEnumerable<Part> parts = listPartsResult.Parts;

                foreach (var part in parts)
                {
                    pageNum = pageNum + 1;
                    outParts.Add(part);
                }

                PartNumberMarker = listPartsResult.NextPartNumberMarker;
            } while (listPartsResult.IsTruncated);

            return pageNum;
        }

        /// <summary>
        /// 合并分片
        /// </summary>
        /// <param name="bucketName"></param>
        /// <param name="objectName"></param>
        /// <param name="uploadId"></param>
        /// <param name="partETags"></param>
        /// <returns></returns>
        private CompleteMultipartUploadResult CompleteUploadPart(string bucketName, string objectName, string uploadId, List<PartETag> partETags)
        {
            // Merges the parts in partETags in list order and returns the result, or null after
            // logging if the request throws.
            CompleteMultipartUploadResult result = null;
            try
            {

                //生成CompleteUpload请求

                CompleteMultipartUploadRequest completeMultipartUploadRequest =
                  new CompleteMultipartUploadRequest(bucketName, objectName, uploadId);

                foreach (var partETag in partETags)
                {

                    completeMultipartUploadRequest.PartETags.Add(partETag);
                }

                result = client.CompleteMultipartUpload(completeMultipartUploadRequest);


            }
            catch (Exception ex)
            {

                Logger.Default.Error(string.Format("合并分片出现异常,异常类型{0}message{1},{2}", ex.GetType(), ex.Message, ex.StackTrace));
            }

            return result;

        }

        /// <summary>
        ///     上传进度回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void streamProgressCallback(object sender, StreamTransferProgressArgs args)
        {
        }
        


        /// <summary>
        ///     取消操作
        /// </summary>
        /// <returns></returns>
        public bool CancelUpload(out string error)
        {
            // Aborts the multipart upload for the current bucket, ObjectName and UploadId; error
            // is set to empty and not changed, and a failure is only logged and returns false.
            error = string.Empty;
            try
            {
                var request = new AbortMultipartUploadRequest(bucketName, ObjectName, UploadId);

                client.AbortMultipartUpload(request);
                Console.WriteLine("取消分片上传成功");
                return true;
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
                return false;
            }
        }
        /// <summary>
        /// Set by UpdateClient each time it builds new clients and read by the part loops.
        /// </summary>
        private DateTime upOssClientTime;

        /// <summary>
        /// Groups what concurrent part uploads would share: the target object, the ETag list, part
        /// counters, a lock object and an event to wait on.
        /// </summary>
        public class UploadPartContext
        {
            public string BucketName { get; set; }

            public string ObjectName { get; set; }

            public List<PartETag> PartETags { get; set; }

            public string UploadId { get; set; }

            public long TotalParts { get; set; }

            public long CompletedParts { get; set; }

            public object SyncLock { get; set; }

            public ManualResetEvent WaitEvent { get; set; }
        }

        /// <summary>
        /// Pairs one shared context with the stream and part number of a single part.
        /// </summary>
        public class UploadPartContextWrapper
        {
            public UploadPartContext Context { get; set; }

            public int PartNumber { get; set; }

            public Stream PartStream { get; set; }

            public UploadPartContextWrapper(UploadPartContext context, Stream partStream, int partNumber)
            {
                Context = context;
                PartStream = partStream;
                PartNumber = partNumber;
            }
        }
    }
}
