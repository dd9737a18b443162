/*
 * Moves files between local disk or memory and a COS bucket through the COSXML SDK. The three
 * factories build a CosXmlServer over HTTPS with the app's proxy settings and temporary-key
 * credentials, and every transfer method takes that server as its first argument. UploadFile and
 * DownLoadFile run TransferManager tasks and keep the running task in a field so the cancel
 * methods, called separately, can pause and cancel it. A single cancel flag is shared by both
 * directions. The remaining helpers are synchronous: ranged reads, part listing, part upload,
 * completion and abort of a multipart upload; most report failure only through their return value
 * and console output.
 */
using COSXML;
using COSXML.Auth;
using COSXML.Model.Object;
using COSXML.Model.Tag.ListParts;
using COSXML.Transfer;
using PririVio.Utils;
using PririVio.Model.FileChecked;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalviRia.Common;
using COSXML.Callback;
using COSXML.Utils;
using GalviRia.Util;
using PririVio.SeqNlog;
using GalviRia.Forms;

namespace GalviRia.Module.filetrans
{
    class CosTransmission
    {
        /// <summary>
        /// Set by both cancel methods and checked at the start of UploadFile and DownLoadFile;
        /// nothing in this class sets it back to false, so once it is set, every later transfer
        /// through this instance returns at that check without contacting COS.
        /// </summary>
        private bool cancel = false;

        /// <summary>
        /// Hold the transfer in flight so CancelUpload and CancelDownload can reach it; each
        /// transfer method sets its task before the await and clears it in finally, so null means
        /// no task is running on that path.
        /// </summary>
        private COSXMLUploadTask uploadTask = null;
        private COSXMLDownloadTask downloadTask = null;

        /// <summary>
        /// Outcome flags for callers that poll instead of awaiting: uploadComplete becomes true
        /// when UploadFile ends in success or any caught exception, and uploadResult then tells
        /// which. The early return at the cancel check changes neither flag.
        /// </summary>
        internal bool uploadComplete = false;
        internal bool uploadResult = false;
        /// <summary>
        /// 初始化Cos实例，通过密钥
        /// </summary>
        /// <param name="accessKeyId">密钥Id</param>
        /// <param name="accessKeySecret">密钥</param>
        /// <param name="region">地域</param>
        /// <param name="token">临时Token</param>
        /// <param name="tmpExpireTime">过期时间</param>
        internal CosXmlServer GetCos(string accessKeyId, string accessKeySecret, string region, string token, long tmpExpireTime)
        {
            // Region plus HTTPS only; unlike GetCosUpload and GetCosDownload, no host is set here,
            // so the SDK chooses the endpoint from the bucket and region.
            CosXmlConfig.Builder builder = new CosXmlConfig.Builder()
            .SetRegion(region)
            .IsHttps(true);  //使用HTTPS请求, 默认为HTTP请求

            // The proxy switch is the static FrmProxy.isOpenProxy, while host and port come from
            // Common.Global.proxy.Address, which must therefore be non-null whenever the switch is
            // on.
            if (FrmProxy.isOpenProxy)
            {
                builder.SetProxyHost(Common.Global.proxy.Address.Host);
                builder.SetProxyPort(Common.Global.proxy.Address.Port);
                // Credentials are added only when a proxy user name was entered; an empty name
                // means the proxy is used without authentication.
                if (FrmProxy.Proxy_Name.Length > 0)
                {
                    builder.SetProxyUserName(FrmProxy.Proxy_Name);
                    builder.SetProxyUserPassword(FrmProxy.Proxy_Password);
                }
            }
            CosXmlConfig config = builder.Build();  // 创建 CosXmlConfig 对象, 根据需要修改默认的配置参数

            // The temporary key pair, session token and expiry go to
            // CustomQCloudCredentialProvider, whose Refresh override can later fetch new keys from
            // the backend.
            QCloudCredentialProvider cosCredentialProvider = new CustomQCloudCredentialProvider(accessKeyId, accessKeySecret, tmpExpireTime, token);

            CosXmlServer cosXml = new CosXmlServer(config, cosCredentialProvider);
            return cosXml;
        }

        /// <summary>
        /// 初始化Cos实例，通过密钥
        /// </summary>
        /// <param name="accessKeyId">密钥Id</param>
        /// <param name="accessKeySecret">密钥</param>
        /// <param name="region">地域</param>
        /// <param name="token">临时Token</param>
        /// <param name="tmpExpireTime">过期时间</param>
        internal CosXmlServer GetCosUpload(string accessKeyId, string accessKeySecret, string region, string token, long tmpExpireTime, string uploadDomain)
        {
            // Logs the domain even when it is empty. For a null or empty uploadDomain the default
            // host is kept and the client matches GetCos; any other value replaces the host for
            // every request made through this client.
            Logger.Default.Debug("启用加速{0}", uploadDomain);
            CosXmlConfig.Builder builder = new CosXmlConfig.Builder()
            .SetRegion(region)
            .IsHttps(true);  //使用HTTPS请求, 默认为HTTP请求

            if (!string.IsNullOrEmpty(uploadDomain))
                builder.SetHost(uploadDomain);

            if (FrmProxy.isOpenProxy)
            {
                builder.SetProxyHost(Common.Global.proxy.Address.Host);
                builder.SetProxyPort(Common.Global.proxy.Address.Port);
                if (FrmProxy.Proxy_Name.Length > 0)
                {
                    builder.SetProxyUserName(FrmProxy.Proxy_Name);
                    builder.SetProxyUserPassword(FrmProxy.Proxy_Password);
                }
            }
            CosXmlConfig config = builder.Build();  // 创建 CosXmlConfig 对象, 根据需要修改默认的配置参数
            QCloudCredentialProvider cosCredentialProvider = new CustomQCloudCredentialProvider(accessKeyId, accessKeySecret, tmpExpireTime, token);
            CosXmlServer cosXml = new CosXmlServer(config, cosCredentialProvider);
            return cosXml;
        }

        /// <summary>
        /// 初始化Cos实例，通过密钥
        /// </summary>
        /// <param name="accessKeyId">密钥Id</param>
        /// <param name="accessKeySecret">密钥</param>
        /// <param name="region">地域</param>
        /// <param name="token">临时Token</param>
        /// <param name="tmpExpireTime">过期时间</param>
        internal CosXmlServer GetCosDownload(string accessKeyId, string accessKeySecret, string region, string token, long tmpExpireTime, string downloadDomain)
        {
            // Same as GetCosUpload but for the download domain. The proxy block and credential
            // provider are identical in all three factories, so a change to one belongs in the
            // others too.
            Logger.Default.Debug("启用加速{0}", downloadDomain);
            CosXmlConfig.Builder builder = new CosXmlConfig.Builder()
            .SetRegion(region)
            .IsHttps(true);  //使用HTTPS请求, 默认为HTTP请求

            if (!string.IsNullOrEmpty(downloadDomain))
                builder.SetHost(downloadDomain);

            if (FrmProxy.isOpenProxy)
            {
                builder.SetProxyHost(Common.Global.proxy.Address.Host);
                builder.SetProxyPort(Common.Global.proxy.Address.Port);
                if (FrmProxy.Proxy_Name.Length > 0)
                {
                    builder.SetProxyUserName(FrmProxy.Proxy_Name);
                    builder.SetProxyUserPassword(FrmProxy.Proxy_Password);
                }
            }
            CosXmlConfig config = builder.Build();  // 创建 CosXmlConfig 对象, 根据需要修改默认的配置参数
            QCloudCredentialProvider cosCredentialProvider = new CustomQCloudCredentialProvider(accessKeyId, accessKeySecret, tmpExpireTime, token);
            CosXmlServer cosXml = new CosXmlServer(config, cosCredentialProvider);
            return cosXml;
        }


        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="cosXml">Cos实例</param>
        /// <param name="bucket">存储桶 格式：BucketName-APPID</param>
        /// <param name="cosPath">对象在存储桶中的位置标识符，即称对象键。</param>
        /// <param name="fileName">本地文件路径</param>
        /// <param name="progressCallback">文件上传进度</param>
        internal async Task<bool> UploadFile(CosXmlServer cosXml, string bucket, string cosPath, string fileName, Action<long, long> progressCallback)
        {
            // Files larger than DivisionForUpload (10 MiB) are sent as a multipart upload in
            // SliceSizeForUpload parts (5 MiB): a 23 MiB file becomes four 5 MiB parts and one 3
            // MiB part, while a 4 MiB file goes in one request.
            TransferConfig transferConfig = new TransferConfig();
            transferConfig.DivisionForUpload = 10 * 1024 * 1024;
            transferConfig.SliceSizeForUpload = 5 * 1024 * 1024;
            TransferManager transferManager = new TransferManager(cosXml, transferConfig);
            // Stored in the field before the await so CancelUpload can stop it while UploadAsync
            // is running.
            uploadTask = new COSXMLUploadTask(bucket, cosPath);
            uploadTask.throwExceptionIfCancelled = true;  // 如果取消任务，是否抛CosClientException异常，默认抛
            uploadTask.SetSrcPath(fileName);
            // Passes the SDK's (bytes done, total bytes) through unchanged; progressCallback must
            // not be null, because the lambda calls it without a check.
            uploadTask.progressCallback = (long completed, long total) =>
            {
                progressCallback(completed, total);
            };
            try
            {
                // Checked after the task is built but before any network call; this return still
                // runs finally, which leaves uploadTask null.
                if (cancel)
                {
                    return false;
                }

                // Awaits the whole transfer, single or multipart; reaching the next line means the
                // object is stored, so both flags become true below.
                COSXMLUploadTask.UploadTaskResult result = await transferManager.UploadAsync(uploadTask);
                Console.WriteLine(result.GetResultInfo());
                // 获取文件 eTag 
                string eTag = result.eTag;
                uploadComplete = uploadResult = true;
                return true;
            }
            catch (COSXML.CosException.CosClientException clientEx)
            {
                // Client-side errors land here, including a cancellation raised because
                // throwExceptionIfCancelled is set; each catch marks the upload complete and then
                // falls through to the shared false result after the blocks.
                Logger.Default.Error(string.Format("UploadFile {0}  CosClientException {1}", fileName, clientEx), LogCategory.Exception);
                uploadComplete = true;
            }
            catch (COSXML.CosException.CosServerException serverEx)
            {
                Logger.Default.Error("UploadFile " + fileName + "  CosServerException " + serverEx.GetInfo(), LogCategory.Exception);
                uploadComplete = true;
            }
            catch (Exception)
            {
                // Any other exception is logged at debug level without its message, and the caller
                // still gets false.
                Logger.Default.Debug("UploadFile " + fileName + "  上传异常", LogCategory.Detail);
                uploadComplete = true;
            }
            finally
            {
                // Runs on every exit, including the early cancel return, so a later CancelUpload
                // finds no task to stop.
                uploadTask = null;
            }

            // Reached only after a catch block: uploadComplete true with uploadResult false tells
            // a polling caller that the upload failed.
            uploadResult = false;
            return false;
        }
        /// <summary>
        /// 上传取消
        /// </summary>
        internal void CancelUpload()
        {
            try
            {
                // The flag is set first so a transfer that has not reached its check returns
                // without starting; Pause then Cancel stop one that is already running, and the
                // null checks cover the time after finally has cleared the field. Exceptions from
                // the SDK are swallowed, so this method never throws.
                cancel = true;
                uploadTask?.Pause();
                uploadTask?.Cancel();
            }
            catch
            {
            }
        }
        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="cosXml">Cos实例</param>
        /// <param name="bucket">存储桶 格式：BucketName-APPID</param>
        /// <param name="cosPath">对象在存储桶中的位置标识符，即称对象键。</param>
        /// <param name="fileName">本地文件路径</param>
        internal async Task<FileDownState> DownLoadFile(CosXmlServer cosXml, string bucket, string cosPath, string dir, string fileName, Action<long, long> progressCallback)
        {
            // At most one of IsCancel, IsSucess or Exception is set on any path; none set means a
            // failure other than a credential error.
            FileDownState fileDownState = new FileDownState();
            // Default TransferConfig: unlike UploadFile, no division threshold or part size is
            // chosen here.
            TransferConfig transferConfig = new TransferConfig();

            TransferManager transferManager = new TransferManager(cosXml, transferConfig);
            // dir is the local folder and fileName the local file name; the task is kept in
            // downloadTask so CancelDownload can reach it during DownloadAsync.
            downloadTask = new COSXMLDownloadTask(bucket, cosPath, dir, fileName);
            downloadTask.progressCallback = (long completed, long total) =>
            {
                progressCallback(completed, total);
            };
         
            try
            {

                // This is the same flag uploads use, so an earlier CancelUpload also makes this
                // return with IsCancel set.
                if (cancel)
                {
                    fileDownState.IsCancel = true;
                    return fileDownState;
                }

                COSXMLDownloadTask.DownloadTaskResult result = await transferManager.DownloadAsync(downloadTask);
                Console.WriteLine(result.GetResultInfo());
                // 获取文件 eTag 
                string eTag = result.eTag;
                fileDownState.IsSucess = true;
                return fileDownState;
            }
            catch (COSXML.CosException.CosClientException clientEx)
            {
                // Client errors leave every flag unset, so the caller sees a plain failure.
                Logger.Default.Error(string.Format("DownLoadFile {0}  CosClientException {1}", fileName, clientEx), LogCategory.Exception);
            }
            catch (COSXML.CosException.CosServerException serverEx)
            {
                Logger.Default.Error("DownLoadFile " + fileName + "  CosServerException " + serverEx.GetInfo(), LogCategory.Exception);
                // Only InvalidAccessKeyId and ExpiredToken set Exception, which marks a credential
                // problem; any other code, such as NoSuchKey, leaves it false.
                if (serverEx.errorCode == "InvalidAccessKeyId" || serverEx.errorCode == "ExpiredToken")
                {
                    fileDownState.Exception = true;
                }
            }
            finally
            {
                // Exceptions other than the two COS types are not caught and reach the caller, but
                // this block still clears downloadTask.
                downloadTask = null;
            }
            return fileDownState;
        }

        /// <summary>
        /// 取消下载
        /// </summary>
        internal void CancelDownload()
        {
            try
            {
                // Mirrors CancelUpload for the download task; because the flag is shared, later
                // uploads on this instance are stopped as well.
                cancel = true;
                downloadTask?.Pause();
                downloadTask?.Cancel();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 下载文件到内存
        /// </summary>
        internal byte[] downloadToMem(CosXmlServer cosXml, string bucket, string cosPath, long startPoint, long endPoint)
        {
            try
            {
                // Reads only the requested byte range into memory. HTTP ranges include both ends,
                // so startPoint 0 and endPoint 1023 return 1024 bytes.
                GetObjectBytesRequest request = new GetObjectBytesRequest(bucket, cosPath);
                request.SetRange(startPoint, endPoint);
                // Synchronous call that blocks the calling thread until the range has arrived.
                GetObjectBytesResult result = cosXml.GetObject(request);
                return result.content;
            }
            catch (COSXML.CosException.CosClientException clientEx)
            {
                // Unlike the other helpers, this one logs and rethrows, so callers must handle
                // CosClientException and CosServerException; other exception types pass through
                // without being logged.
                Logger.Default.Error(string.Format("downloadToMemCosClientException {0}", clientEx), LogCategory.Exception);
                throw clientEx;
            }
            catch (COSXML.CosException.CosServerException serverEx)
            {
                Logger.Default.Error("downloadToMem CosServerException " + serverEx.GetInfo(), LogCategory.Exception);
                throw serverEx;
            }
        }

        /// <summary>
        /// 查询已上传的分块
        /// </summary>
        internal List<Part> GetParts(CosXmlServer cosXml, string bucket, string cosPath, string uploadId)
        {
            try
            {
                // uploadId must come from an earlier multipart initiation; each returned Part
                // carries the part number and ETag the service has recorded for it.
                ListPartsRequest listPartsRequest = new ListPartsRequest(bucket, cosPath, uploadId);
                ListPartsResult listPartsResult = cosXml.ListParts(listPartsRequest);
                List<Part> finishedParts = listPartsResult.listParts.parts;
                Console.WriteLine(listPartsResult.GetResultInfo());
                return finishedParts;
            }
            catch (COSXML.CosException.CosClientException clientEx)
            {
                Console.WriteLine("CosClientException: " + clientEx);
            }
            catch (COSXML.CosException.CosServerException serverEx)
            {
                Console.WriteLine("CosServerException: " + serverEx.GetInfo());
            }
            // Failures are written only to the console, so an empty list means either that no
            // parts exist or that the query failed.
            return new List<Part>();
        }
        /// <summary>
        /// 上传分块
        /// </summary>
        internal string UploadPart(CosXmlServer cosXml, string bucket, string cosPath, string uploadId, int partNumber, string srcPath)
        {
            try
            {
                // Offset 0 with length -1 sends the whole srcPath file as part partNumber, so each
                // part must already exist as its own local file.
                UploadPartRequest request = new UploadPartRequest(bucket, cosPath, partNumber, uploadId, srcPath, 0, -1);
                //设置进度回调
                request.SetCosProgressCallback(delegate (long completed, long total)
                {
                    // Prints the percentage with up to two decimals: 1 of 3 bytes prints "progress
                    // = 33.33%", and all bytes print "progress = 100%".
                    Console.WriteLine(String.Format("progress = {0:##.##}%", completed * 100.0 / total));
                });
                UploadPartResult result = cosXml.UploadPart(request);
                // Keep this ETag with its part number; CompleteMultipartUploadRequest needs both.
                string eTag = result.eTag;
                return eTag;
            }
            catch (COSXML.CosException.CosClientException clientEx)
            {
                Console.WriteLine("CosClientException: " + clientEx);
            }
            catch (COSXML.CosException.CosServerException serverEx)
            {
                Console.WriteLine("CosServerException: " + serverEx.GetInfo());
            }
            // An empty string means the part was not stored; the error details go only to the
            // console.
            return "";
        }
        /// <summary>
        /// 完成分块上传
        /// </summary>
        internal bool CompleteMultipartUploadRequest(CosXmlServer cosXml, string bucket, string cosPath, string uploadId, Dictionary<int, string> parts)
        {
            try
            {
                // parts maps each part number to the ETag returned by UploadPart, for example {1:
                // "etagA", 2: "etagB"} for a two-part upload.
                CompleteMultipartUploadRequest request = new COSXML.Model.Object.CompleteMultipartUploadRequest(bucket, cosPath, uploadId);
                request.SetPartNumberAndETag(parts);
                CompleteMultipartUploadResult result = cosXml.CompleteMultiUpload(request);
                Console.WriteLine(result.GetResultInfo());
                return true;
            }
            catch (COSXML.CosException.CosClientException clientEx)
            {
                Console.WriteLine("CosClientException: " + clientEx);
            }
            catch (COSXML.CosException.CosServerException serverEx)
            {
                Console.WriteLine("CosServerException: " + serverEx.GetInfo());
            }
            // false means the parts were not assembled into the object.
            return false;
        }

        /// <summary>
        /// 终止分片上传
        /// </summary>
        internal void AbortMultipartUploadRequest(CosXmlServer cosXml, string bucket, string cosPath, string uploadId)
        {
            try
            {
                // Discards the multipart upload and the parts stored under uploadId. The result is
                // only printed, and errors are printed and swallowed, so the caller gets no signal
                // of success or failure.
                AbortMultipartUploadRequest request = new COSXML.Model.Object.AbortMultipartUploadRequest(bucket, cosPath, uploadId);
                AbortMultipartUploadResult result = cosXml.AbortMultiUpload(request);
                Console.WriteLine(result.GetResultInfo());
            }
            catch (COSXML.CosException.CosClientException clientEx)
            {
                Console.WriteLine("CosClientException: " + clientEx);
            }
            catch (COSXML.CosException.CosServerException serverEx)
            {
                Console.WriteLine("CosServerException: " + serverEx.GetInfo());
            }
        }
    }
}
