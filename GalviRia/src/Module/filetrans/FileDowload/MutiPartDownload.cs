/*
 * Fetches a remote file to a local path in fixed-size byte ranges, resuming interrupted downloads
 * and reporting progress through delegates. OssDownloadChunkedCutFile is the main path. It asks
 * the backend for the object's length, gets temporary credentials through UpdateClient, appends
 * each range to one temporary file named after the guid, then renames it, checks its length and
 * may run an external export tool on it. OssDownloadChunkedFile is an older path that saves each
 * range to its own numbered chunk file and joins them with MergeFiles before an optional MD5
 * check. Both paths share the byte counters, the cancel flag and the static storage clients, so
 * two downloads run through one instance would mix their counts.
 */
using Alphaleonis.Win32.Filesystem;
using Aliyun.OSS;
using Aliyun.OSS.Common;
using GalviRia.Common;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Threading;
using PririVio.SeqNlog;
using GalviRia.Module.filetrans.Model;
using GalviRia.Common.RequestArgs.inputArgs;
using GalviRia.Trasnfer.Services;
using GalviRia.Util;
using PririVio.Utils;
using PririVio.Model;
using COSXML.CosException;
using COSXML;
using PririVio.Model.FileChecked;
using FileInfo = Alphaleonis.Win32.Filesystem.FileInfo;
using DirectoryInfo = Alphaleonis.Win32.Filesystem.DirectoryInfo;
using File = Alphaleonis.Win32.Filesystem.File;
using Directory = Alphaleonis.Win32.Filesystem.Directory;
using Path = Alphaleonis.Win32.Filesystem.Path;
using System.Diagnostics;
using GalviRia.Module.filetrans.FileDowload;
using GalviRia.Module.filetrans.FileDownload;
using PririVio.Enums;
using PririVio.ConsoleExportDocument.Enums;

namespace GalviRia.Module.filetrans.FileDowload
{
    /// <summary>
    /// Per-download state lives in instance fields that callers read for progress and cancellation.
    /// The two storage clients are static, so a credential refresh made by one instance replaces
    /// the client that every instance uses.
    /// </summary>
    public class MutiPartDownload
    {
        /// <summary>
        /// 下载文件地址
        /// </summary>
        /// 
        private string endpoint = null;
        /// <summary>
        /// Relative path added to the backend base address. GetOssFilePath appends the query string
        /// with docId and, when present, orgId.
        /// </summary>
        private readonly string downPartUrl = "/rfs/downloadOuterNetByDocId";
        private readonly string authorizationArgsPartUrl = "/rfs/uploadOuterNetSts";
        /// <summary>
        /// updateAuthorization requests credentials from this path, with the current token added as
        /// a query parameter.
        /// </summary>
        private readonly string authorizationArgsPartUrlCos = "/rfs/cos/uploadOuterNetSts";

        /// <summary>
        /// Holds the last address built by GetOssFilePath; each call overwrites it.
        /// </summary>
        private string downLoadFileInterfaceUrl = null;
        /// <summary>
        /// Filled from the credential response in updateAuthorization and read by both download
        /// paths, so a successful UpdateClient must come before the first range request.
        /// </summary>
        private string bucketName = null;

        /// <summary>
        /// Base backend address, copied from ConstOperation.DOC_URL when the instance is built.
        /// </summary>
        private string interfaceUrl = null;
        private string authorizationArgsUrl;

        /// <summary>
        /// Wraps the COS SDK calls that build clients and fetch a byte range into memory.
        /// </summary>
        CosTransmission cosTransmission = new CosTransmission();

        /// <summary>
        /// Static and volatile, so every instance shares one client and a reassignment is visible
        /// to other threads. Only the older chunk-file path reads it.
        /// </summary>
        private static volatile OssClient downLoadOssClient;
        /// <summary>
        /// Static and rebuilt by UpdateClient on every credential refresh.
        /// OssDownloadChunkedFileAppend reads it for each range, so a refresh made after a 403
        /// takes effect on the next retry.
        /// </summary>
        private static volatile CosXmlServer cosclient;
        public delegate void ReportProgress(int progress);
        /// <summary>
        /// Each entry is a two-element array of inclusive start and end byte offsets.
        /// ossDownloadFile rebuilds the list for every download.
        /// </summary>
        public List<long[]> oss_glo_down_ChunkList = new List<long[]>();

        /// <summary>
        /// 总文件大小
        /// </summary>
        public long glo_down_allsize = 0L;
        /// <summary>
        /// 分块文件大小默认大小为4mb大小
        /// </summary>
        public long glo_down_SizeChunk = (long)4 * 1024 * 1024;
        /// <summary>
        /// 线程池实例对象
        /// </summary>
        public ExThreadPool downloadPool = null;
        /// <summary>
        /// 文件传输的线程的数量
        /// </summary>
        /// 
        public int glo_down_MaxThread = 1;

        /// <summary>
        /// 当前文件大小
        /// </summary>
        public long glo_down_currentsize = 0L;
        /// <summary>
        /// Checked before each range and inside the retry loops. Once set, the loops stop, and
        /// getObject deletes the chunk it was writing.
        /// </summary>
        private bool glo_down_iscancel = false;

        /// <summary>
        /// Holds the last error code recorded by the download paths. It starts as
        /// NotExistException, and a verified main download sets it back to that value.
        /// </summary>
        private TransFileInfoOssException transFileInfoOssException = TransFileInfoOssException.NotExistException;

        /// <summary>
        /// The setter ignores its value, so assigning false also sets the flag to true. A cancelled
        /// instance stays cancelled.
        /// </summary>
        public bool IsCancel { get {return glo_down_iscancel; } set { glo_down_iscancel = true; } }

        public long ObjectSize { get; set; }

        public TransFileInfoOssException TransFileInfoOssException { get { return transFileInfoOssException; } }

        /// <summary>
        /// Called after every written block with the rounded percentage from getDownloadProcess.
        /// </summary>
        public ReportProgress onReportProgress;

        /// <summary>
        /// 文件名称 加进度
        /// </summary>
        public Action<int, string, string> ReportProgressAndSpeed;

        /// <summary>
        /// Time of the last throttled report. It starts at DateTime.MinValue, so the first
        /// GetTimeSpan call returns a huge span and the first speed report goes out at once.
        /// </summary>
        private DateTime _lastTime;

        /// <summary>
        /// //下载oss错误
        /// </summary>
        public Action<TransFileInfoOssException, string> OssExceptionHandler;

        /// <summary>
        /// Retry budget for failed credential requests. It is only ever decremented, so every call
        /// on this instance shares the same two extra attempts.
        /// </summary>
        private int requestCount = 2;

        /// <summary>
        /// Running byte count that also includes chunk files already on disk. Unlike
        /// glo_down_currentsize, it is not rolled back when a range fails.
        /// </summary>
        public long currentsize = 0L;

        /// <summary>
        /// Set to true whenever bytes are counted. Nothing in this class sets it back to false.
        /// </summary>
        public bool updateByteData = false;

        /// <summary>
        /// Posts the rfsId to the chat-file endpoint. It returns data.path when the status is "0"
        /// and null otherwise. Unlike GetOssFilePath it has no try block, so an exception from the
        /// request reaches the caller.
        /// </summary>
        public string GetGlobalChatOssFilePath(string rfsId)
        {
            var url = ConstOperation.DOC_URL + "/im/chat/file/downloadChatFile";
            var request = new Request();
            var inputArgs = new DownloadFileRequestArgs()
            {
                data = new DownloadFileRequestDataArgs
                {
                    rfsId = rfsId
                }
            };
            var result = request.submitRequest(url, inputArgs, null, null);
            var st = ToolUtils.getJson(result, ConstOperation.KeyOfStatus);
            string path = string.Empty;

            var datas = ToolUtils.getJson(result, ConstOperation.KeyOfDatas);

            if (st == "0")
            {
                path = ToolUtils.getJson(datas, "path");
                return path;
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// The constructor only sets the base address. Credentials are fetched later by
        /// UpdateClient.
        /// </summary>
        public MutiPartDownload()
        {
            InitInterface();
        }
        public void InitInterface()
        {
            interfaceUrl = ConstOperation.DOC_URL;
        }
        /// <summary>
        /// 更新认证信息
        /// </summary>
        /// <param name="accessKeyId"></param>
        /// <param name="accessKeySecret"></param>
        /// <param name="expriation"></param>
        /// <param name="securityToken"></param>
        /// <param name="now"></param>
        /// <returns></returns>
        private void updateAuthorization(out string accessKeyId, out string accessKeySecret, out string expriation, out string securityToken, string now, out string region, out string downloadUrl, out string udType)
        {
            var request = new Request();
            var args = new Dictionary<string, object>();

            var tokenParam = "?token=" + ConstOperation.ParaTokenValue;
            // The address is rebuilt on every call so it always carries the current token value.
            authorizationArgsUrl = interfaceUrl + authorizationArgsPartUrlCos + tokenParam;

            // Sent with no request body and a 60,000 ms timeout.
            var result = request.submitRequest(authorizationArgsUrl, null, null, null, 60000, false);
            var status = ToolUtils.getJson(result, ConstOperation.KeyOfStatus);

            // Every out value is cleared before the status check, so a failed request hands the
            // caller empty strings rather than leftovers from an earlier call.
            accessKeyId = string.Empty;
            accessKeySecret = string.Empty;
            expriation = string.Empty;
            securityToken = string.Empty;
            now = string.Empty;
            region = string.Empty;
            downloadUrl = string.Empty;
            udType = string.Empty;

            var datas = ToolUtils.getJson(result, ConstOperation.KeyOfDatas);

            if (status == "0")
            {
                //获取凭证中的参数
                accessKeyId = ToolUtils.getJson(datas, "accessKeyId");
                accessKeySecret = ToolUtils.getJson(datas, "accessKeySecret");
                expriation = ToolUtils.getJson(datas, "expiration");
                securityToken = ToolUtils.getJson(datas, "securityToken");
                now = ToolUtils.getJson(datas, "now");
                // bucketName and endpoint go into fields, not out parameters, so later range
                // requests use the values from the latest successful response.
                bucketName = ToolUtils.getJson(datas, "bucketName");
                // endpoint becomes the protocol prefix followed by the returned host name.
                endpoint = string.Format(ConstOperation.protocol + ToolUtils.getJson(datas, "endPoint"));
                region = ToolUtils.getJson(datas, "region");
                downloadUrl = ToolUtils.getJson(datas, "downloadDomain");
                udType = ToolUtils.getJson(datas, "udType");
            }
            else
            {
                // On failure the method calls itself while requestCount is above zero. Starting
                // from 2, that allows at most three requests over the instance's lifetime. Each
                // failed level logs its own status after the inner call returns, even when that
                // inner call succeeded and filled the out values.
                if (requestCount>0)
                {
                    requestCount--;
                    updateAuthorization(out accessKeyId, out accessKeySecret, out expriation, out securityToken, now, out region, out downloadUrl, out udType);
                }
                Logger.Default.Error("访问后台接口出现异常，code码为" + status + "访问url为：" + authorizationArgsUrl + ",响应为" + datas);
            }
        }
        /// <summary>
        /// 根据数据更新ossclient对象
        /// </summary>
        public void UpdateClient()
        {
            var accessKeyId = string.Empty;
            var accessKeySecret = string.Empty;
            var expriation = string.Empty;
            var securityToken = string.Empty;
            var now = string.Empty;
            var region = string.Empty;
            var downloadUrl = string.Empty;
            var udType = string.Empty;
            // Fetches fresh credentials and rebuilds the shared static cosclient. When the request
            // failed, expriation is empty and DateTime.Parse throws a FormatException, which
            // reaches the caller; OssDownloadChunkedCutFile turns it into a false result through
            // its general catch.
            updateAuthorization(out accessKeyId, out accessKeySecret, out expriation, out securityToken, now, out region, out downloadUrl, out udType);

            // udType "1" builds the client with the returned download domain. Any other value
            // builds the client from region and keys only. Both get the expiration as ticks parsed
            // from the response text.
            if (udType=="1")
            {
                cosclient = cosTransmission.GetCosDownload(accessKeyId, accessKeySecret, region, securityToken, DateTime.Parse(expriation).Ticks,downloadUrl);
            }
            else
            {
                cosclient = cosTransmission.GetCos(accessKeyId, accessKeySecret, region, securityToken, DateTime.Parse(expriation).Ticks);
            }
        }

        public void GlobalViewDownloadZip()
        {
        }
        /// <summary>
        /// 获取对象的元数据这个是个网络请求
        /// </summary>
        /// <param name="bucketName"></param>
        /// <param name="objectfilename"></param>
        public string GetOssFilePath(string docIdStr, ref string resultcode, PririVio.Model.UserDataInfo userData = null, DownloadInfo info = null)
        {
            try
            {
                //获取文件的下载地址和保存的磁盘路径
                var request = new Request();
                // The address depends on info. sourceType "version" asks for a historical version
                // by docId and rfsId. "enclosure" uses the standard path with only docId. A
                // PERSON_DOC source uses the personal disk address with no query. Anything else,
                // including a null info, uses the standard path with docId and, if the user has
                // one, orgId.
                if (info != null && info.sourceType == "version")
                {
                    var paramHisotry = "?docId=" + docIdStr + "&rfsId=" + info.rfsId;
                    downLoadFileInterfaceUrl = interfaceUrl + ConstOperation.DownloadHistoricalVersionUrl + paramHisotry;  //这个接口是获取申报材料文件的下载地址

                }
                else if (info != null && info.sourceType == "enclosure")
                {
                    var paramHisotry = "?docId=" + docIdStr;
                    downLoadFileInterfaceUrl = ConstOperation.DOC_URL + downPartUrl + paramHisotry;  //这个接口是获取申报材料文件的下载地址
                }
                else if (info != null && Convert.ToInt32(info.Source) == Convert.ToInt32(UploadSource.PERSON_DOC))
                {
                    downLoadFileInterfaceUrl = interfaceUrl + ConstOperation.PersonNetDiskDowload;
                }
                else
                {
                    var param1 = "?docId=" + docIdStr;
                    if (userData != null && !string.IsNullOrEmpty(userData.orgId))
                        param1 = "?docId=" + docIdStr + "&orgId=" + userData.orgId;
                    downLoadFileInterfaceUrl = (interfaceUrl + downPartUrl + param1);  //这个接口是获取申报材料文件的下载地址
                }


                // A null info sends only the user data. Otherwise the body also carries
                // info.rfsId.
                BaseInputArgs param = null;
                if (info == null)
                {
                    param = new BaseInputArgs()
                    {
                        userdata = userData
                    };
                }
                else
                {
                    param = new DownloadFileRequestArgs() { data = new DownloadFileRequestDataArgs() { rfsId = info.rfsId }, userdata = userData };
                }
                // Posted with a 60,000 ms timeout.
                var result = request.submitRequest(downLoadFileInterfaceUrl, param, null, null, 60000, true);
                var st = ToolUtils.getJson(result, ConstOperation.KeyOfStatus);
                var path = string.Empty;
                var url = string.Empty;
                var datas = ToolUtils.getJson(result, ConstOperation.KeyOfDatas);

                // resultcode receives the backend status on both branches, so callers can tell a
                // refused request from a thrown exception. After an exception, resultcode keeps
                // whatever value the caller passed in.
                if (st == "0")
                {
                    resultcode = st;
                    path = ToolUtils.getJson(datas, "path");
                    url = ToolUtils.getJson(datas, "url");
                    return path;
                }
                else
                {
                    resultcode = st;
                    return null;
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error("下载文件获取存储路径出现异常" + ex.Message + "  " + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Caches the object length in ObjectSize and returns it.
        /// </summary>
        public long GetOssObjectSize(ObjectMetadata metadata)
        {
            ObjectSize = metadata.ContentLength;
            return ObjectSize;
        }

        /// <summary>
        /// 获取文件的OSS中的大小
        /// </summary>
        /// <param name="objectfilename"></param>
        /// <returns></returns>
        public string GetOssMetaDatas(string objectfilename)
        {
            string size;

            try
            {
                // The length is looked up through a backend endpoint, not a storage client, so
                // this works before UpdateClient has run.
                var url = ConstOperation.DOC_URL + "/rfs/cos/getFileMetadata";
                Request request = new Request();
                var inputArgs = new GetFileMetadataArgs()
                {
                    data = new FileMetadataRequest
                    {
                        path = objectfilename
                    }
                };

                var result = request.submitRequest(url, inputArgs, null, null);
                var status = ToolUtils.getJson(result, ConstOperation.KeyOfStatus);
                if (status == "0")//请求成功
                {
                    var datas = ToolUtils.getJson(result, ConstOperation.KeyOfDatas);
                    var contentLength = ToolUtils.getJson(datas, "content-length");
                    // A successful response without a content length gives "0", while a failed
                    // request gives an empty string, which callers treat as a failure.
                    size = string.IsNullOrEmpty(contentLength) ? "0" : contentLength;
                }
                else
                {
                    size = "";
                }
            }
            catch (WebException ex)
            {
                // Both catch blocks log and return an empty string, so callers see network errors
                // and other failures the same way.
                Logger.Default.Error(ex.Message + "  " + ex.StackTrace, ex);
                size = "";
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message + "  " + ex.StackTrace, ex);
                size = "";
            }

            return size;
        }

        //判断文件是否存在
        public bool isFileExist(ObjectMetadata metadata)
        {
            // A zero-length object counts as not existing.
            return metadata.ContentLength > 0 ? true : false;
        }

        /// <summary>
        /// 对下载的块文件进行合并文件
        /// </summary>
        /// <param name="tempSaveFold"></param>
        [Obsolete]
        public string MergeFiles(string tempSaveFold, string realSaveFilePath)
        {
            try
            {

                // fileInfo keeps the originally requested path. The renaming steps below read its
                // Name and Extension even after realSaveFilePath has changed.
                var fileInfo = new FileInfo(realSaveFilePath);
                // A folder with the target's name blocks creating the file, so a numbered name
                // beside it is tried. For D:\dl\report.pdf this tries D:\dl\report(1).pdf, then
                // report(2).pdf, until neither a file nor a folder has that name.
                if (Directory.Exists(realSaveFilePath))
                {
                    //表示有同名的文件夹存在
                    int number = 1;
                    while (true)
                    {
                        var newPath = realSaveFilePath.Replace(fileInfo.Extension, string.Empty);
                        newPath = newPath + "(" + number + ")" + fileInfo.Extension;
                        if (!Directory.Exists(newPath) && !File.Exists(newPath))
                        {
                            realSaveFilePath = newPath;
                            break;
                        }
                        number++;
                    }
                }
                else
                {
                    // With no folder in the way, the parent folder is created so that File.Create
                    // below does not fail on a missing directory.
                    fileInfo.Directory.Create();
                }

                //判断当前文件保存的位置是否存在同名文件，存在就进行后续名称拼接
                if (fileInfo.Exists)
                {
                    // An existing file is never overwritten. The base name is cut at its first
                    // "(", so when report.pdf and report(1).pdf both exist the next name is
                    // report(2).pdf, not report(1)(1).pdf.
                    int number = 1;
                    while (true)
                    {

                        var subNewPath = realSaveFilePath.Replace(fileInfo.Name, string.Empty);
                        var nameNoExtension = fileInfo.Name.Replace(fileInfo.Extension, string.Empty);
                        var premuber = "(" + number + ")" + fileInfo.Extension;
                        var message = string.Empty;
                        if (nameNoExtension.Length > 1 && nameNoExtension.Contains("("))
                        {
                            message = nameNoExtension.Substring(0, nameNoExtension.IndexOf("("));
                        }
                        else
                        {
                            message = nameNoExtension;
                        }
                        subNewPath = subNewPath + message + "(" + number + ")" + fileInfo.Extension;
                        if (!File.Exists(subNewPath) && !Directory.Exists(subNewPath))
                        {
                            realSaveFilePath = subNewPath;
                            break;
                        }
                        number++;
                    }
                }

                //创建文件夹
                using (FileStream fs = File.Create(realSaveFilePath))
                {
                    // The target file is created before the chunk list is read, so an empty chunk
                    // folder leaves an empty target file behind and returns an empty string.
                    // Chunks are appended in the order GetFiles lists them; the fixed-width names
                    // from parseNames are what make alphabetical order match chunk order.
                    string[] subFilePathAry = Directory.GetFiles(tempSaveFold, "*", SearchOption.TopDirectoryOnly);
                    if (subFilePathAry == null || subFilePathAry.Length == 0)
                    {
                        return string.Empty;
                    }
                    string tempChunkPath = string.Empty;
                    foreach (string chunkFile in subFilePathAry)    //遍历所有的文件
                    {
                        tempChunkPath = Path.Combine(tempSaveFold, chunkFile);  //获取文件全路径。
                        int byteLen = 0;
                        using (FileStream chunkFS = File.Open(tempChunkPath, FileMode.Open, FileAccess.Read))   //把该文件流复制到file文件流里面。  会自动关闭流。
                        {
                            using (BinaryReader bReader = new BinaryReader(chunkFS))
                            {
                                // Copies through a 1,048,576-byte buffer. The inner using blocks
                                // close each chunk before the next one opens.
                                byte[] bt = new byte[1048576];
                                while ((byteLen = bReader.Read(bt, 0, bt.Length)) != 0)    //每次从chunkFile里面读取1024，然后写入file文件流里面
                                {
                                    fs.Write(bt, 0, byteLen);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether in the renaming loops or in the copy, yields an empty
                // string, which OssDownloadChunkedFile treats as a failed download.
                Logger.Default.Error("MergeFiles" + ex.Message, ex);
                return string.Empty;
            }
            return realSaveFilePath;
        }
        /// <summary>
        /// Invokes OssExceptionHandler with the code and the download's guid when a handler is
        /// attached. With none attached, nothing is raised.
        /// </summary>
        private void triggerOssExceptionHandler(TransFileInfoOssException ossException, string guid)
        {
            //触发上传错误异常
            if (OssExceptionHandler != null)
            {
                OssExceptionHandler(ossException, guid);
            }
        }
        public bool OssDownloadChunkedFile(string realSaveFilePath, string tempSaveFold, string md5, string guid, string objectfilename, DownloadInfo info = null)
        {
            long contentLength = 0;
            try
            {
                ObjectMetadata metadata;

                // The metadata is requested here and again inside ossDownloadFile. This first call
                // decides whether the object exists and turns an OssException into an error report
                // before any chunk is written.
                try
                {
                    //只有在oss下载分块的时候有获取文件详情
                    metadata = downLoadOssClient.GetObjectMetadata(bucketName, objectfilename);
                    Logger.Default.Debug("[下载]OssDownloadChunkedFile存贮地址" + realSaveFilePath + "分片地址存储；" + tempSaveFold);
                    contentLength = metadata.ContentLength;
                    // Only a negative length counts as a missing object. Zero passes and goes on
                    // to the download.
                    if (contentLength < 0)
                    {
                        transFileInfoOssException = TransFileInfoOssException.FileNotExist;

                        return false;
                    }
                }
                catch (OssException ossException)
                {
                    Logger.Default.Error("OssDownloadChunkedFile OssException 发生异常进行重试" + ossException.Message, ossException);
                    catchOssException(ossException, objectfilename, realSaveFilePath, tempSaveFold, guid);
                    return false;
                }

                // ossDownloadFile writes one file per range into tempSaveFold. It returns false on
                // cancellation or error.
                var flag = ossDownloadFile(bucketName, objectfilename, realSaveFilePath, tempSaveFold, guid);

                if (flag)
                {
                    Logger.Default.Debug("[下载]下载为：" + realSaveFilePath + "    分片文件地址为" + tempSaveFold);
                    //开始合并文件到指定的目录
                    var saveAs = MergeFiles(tempSaveFold, realSaveFilePath);
                    // An empty result from MergeFiles means the chunks could not be joined. The
                    // chunk folder is kept in that case.
                    if (string.IsNullOrWhiteSpace(saveAs))
                    {
                        Logger.Default.Debug("[下载] saveas 变量为 " + saveAs + "空");
                        return false;
                    }
                    Logger.Default.Debug("[下载]" + saveAs + "成功");

                    //判断文件的存在进行文件删除操作如果是手动取消的不用在删除了反正手动的方法已经删除了
                    if (Alphaleonis.Win32.Filesystem.File.Exists(saveAs))
                    {
                        //文件hashcode不一致时删除本地下载的文件
                        if (!string.IsNullOrEmpty(md5))
                        {
                            // The merged file's hash must equal md5 under string.Compare, which is
                            // case-sensitive. On a mismatch the merged file is deleted and false
                            // is returned before DeleteTempFile, so the chunks stay on disk.
                            var hashcodeModel = Md5Util.GetMD5HashFromFileStream(saveAs);
                            if (string.Compare(hashcodeModel, md5) != 0)
                            {
                                try
                                {
                                    Alphaleonis.Win32.Filesystem.File.Delete(saveAs);
                                }
                                catch (Exception ex)
                                {
                                    Logger.Default.Error("文件hashcode不一致时删除本地下载的文件" + ex.Message + "  " + ex.StackTrace);
                                }

                                return false;
                            }
                        }
                        // The chunk folder is removed only after a good merge and, when md5 is
                        // given, a matching hash.
                        DeleteTempFile(tempSaveFold);

                        // Only a DownloadFrontEndFileArgs whose ExportDocumentType equals the text
                        // of XbrlExportCleanDocumentType.Docx starts the export. Errors from the
                        // export are logged inside it and do not change the true result.
                        if (info != null && info as DownloadFrontEndFileArgs != null)
                        {
                            #region 调用工具类库命令参数执行导出清洁版文件
                            Logger.Default.Debug($"开始执行导出清洁版功能，文件路径：{realSaveFilePath}");
                            var downloadInfo = info as DownloadFrontEndFileArgs;
                            if (!string.IsNullOrWhiteSpace(downloadInfo.ExportDocumentType)
                                && downloadInfo.ExportDocumentType == XbrlExportCleanDocumentType.Docx.ToString())
                            {
                                Logger.Default.Debug($"将文件：{realSaveFilePath}导出为清洁版docx文件");
                                XbrlExportCleanDocument(realSaveFilePath, XbrlExportCleanDocumentType.Docx);
                            }
                            #endregion
                        }

                        return true;
                    }
                    else
                    {
                        // A merge path was returned but no file is there, so the chunks are
                        // discarded and the download fails.
                        DeleteTempFile(tempSaveFold);
                        return false;
                    }


                }
                else
                {
                    // Failures other than cancellation remove the chunk folder, so a later attempt
                    // cannot reuse chunks saved by this one.
                    if (!IsCancel)
                    {
                        DeleteTempFile(tempSaveFold);
                    }
                    return false;
                }


            }
            catch (Exception ex)
            {
                Logger.Default.Error("下载文件获取存储路径出现异常" + ex.Message + "  " + ex.StackTrace);
                return false;
            }
        }

        [Obsolete]
        public bool ossDownloadFile(string bucketName, string key, string fileToDownload, string savefold, string guid)
        {
            try
            {
                // ChunkSize is read once, so changing glo_down_SizeChunk during a download does
                // not alter the ranges already computed.
                var ChunkSize = glo_down_SizeChunk;
                if (!Directory.Exists(savefold))
                {
                    Directory.CreateDirectory(savefold);
                }

                // The type string from Doc.getDocType becomes part of every chunk file name.
                var type = Doc.getDocType(fileToDownload);
                var metadata = downLoadOssClient.GetObjectMetadata(bucketName, key);
                var allSize = metadata.ContentLength;


                //传值总大小
                this.glo_down_allsize = allSize;
                // Ranges are inclusive and contiguous. For 10,485,760 bytes in 4,194,304-byte
                // chunks, CalPartCount gives 3 and the ranges are 0–4,194,303, 4,194,304–8,388,607
                // and 8,388,608–10,485,759; the min in the end formula shortens the last one. An
                // empty object still gets one range, 0 to -1.
                int parttotal = CalPartCount(allSize, ChunkSize);

                oss_glo_down_ChunkList = new List<long[]>();

                for (int i = 0; i < parttotal; i++)
                {
                    var x = ChunkSize * i;
                    var y = i * ChunkSize + (ChunkSize < allSize - x ? ChunkSize : allSize - x) - 1;

                    var range = new long[2];
                    range[0] = x;
                    range[1] = y;
                    oss_glo_down_ChunkList.Add(range);
                }

                // index is 1-based and matches i + 1, so the first chunk is named 1000001 by
                // parseNames.
                var index = 0;


                for (var i = 0; i < oss_glo_down_ChunkList.Count; i++)
                {
                    if (!IsCancel)
                    {
                        index = index + 1;
                        var range = oss_glo_down_ChunkList[i];
                        var from = range[0];
                        var to = range[1];
                        var filename = parseNames(index.ToString()) + "." + type + ".rdsource"; //这个是分块的文件名称
                        var sCurrentTemp = Path.Combine(savefold, filename);
                        //进行文件下载

                        bool isFlag = false;

                        // A chunk already on disk with exactly its range's length counts as
                        // downloaded and is skipped, which lets an interrupted run resume. A chunk
                        // of any other length is downloaded again and overwritten.
                        bool fileExit = File.Exists(sCurrentTemp);
                        //判断文件的存在情况，如果文件已经存在，本次不下载直接读取文件大小加到当前所下载的大小中
                        if (fileExit)
                        {
                            FileInfo newFile = new FileInfo(sCurrentTemp);

                            long newLength = long.Parse(newFile.Length.ToString());
                            //判断当前文件大小是否已经下载完成
                            updateByteData = true;
                            currentsize += newLength;
                            long currentFileLength = to - from + 1;
                            if (currentFileLength == newLength)
                            {
                                this.glo_down_currentsize = this.glo_down_currentsize + newLength;
                                var seconds = GetTimeSpan();
                                // The speed report fires at most once per second through
                                // GetTimeSpan. The percentage report fires for every skipped
                                // chunk.
                                if (seconds > 1) downLoadReport(seconds, newLength, guid);//每隔1秒报告一次进度  上传也是
                                DownLoadReport();
                                isFlag = false;
                            }
                            else
                            {
                                isFlag = true;
                            }

                        }
                        else
                        {
                            isFlag = true;
                        }

                        if (isFlag)
                        {
                            //参数k                   
                            JObject uploadp = new JObject();
                            //准备提交上传任务；
                            uploadp.Add("temppath", sCurrentTemp); //完整路径
                            // The range travels as a JObject, so these keys must match the ones
                            // downOssPartData reads back.
                            uploadp.Add("from_byte", from);
                            uploadp.Add("to_byte", to);
                            //完成下载文件
                            uploadp.Add("objectKey", key);
                            uploadp.Add("bucketName", bucketName);
                            // downOssPartData blocks until the range is saved or the download is
                            // cancelled, so ranges are fetched one after another on this thread.
                            downOssPartData(uploadp, guid);
                        }

                    }
                    else
                    {
                        // A set cancel flag before a range ends the loop with false and leaves the
                        // saved chunks in place.
                        return false;
                    }

                }


                return true;
            }
            catch (OssException ex)
            {
                // Shares OSS error handling with the metadata path. catchOssException maps the
                // code and raises OssExceptionHandler.
                catchOssException(ex, key, fileToDownload, savefold, guid);
                return false;
            }
            catch (IOException ex)
            {
                // Every IOException here, not only a full disk, is reported with the DISHSPACELESS
                // code.
                TransFileInfoOssException iOException = TransFileInfoOssException.DISHSPACELESS;
                triggerOssExceptionHandler(iOException, guid);
                Logger.Default.Error(ex.Message, ex);
                return false;
            }
            catch (WebException ex)
            {
                // Each WebExceptionStatus tested below appends its own description; a status not
                // listed leaves only the code prefix. The log entry and the WebExceptionError
                // report that follow are the same whichever branch matched.
                string message = "WebExceptionCode:" + ex.Status.ToString() + ",";
                if (ex.Status == WebExceptionStatus.NameResolutionFailure)
                {
                    message += "下载失败，名称解析服务未能解析主机名！";
                }
                if (ex.Status == WebExceptionStatus.ConnectFailure)
                {
                    message += "下载失败，未能在传输级联系到远程服务点！";
                }
                if (ex.Status == WebExceptionStatus.ReceiveFailure)
                {
                    message += "下载失败，没有从远程服务器接收到完整响应！";
                }
                if (ex.Status == WebExceptionStatus.SendFailure)
                {
                    message += "下载失败，未能将完整请求发送到远程服务器！";
                }
                if (ex.Status == WebExceptionStatus.PipelineFailure)
                {
                    message += "下载失败，连接未接收到响应即被关闭！";
                }
                if (ex.Status == WebExceptionStatus.RequestCanceled)
                {
                    message += "下载失败，请求被取消或者发生了不可分类的错误！";
                }
                if (ex.Status == WebExceptionStatus.ProtocolError)
                {
                    message += "下载失败，协议错误！";
                }
                if (ex.Status == WebExceptionStatus.ConnectionClosed)
                {
                    message += "下载失败，连接被过早关闭！";
                }
                if (ex.Status == WebExceptionStatus.TrustFailure)
                {
                    message += "下载失败，未能验证服务器证书！";
                }
                if (ex.Status == WebExceptionStatus.SecureChannelFailure)
                {
                    message += "下载失败，使用 SSL 建立连接时发生错误！";
                }
                if (ex.Status == WebExceptionStatus.ServerProtocolViolation)
                {
                    message += "下载失败，此服务器响应不是有效的 HTTP 响应！";
                }
                if (ex.Status == WebExceptionStatus.KeepAliveFailure)
                {
                    message += "下载失败，指定 Keep-alive 标头的请求连接被意外关闭！";
                }
                if (ex.Status == WebExceptionStatus.Pending)
                {
                    message += "下载失败，内部异步请求挂起！";
                }
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    message += "下载失败，在请求的超时期限内未收到任何响应！";
                }
                if (ex.Status == WebExceptionStatus.ProxyNameResolutionFailure)
                {
                    message += "下载失败，名称解析服务未能解析代理主机名！";
                }
                if (ex.Status == WebExceptionStatus.UnknownError)
                {
                    message += "下载失败，发生未知类型的异常！";
                }
                if (ex.Status == WebExceptionStatus.MessageLengthLimitExceeded)
                {
                    message += "下载失败，当发送请求或从服务器接收响应时，会接收到超出指定限制的消息！";
                }
                if (ex.Status == WebExceptionStatus.CacheEntryNotFound)
                {
                    message += "下载失败，未找到指定的缓存项！";
                }
                if (ex.Status == WebExceptionStatus.RequestProhibitedByCachePolicy)
                {
                    message += "下载失败，缓存策略不允许该请求！";
                }
                if (ex.Status == WebExceptionStatus.RequestProhibitedByProxy)
                {
                    message += "下载失败，代理不允许此请求！";
                }
                TransFileInfoOssException webExceptionError = TransFileInfoOssException.WebExceptionError;

                Logger.Default.Error($"[ossDownlaodFile] oss分块下载失败 key: {key}; fileToDownload: {fileToDownload}. \nsavefold:{savefold}", ex);
                triggerOssExceptionHandler(webExceptionError, guid);
                return false;
            }
            catch (Exception ex)
            {

                // Other exceptions are only logged. No handler is raised, so the caller sees just
                // the false result.
                Logger.Default.Error(ex.Message, ex);
                return false;
            }
        }



        [Obsolete]
        public void downOssPartData(object obj, string guid)
        {
            // Reads the range back from the JObject built in ossDownloadFile. The offsets are
            // parsed before the retry loop, so a parse failure is not retried.
            JObject objs = obj as JObject;
            string sCurrentPath = objs["temppath"].ToString();
            string sfrom_byte = objs["from_byte"].ToString();
            string sto_byte = objs["to_byte"].ToString();
            string objectKey = objs["objectKey"].ToString();
            string sbucketName = objs["bucketName"].ToString();
            long ifrom_byte = long.Parse(sfrom_byte);
            long ito_byte = long.Parse(sto_byte);
            // Retries have no upper limit. A false result waits one second and tries again, an
            // exception tries again at once, and only success or the cancel flag ends the loop.
            while (true)
            {

                if (glo_down_iscancel)
                {
                    break;
                }
                //进入循环继续处理上传；

                try
                {
                    // getObject reports failure through its result and deletes the partial chunk
                    // first, so each retry starts from an absent file.
                    bool isflag = getObject(ifrom_byte, ito_byte, sCurrentPath, sbucketName, objectKey, guid);
                    //判断网络请求是否失败
                    if (!isflag)
                    {
                        Logger.Default.Debug("downOssPartData Error:下载失败，重新尝试下载");
                        Thread.Sleep(1000);//添加间隔时间
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Default.Error("downOssPartData Error:下载异常，重新尝试下载");
                    Logger.Default.Error("downOssPartData Error:" + ex.Message, ex);
                    continue;
                }
                break; //跳出循环
            }
        }

        [Obsolete]
        public bool getObject(long startPos, long endPos, string fileToDownload, string bucketName, string fileKey, string guid)
        {
            // mutiPartPILength counts only the bytes of this attempt, so a failure can subtract
            // exactly what this attempt added to glo_down_currentsize.
            long mutiPartPILength = 0;
            //表示进行文件下载
            bool isFlag = true;
            try
            {
                GetObjectRequest request = new GetObjectRequest(bucketName, fileKey);

                //初始化设置下载的range.
                request.SetRange(startPos, endPos);

                // The request carries the inclusive byte range set above, matching the pairs built
                // in ossDownloadFile.
                var ossObject = downLoadOssClient.GetObject(request);

                //从返回结果中获取输入流.
                var bytelength = 1024 * 10;
                byte[] data = new byte[bytelength];
                using (Stream requestStream = ossObject.Content)
                {
                    // The response is read in 10,240-byte pieces with 20,000 ms read and write
                    // timeouts on the stream.
                    requestStream.WriteTimeout = 20000;
                    requestStream.ReadTimeout = 20000;

                    // FileMode.Create truncates any earlier partial file for this range, so a
                    // retry writes the chunk from its first byte.
                    using (FileStream fileStream = File.Open(fileToDownload, FileMode.Create, FileAccess.ReadWrite))
                    {

                        //输出将输出写入该流  Flush终止waites.
                        int length = 0;
                        // The last pass reads 0 bytes, writes nothing and still refreshes
                        // progress. Flush after every block keeps the file length in step with the
                        // bytes counted.
                        do
                        {
                            length = requestStream.Read(data, 0, data.Length);

                            fileStream.Write(data, 0, length);

                            fileStream.Flush();

                            updateByteData = true;
                            currentsize += length;
                            mutiPartPILength += length;
                            this.glo_down_currentsize = this.glo_down_currentsize + length;
                            var seconds = GetTimeSpan();
                            if (seconds > 1) downLoadReport(seconds, mutiPartPILength, guid);//每隔1秒报告一次进度  上传也是
                            DownLoadReport();

                        } while (length > 0);
                    }


                }

            }
            catch (Exception ex)
            {

                isFlag = false;

                // Removes this attempt's bytes from the progress count so the retry does not count
                // them twice.
                this.glo_down_currentsize = this.glo_down_currentsize - mutiPartPILength;

                ////判断连接超时之后重新请求新令牌信息
                try
                {
                    // Only an InvalidAccessKeyId error triggers a credential refresh through
                    // UpdateClient. Other errors are logged, and the retry in downOssPartData runs
                    // with the same clients.
                    if (ex is Aliyun.OSS.Common.OssException && (ex as Aliyun.OSS.Common.OssException).ErrorCode == "InvalidAccessKeyId")
                    {
                        Logger.Default.Error("OssException异常进行重试" + ex.Message, ex);
                        UpdateClient();
                    }

                    // A WebException whose message contains this text is only logged a second
                    // time; the outcome does not change.
                    if (ex is System.Net.WebException && ex.Message.Contains("未能解析此远程名称"))
                    {
                        Logger.Default.Error("WebException异常进行重试" + ex.Message, ex);
                    }

                    Logger.Default.Error("getObject Exception 异常下载结束" + ex.Message, ex);

                }
                catch (Exception)
                {
                    // A failure inside UpdateClient is caught here, so the method still returns
                    // false instead of throwing.
                    Logger.Default.Error("UpdateClient Exception 获取新令牌异常：" + ex.Message, ex);
                }

            }
            finally
            {
                // On cancellation or failure the partial chunk is deleted, so a resumed run never
                // finds a half-written chunk for this range.
                if (glo_down_iscancel || !isFlag)
                {
                    if (System.IO.File.Exists(fileToDownload))
                    {
                        //绕过回收站立即删除文件
                        File.Delete(fileToDownload);
                    }
                }
            }
            return isFlag;
        }

        //用于最终调用的方法 -------------- 重点-------------->
        public bool OssDownloadChunkedCutFile(string realSaveFilePath, string tempSaveFold, string guid, string objectfilename, DownloadInfo info = null)
        {
            // fileDownCallBack holds the result of the latest range. After the loop, it decides
            // whether the file is finalized.
            FileDownState fileDownCallBack = new FileDownState();


            try
            {
                // The temporary folder becomes the target's own folder: D:\dl\a.pdf gives D:\dl\.
                // This replaces the tempSaveFold value passed in.
                var fileName = Path.GetFileName(realSaveFilePath);

                //获取分段下载地址
                tempSaveFold = realSaveFilePath.Replace(fileName, string.Empty);

                Logger.Default.Debug("[下载]OssDownloadChunkedCutFile存贮地址" + realSaveFilePath + "分片地址存储；" + tempSaveFold);

                //获取文件大小
                var odmu = GetOssMetaDatas(objectfilename);
                // A failed metadata lookup stops the download. A reported length of 0 downloads
                // nothing and expects an empty file.
                if (string.IsNullOrEmpty(odmu))
                {
                    transFileInfoOssException = TransFileInfoOssException.WebExceptionError;
                    triggerOssExceptionHandler(transFileInfoOssException, guid);
                    return false;
                }
                // The length comes from the backend metadata lookup above. long.Parse accepts the
                // digits returned on success; any other text throws and ends in the general catch.
                var length = long.Parse(odmu);


                //先检查磁盘空间是否有充足
                DirectoryInfo directoryInfo = new DirectoryInfo(realSaveFilePath);
                // The drive root loses its colon before the free-space query, so D:\ is passed as
                // D\.
                var freeSize = Tools.GetHardDiskFreeSpace(directoryInfo.Root.EntryInfo.FullPath.Replace(":", string.Empty));
                // Free space is compared with the full object length, even when part of the file
                // is already on disk. A reported free size of 0 or less skips the check.
                if (freeSize > 0 && freeSize <= length)
                {
                    transFileInfoOssException = TransFileInfoOssException.InsufficientDisksSpace;
                    triggerOssExceptionHandler(transFileInfoOssException, guid);
                    return false;
                }

                //传递给全局的属性中
                this.glo_down_allsize = length;
                this.glo_down_currentsize = 0;
                // The range size for this download: 4,194,304 bytes unless glo_down_SizeChunk was
                // changed before the call.
                long mutiPartPILength = this.glo_down_SizeChunk;

                // A negative length passes the disk test above and is reported here as
                // FileNotExist.
                if (length < 0)
                {
                    transFileInfoOssException = TransFileInfoOssException.FileNotExist;
                    triggerOssExceptionHandler(transFileInfoOssException, guid);
                    return false;
                }
                // Without a guid, a random one is made. Because the guid names the temporary file,
                // a fresh guid means no earlier file can be resumed.
                if (string.IsNullOrEmpty(guid)) guid = Guid.NewGuid().ToString(); //使用GUID为文件夹名称
                //获取总块数
                if (!Directory.Exists(tempSaveFold))
                {
                    Directory.CreateDirectory(tempSaveFold);
                }
                long mutiPartNo = 0;

                string fileName1 = guid + ".rdsource";
                // Every range goes into one file, <folder>\<guid>.rdsource, which is renamed to
                // the target at the end.
                tempSaveFold = Path.Combine(tempSaveFold, fileName1);

                // Resuming keeps only whole chunks of an existing temporary file. With 9,000,000
                // bytes on disk and 4,194,304-byte chunks, GetPartCount gives 2 and progress
                // restarts at 8,388,608. The 611,392 bytes after that point are cut, so
                // downloading restarts at part 2.
                if (File.Exists(tempSaveFold))
                {
                    FileInfo file = new FileInfo(tempSaveFold);
                    mutiPartNo = GetPartCount(file.Length, mutiPartPILength);
                    this.glo_down_currentsize = mutiPartNo * mutiPartPILength;
                    // Bytes after the last whole chunk are dropped before appending.
                    using (FileStream trimStream = File.Open(tempSaveFold, FileMode.Open, FileAccess.Write))
                    {
                        trimStream.SetLength(this.glo_down_currentsize);
                    }
                }
                // Credentials are fetched just before writing. A failed credential request throws
                // from UpdateClient and ends in the general catch with false.
                UpdateClient();
                // FileMode.Append keeps the trimmed bytes and places each write at the end of the
                // file, which is where the next range begins.
                using (FileStream fs = File.Open(tempSaveFold, FileMode.Append, FileAccess.ReadWrite))
                {
                    if (!length.Equals(0))
                    {
                        long partCount = mutiPartNo;
                        // If the saved chunks already reach the full length, the loop is skipped
                        // and this value marks the download successful.
                        fileDownCallBack.IsSucess = this.glo_down_currentsize >= length;
                        // glo_down_currentsize is set by OssDownloadChunkedFileAppend from
                        // partCount plus the bytes written, so the loop ends only after the last
                        // range succeeds.
                        while (this.glo_down_currentsize < length)
                        {
                            // Ranges are inclusive. For a 10,485,760-byte file, part 2 starts at
                            // 8,388,608 and ends at 10,485,759, because the remainder is shorter
                            // than a chunk.
                            var start = mutiPartPILength * partCount;
                            var end = mutiPartPILength * partCount + (mutiPartPILength < length - start ? mutiPartPILength : length - start) - 1;
                            // Cancellation is checked before each range. The partial temporary
                            // file is left in place, so a later call with the same guid resumes
                            // from it.
                            if (glo_down_iscancel)
                            {
                                return false;
                            }
                            Logger.Default.Debug($"文件下载：{realSaveFilePath} 已下载{this.glo_down_currentsize} 总长度{length}");
                            //启动单个文件上传过程；
                            fileDownCallBack = OssDownloadChunkedFileAppend(start, end, objectfilename, fs, partCount, guid);

                            // A failed range waits one second and is retried with the same
                            // partCount. There is no retry limit, so only success or cancellation
                            // leaves the loop.
                            if (fileDownCallBack.Exception)
                            {
                                Logger.Default.Debug("OssDownloadChunkedCutFile Error:下载失败，重新尝试下载");
                                Thread.Sleep(1000);//添加间隔时间
                                ;
                            }
                            else
                            {
                                if (fileDownCallBack.IsSucess)
                                {
                                    //上传文件后分片增加1
                                    partCount++;
                                }
                                if (fileDownCallBack.IsCancel)
                                {
                                    return !fileDownCallBack.IsCancel;
                                }

                            }
                        }
                    }
                    else
                    {
                        fileDownCallBack.IsSucess = true;
                    }
                }
                //验证下载文件的完整性
                if (fileDownCallBack.IsSucess)
                {
                    //开始去掉文件的后续下载路径  changname为重命名方法 
                    var service = new OssDownloadService();
                    // ReNameFile receives the temporary and target paths. The path it returns is
                    // the one checked and exported below.
                    realSaveFilePath = service.ReNameFile(tempSaveFold, realSaveFilePath);

                    //根据文件对比文件大小是否一致
                    FileInfo fileInfo = new FileInfo(realSaveFilePath);

                    // The finished file must have exactly the metadata length. On a mismatch it is
                    // deleted and CheckedExceptionError is reported.
                    if (fileInfo.Length.Equals(length))
                    {
                        //判断文件是否为文件夹（获取realSaveFilePath最后一个.号前的部分，看是否为下载的文件夹的名字）
                        if (Alphaleonis.Win32.Filesystem.Directory.Exists(realSaveFilePath))
                        {
                            //表示文件夹同名
                            int number = 1;
                            // When a folder carries the resulting name, a numbered variant such as
                            // report(1).pdf is chosen the same way as in MergeFiles. The export
                            // below receives that path.
                            while (true)
                            {
                                var newPath = realSaveFilePath.Replace(fileInfo.Extension, string.Empty);
                                newPath = newPath + "(" + number + ")" + fileInfo.Extension;
                                if (!Directory.Exists(newPath) && !File.Exists(newPath))
                                {
                                    realSaveFilePath = newPath;
                                    break;
                                }
                                number++;
                            }

                        }
                        // Puts the error field back to its starting value after a verified
                        // download.
                        transFileInfoOssException = TransFileInfoOssException.NotExistException;

                        if (info != null && info as DownloadFrontEndFileArgs != null)
                        {
                            #region 调用工具类库命令参数执行导出清洁版文件
                            Logger.Default.Debug($"开始执行导出清洁版功能，文件路径：{realSaveFilePath}");
                            var downloadInfo = info as DownloadFrontEndFileArgs;
                            if (!string.IsNullOrWhiteSpace(downloadInfo.ExportDocumentType)
                                && downloadInfo.ExportDocumentType == XbrlExportCleanDocumentType.Docx.ToString())
                            {
                                Logger.Default.Debug($"将文件：{realSaveFilePath}导出为清洁版docx文件");
                                XbrlExportCleanDocument(realSaveFilePath, XbrlExportCleanDocumentType.Docx);
                            }
                            #endregion
                        }
                    }
                    else
                    {
                        //删除文件
                        File.Delete(fileInfo.FullName);
                        transFileInfoOssException = TransFileInfoOssException.CheckedExceptionError;
                        triggerOssExceptionHandler(transFileInfoOssException, guid);
                        return false;
                    }
                }


            }
            catch (OssException ex)
            {
                Logger.Default.Error("OssDownloadChunkedCutFile OssException 发生异常" + ex.Message, ex);

                catchOssException(ex, objectfilename, realSaveFilePath, tempSaveFold, guid);
                return false;
            }
            catch (PathTooLongException)
            {
                // A too-long path sets the cancel flag before reporting IsPathTooLong. The flag
                // cannot be cleared through IsCancel, so later calls on this instance stop at
                // their first cancel check.
                IsCancel = true;
                transFileInfoOssException = TransFileInfoOssException.IsPathTooLong;
                triggerOssExceptionHandler(transFileInfoOssException, guid);
                return false;
            }
            catch (System.UnauthorizedAccessException)
            {
                // A missing write permission is handled the same way and reported as
                // FileNostoragepermission.
                IsCancel = true;
                transFileInfoOssException = TransFileInfoOssException.FileNostoragepermission;
                triggerOssExceptionHandler(transFileInfoOssException, guid);
                return false;
            }
            catch (Exception ex)
            {
                // Other exceptions are only logged. No handler is raised and false is returned.
                Logger.Default.Error("OssDownloadChunkedCutFile Exception 发生异常" + ex.Message, ex);
                return false;
            }
            // Returns the success flag set by the resume check or by the last range.
            return fileDownCallBack.IsSucess;
        }




        public FileDownState OssDownloadChunkedFileAppend(long startPoint, long endPoint, string objectfilename, FileStream localStream, long partCount, string guid)
        {
            FileDownState fileDownCallBack = new FileDownState();
            // Progress is recomputed from the part index rather than added up, so a retried or
            // resumed part always starts counting at partCount times the chunk size.
            var startmutiPartPILength = partCount * this.glo_down_SizeChunk;
            this.glo_down_currentsize = startmutiPartPILength;
            try
            {
                Logger.Default.Debug("分块下载开始 " + objectfilename);
                // The whole range is loaded into memory before anything is written, so a failed
                // request leaves the local file untouched. Memory use per call is one range,
                // 4,194,304 bytes by default.
                Byte[] results = cosTransmission.downloadToMem(cosclient, bucketName, objectfilename, startPoint, endPoint);

                #region 以文件流形式返回数据
                //以文件流的形式写入数据
                var bytelength = 1024 * 256;
                // Copies in 262,144-byte blocks so progress is reported several times per range. A
                // full 4 MiB range gives 16 blocks plus the final zero-length read.
                byte[] data = new byte[bytelength];
                using (Stream requestStream = new MemoryStream(results))
                {
                    //通过localStream.Write把获取的数据写入到该文件的流中  readLength 每次读取的数据长度 写入到该文件的流中
                    int length = 0;
                    do
                    {
                        length = requestStream.Read(data, 0, data.Length);
                        localStream.Write(data, 0, length);
                        updateByteData = true;
                        currentsize += length;
                        // startmutiPartPILength is the absolute offset reached so far. It is
                        // passed to downLoadReport as its size argument.
                        startmutiPartPILength += length;
                        this.glo_down_currentsize = this.glo_down_currentsize + length;
                        Logger.Default.Debug($"分块下载 {objectfilename} 下载当前大小{glo_down_currentsize}");
                        var seconds = GetTimeSpan();
                        if (seconds > 1)
                        {
                            //报告进度的百分比
                            downLoadReport(seconds, startmutiPartPILength, guid);//每隔1秒报告一次进度  上传也是 
                        }
                        DownLoadReport();

                    } while (length > 0);

                    // Flushing before success is recorded makes the range part of the file length
                    // that a resumed run measures.
                    localStream.Flush();
                }
                Logger.Default.Debug("分块下载结束 " + objectfilename);
                #endregion
                fileDownCallBack.IsSucess = true;
            }
            catch (Exception ex)
            {
                // Subtracts the offset reached so far. If part 2 fails before any write, 8,388,608
                // minus 8,388,608 leaves 0 until the next call resets the count from partCount.
                this.glo_down_currentsize = this.glo_down_currentsize - startmutiPartPILength;
                //判断连接超时之后重新请求新令牌信息
                if (ex is COSXML.CosException.CosServerException && (ex as COSXML.CosException.CosServerException).statusCode == 403)
                {
                    // An HTTP 403 from COS triggers UpdateClient. If that refresh throws, the
                    // exception leaves this catch and reaches the caller's general catch.
                    Logger.Default.Error("CosServerException异常进行重试" + ex.Message, ex);
                    UpdateClient();
                }

                if (ex is System.Net.WebException && ex.Message.Contains("未能解析此远程名称"))
                {
                    Logger.Default.Error("WebException异常进行重试" + ex.Message, ex);
                }

                Logger.Default.Error("UpdateClient Exception 获取新令牌异常：" + ex.Message, ex);

                // Exception tells OssDownloadChunkedCutFile to wait and retry the same part.
                fileDownCallBack.Exception = true;
            }
            return fileDownCallBack;
        }

        /// <summary>
        /// 调用XBRL导出清洁版工具类库处理文件
        /// </summary>
        /// <param name="sourceFileFullPath">源文件路径</param>
        /// <param name="exportType">导出文件指定类型</param>
        private void XbrlExportCleanDocument(string sourceFileFullPath, XbrlExportCleanDocumentType exportType)
        {
            try
            {
                // A missing file is logged and skipped. Every failure, including a non-zero exit
                // of the tool, is logged here and never changes the download result.
                if (!System.IO.File.Exists(sourceFileFullPath))
                {
                    Logger.Default.Error($"调用导出清洁版工具类库方法，下载列表里的文件，在本地磁盘目录下不存在，文件路径：{sourceFileFullPath}");
                    return;
                }

                if (exportType == XbrlExportCleanDocumentType.Docx)
                {
                    // The tool is expected in the application's base directory. It receives two
                    // quoted arguments: the file path and the numeric value of the export type.
                    ExecuteExportXBRLDocument(AppDomain.CurrentDomain.BaseDirectory + "PririVio.ConsoleExportDocument.exe", $"\"{sourceFileFullPath}\" \"{(int)exportType}\"");

                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error($"调用导出清洁版工具类库方法报错，", ex);
            }
        }

        /// <summary>
        /// 执行Console应用程序
        /// </summary>
        /// <param name="exeFileFullPath">exe程序路径</param>
        /// <param name="arguments">参数</param>
        private void ExecuteExportXBRLDocument(string exeFileFullPath, string arguments)
        {
            // Starts the tool without a window, with its streams redirected. It waits for the tool
            // to exit and throws with the tool's error output when the exit code is not 0.
            ProcessStartInfo psi = new ProcessStartInfo();
            psi.Verb = "";
            psi.FileName = exeFileFullPath;
            psi.Arguments = arguments;
            psi.WindowStyle = ProcessWindowStyle.Normal;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            psi.RedirectStandardInput = true;
            psi.UseShellExecute = false;
            psi.CreateNoWindow = true;
            psi.ErrorDialog = false;
            Process p = Process.Start(psi);
            p.EnableRaisingEvents = true;
            // Standard output is drained asynchronously while standard error is read to the end,
            // so neither pipe can fill up and stall the tool before it exits.
            var outputTask = p.StandardOutput.ReadToEndAsync();
            var errerr = p.StandardError.ReadToEnd();
            // Blocks the downloading thread until the tool exits; no timeout is set.
            p.WaitForExit();
            //获取程序执行的结果
            var output = p.StandardOutput;
            int exitCode = p.ExitCode;
            if (exitCode != 0)
                throw new Exception(errerr);
        }


        //公共方法
        public void DeleteTempFile(string tempSaveFold)
        {
            try
            {
                Logger.Default.Debug("[删除临时文件：] " + tempSaveFold);
                // Deletes the folder and everything in it. Any error is logged and swallowed, so
                // cleanup never fails a download.
                Alphaleonis.Win32.Filesystem.Directory.Delete(tempSaveFold, true);  //直接删除，不放入回收站中。
            }
            catch (Exception ex)
            {
                Logger.Default.Error("删除临时文件夹异常" + ex.Message + "  " + ex.StackTrace);
            }
        }
        /// <summary>
        /// 计算文件的分块数
        /// </summary>
        /// <param name="fileLength">文件大小</param>
        /// <param name="partSize">每一块文件大小 unit:Mb </param>
        /// <returns>返回总共的分块数</returns>
        private static int CalPartCount(long fileLength, long partSize)
        {
            // Rounds up. 10,485,760 bytes in 4,194,304-byte parts is 2 whole parts plus a
            // remainder, so 3. An empty file still gets one part, so one range request is made.
            if (fileLength == 0)
            {
                return 1;
            }

            int partCount = (int)(fileLength / partSize);
            if ((fileLength % partSize) != 0)
            {
                partCount++;
            }
            return partCount;
        }
        /// <summary>
        /// Rounds down and counts only whole parts: 9,000,000 bytes in 4,194,304-byte parts gives
        /// 2. Resuming relies on this, so an incomplete last part is downloaded again.
        /// </summary>
        private static int GetPartCount(long fileLength, long partSize)
        {
            if (fileLength == 0)
            {
                return 0;
            }

            int partCount = (int)(fileLength / partSize);
            return partCount;
        }

        //格式化字符串分块
        public static string qianStr = "1000000";

        public static string DownloadError = "downloadError";

        public static string CombineError = "combineError";

        /// <summary>
        /// Left-pads the number with the leading characters of qianStr to seven characters: "3"
        /// becomes "1000003" and "12" becomes "1000012". Equal widths make alphabetical order match
        /// chunk order. A number longer than seven digits makes Substring throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static string parseNames(string numbers)
        {
            var length = numbers.Length;
            return qianStr.Substring(0, qianStr.Length - length) + numbers;
        }

        //格式化下载速度

        private string getDownloadSpeed(double seconds, long increaseSize)
        {
            string type = string.Empty;
            double tempSpeed = increaseSize; ;
            // Converts to bytes per second, then scales to the largest unit that fits, with up to
            // two decimals. For example, 3,145,728 bytes over 2 seconds is 1,572,864 B/s, shown as
            // 1.5MB/s.
            double downloadSpeed = tempSpeed / seconds;
            if (downloadSpeed < 1024)
            {
                type = "B/s";
            }
            else if (downloadSpeed >= 1024 && downloadSpeed < 1024 * 1024)
            {
                type = "KB/s";
                downloadSpeed = downloadSpeed / 1024d;
            }
            else if (downloadSpeed >= 1024 * 1024)
            {
                type = "MB/s";
                downloadSpeed = downloadSpeed / (1024 * 1024d);
            }
            string downloadSpeedString = downloadSpeed.ToString("0.##");
            downloadSpeedString = string.Format(downloadSpeedString + type);
            return downloadSpeedString;
        }


        /// <summary>
        /// Sends the current percentage, an empty speed text and the guid. The seconds and size
        /// arguments do not affect what is sent.
        /// </summary>
        private void downLoadReport(double seconds, long increaseSize, string guid)
        {

            //报告当前的文件下载进度；
            //进度文件 guid
            if (ReportProgressAndSpeed != null)
            {
                var prog = getDownloadProcess();
                string speedString = "";
                ReportProgressAndSpeed(prog, speedString, guid);
            }
        }

        #region 通过委托报告进度信息
        /// <summary>
        /// Runs after every written block without throttling, so onReportProgress handlers execute
        /// on the download thread many times per range.
        /// </summary>
        private void DownLoadReport()
        {

            //报告当前的文件下载进度；
            if (onReportProgress != null)
            {
                var prog = getDownloadProcess();
                onReportProgress(prog);
            }
        }
        #endregion


        public int getDownloadProcess()
        {
            // Divides glo_down_currentsize by glo_down_allsize and rounds through the "0%" format.
            // For 4,600,000 of 10,000,000 the text is "46%"; the last character is cut and 46 is
            // parsed. With nothing downloaded yet, it returns 0 without dividing.
            double percent = 0;
            if (glo_down_currentsize > 0)
            {
                percent = Convert.ToDouble(this.glo_down_currentsize) / Convert.ToDouble(this.glo_down_allsize);
            }

            int progress = 0;

            var percentString = percent.ToString("0%");
            percentString = percentString.Substring(0, percentString.Length - 1);
            progress = int.Parse(percentString);
            return progress;
        }

        /// <summary>
        /// Returns 0 while less than a second has passed since the last accepted call. Otherwise it
        /// records now as the new reference and returns the elapsed seconds, which limits
        /// downLoadReport to about one call per second.
        /// </summary>
        private double GetTimeSpan()
        {
            var nowTime = DateTime.Now;
            var span = nowTime - _lastTime;
            var seconds = span.TotalSeconds;
            if (seconds < 1) return 0;
            _lastTime = nowTime;
            return seconds;
        }


        //首页下载出现的异常
        //1.Oss网络及链接异常等 使用oss的异常捕获Aliyun.OSS.Common.OssExceptione
        //2.下载过程中的磁盘读写异常 使用IOException
        //3.网络请求异常 使用Web异常
        public void catchOssException(Aliyun.OSS.Common.OssException osse, string key, string fileToDownload, string savefold, string guid)
        {
            // Maps the OSS error code to a log message. Only some codes set their own
            // TransFileInfoOssException value; all others, including codes not listed, are
            // reported as NoKnown.
            string appentErrorMsg = "OssErrorCode:" + osse.ErrorCode + ",";
            var transErr = TransFileInfoOssException.NoKnown;
            switch (osse.ErrorCode)
            {
                case OssErrorCode.InvalidDigest:
                    appentErrorMsg += "下载失败，无效的摘要！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.EntityTooLarge:
                    appentErrorMsg += "下载失败，实体太大！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.RequestTimeTooSkewed:
                    //当前客户端服务器的时间比阿里云服务器的时间慢15分钟
                    appentErrorMsg += "下载失败，本机时间与服务器时间相差超过15分钟！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    transErr = TransFileInfoOssException.RequestTimeTooSkewed;
                    break;
                case OssErrorCode.RequestTimeout:
                    appentErrorMsg += "下载失败，网络请求时间超时！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    transErr = TransFileInfoOssException.RequestTimeout;
                    break;
                case OssErrorCode.AccessDenied:
                    appentErrorMsg += "下载失败，访问被拒绝！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    transErr = TransFileInfoOssException.AccessDenied;
                    break;
                case OssErrorCode.BucketAlreadyExists:
                    appentErrorMsg += "下载失败，Bucket已经存在！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.BucketNotEmtpy:
                    appentErrorMsg += "下载失败，Bucket不为空！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.EntityTooSmall:
                    appentErrorMsg += "下载失败，实体过小！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.FieldItemTooLong:
                    appentErrorMsg += "下载失败，Post 请求中表单域过大！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.FileGroupTooLarge:
                    appentErrorMsg += "下载失败，文件组过大！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.FilePartInterity:
                    appentErrorMsg += "下载失败，文件 Part 已改变！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.FilePartNotExist:
                    appentErrorMsg += "下载失败，文件 Part 不存在！";
                    transErr = TransFileInfoOssException.FilePartNotExist;
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.FilePartStale:
                    appentErrorMsg += "下载失败，文件 Part 过时！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    transErr = TransFileInfoOssException.FilePartStale;
                    break;
                case OssErrorCode.IncorrectNumberOfFilesInPOSTRequest:
                    appentErrorMsg += "下载失败，Post 请求中文件个数非法！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.InternalError:
                    appentErrorMsg += "下载失败，OSS内部错误！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    transErr = TransFileInfoOssException.InternalError;
                    break;
                case OssErrorCode.InvalidAccessKeyId:
                    appentErrorMsg += "下载失败，Access ID不存在！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.InvalidArgument:
                    appentErrorMsg += "下载失败，参数格式错误！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.InvalidBucketName:
                    appentErrorMsg += "下载失败，无效的Bucket名字！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.InvalidEncryptionAlgorithmError:
                    appentErrorMsg += "下载失败，指定的熵编码加密算法错误！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.InvalidLinkName:
                    appentErrorMsg += "下载失败，Object Link 与指向的 Object 同名！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.InvalidObjectName:
                    appentErrorMsg += "下载失败，无效的Object名字！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.InvalidPart:
                    appentErrorMsg += "下载失败，无效的 Part！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    transErr = TransFileInfoOssException.InvalidPart;
                    break;
                case OssErrorCode.InvalidPartOrder:
                    appentErrorMsg += "下载失败，无效的 Part 顺序！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    transErr = TransFileInfoOssException.InvalidPartOrder;
                    break;
                case OssErrorCode.InvalidPolicyDocument:
                    appentErrorMsg += "下载失败，无效的 Policy 文档！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.InvalidTargetBucketForLogging:
                    appentErrorMsg += "下载失败，Logging 操作中有无效的目标 bucket！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.LinkPartNotExist:
                    appentErrorMsg += "下载失败，Object Link 中指向的 Object 不存在！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.MalformedPOSTRequest:
                    appentErrorMsg += "下载失败，Post 请求的 body 格式非法！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.MalformedXML:
                    appentErrorMsg += "下载失败，XML格式非法！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.MaxPOSTPreDataLengthExceededError:
                    appentErrorMsg += "下载失败，Post 请求上传文件内容之外的 body过大！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.MethodNotAllowed:
                    appentErrorMsg += "下载失败，不支持的方法！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.MissingArgument:
                    appentErrorMsg += "下载失败，缺少参数！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.MissingContentLength:
                    appentErrorMsg += "下载失败，缺少内容长度！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.NoSuchBucket:
                    appentErrorMsg += "下载失败，Bucket不存在！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.NoSuchCORSConfiguration:
                    appentErrorMsg += "下载失败，CORS规则不存在！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.NoSuchKey:
                    appentErrorMsg += "下载失败，文件不存在！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.NoSuchUpload:
                    appentErrorMsg += "下载失败，Multipart Upload ID不存在！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.NoSuchWebsiteConfiguration:
                    appentErrorMsg += "下载失败，源Bucket未设置静态网站托管功能！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.NotImplemented:
                    appentErrorMsg += "下载失败，无法处理的方法！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.NotModified:
                    appentErrorMsg += "下载失败，304未修改！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.ObjectLinkTooLarge:
                    appentErrorMsg += "下载失败，Object Link 中 Object 个数过多！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.PreconditionFailed:
                    //可能原因（签名）
                    appentErrorMsg += "下载失败，预处理错误！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.RequestIsNotMultiPartContent:
                    appentErrorMsg += "下载失败，Post 请求 content-type 非法！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                case OssErrorCode.SignatureDoesNotMatch:
                    appentErrorMsg += "下载失败，签名错误！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    transErr = TransFileInfoOssException.SignatureDoesNotMatch;
                    break;
                case OssErrorCode.TooManyBuckets:
                    appentErrorMsg += "下载失败，用户的Bucket数目超过限制！";
                    Logger.Default.Error("处理阿里云下载异常" + appentErrorMsg);
                    break;
                default:
                    break;
            }
            // The handler is raised once for every OSS error, before the detailed logs. The
            // request and host IDs are written last, with the exception attached.
            triggerOssExceptionHandler(transErr, guid);
            Logger.Default.Error(appentErrorMsg);
            Logger.Default.Error($"[ossDownlaodFile] key: {key}; fileToDownload: {fileToDownload}. \nsavefold:{savefold}");
            Logger.Default.Error($"[ossDownlaodFile] Failed with error code: {osse.ErrorCode}; Error info: {osse.Message}. \nRequestID:{osse.RequestId}\tHostID:{osse.HostId}", osse);
        }
    }

}
