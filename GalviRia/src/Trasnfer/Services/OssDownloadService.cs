/*
 * Downloads an Aliyun OSS object to disk in resumable 4 MiB byte ranges. The object key is first
 * looked up over HTTP from the backend, by rfsId or docId depending on the download's source. The
 * bytes then go into a TaskId.rdsource file in a temp folder, and the file's size is checked
 * against the object metadata. DownloadChunks leaves that temp file's path in args.TempPath, and
 * ReNameFile moves it to a free, suffix-free name. Other helpers pick collision-free save paths
 * under a lock, keep paths inside the chosen folder, store the task's state as JSON and report
 * status to the embedded browser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Aliyun.OSS;
using GalviRia.Trasnfer.Args;
using GalviRia.Common;
using PririVio.SeqNlog;
using GalviRia.Trasnfer.Exceptions;
using System.Net;
using Alphaleonis.Win32.Filesystem;
using System.IO;
using Newtonsoft.Json;
using Alphaleonis.Win32;
using GalviRia.Module.filetrans.FileDowload;
using GalviRia.Forms;
using GalviRia.Util;
using PririVio.Model;
using System.Threading;
using GalviRia.Trasnfer.Tasks;
using GalviRia.Extend;
using PririVio.Model.DBModels;
using PririVio.Repository;
using File = Alphaleonis.Win32.Filesystem.File;
using FileInfo = Alphaleonis.Win32.Filesystem.FileInfo;
using Directory = Alphaleonis.Win32.Filesystem.Directory;
using DirectoryInfo = Alphaleonis.Win32.Filesystem.DirectoryInfo;
using Path = Alphaleonis.Win32.Filesystem.Path;

namespace GalviRia.Trasnfer.Services
{
    /// <summary>
    /// Holds no instance state; each call works only from its arguments, the constants below and
    /// shared statics such as the proxy settings and the rename lock.
    /// </summary>
    public class OssDownloadService
    {
        /// <summary>
        /// Backend path used to resolve a docId to an OSS path, for attachments and the default
        /// case in GetOssFilePath.
        /// </summary>
        private const string downPartUrl = "/rfs/downloadOuterNetByDocId";

        /// <summary>
        /// Size of each ranged GET: 4194304 bytes. Resume offsets are whole multiples of this
        /// value.
        /// </summary>
        public const long downloadChunkSize = 1024 * 1024 * 4;

        /// <summary>
        /// Padding source for ParseName; its length (7) is the width numbers are padded to.
        /// </summary>
        public const string prefix = "1000000";

        /// <summary>
        /// Read and write timeout in milliseconds put on each OSS response stream.
        /// </summary>
        public const int streamTimeOut = 20000;
        /// <summary>
        /// Size of the read buffer for one OSS response stream: 524288 bytes per Read call.
        /// </summary>
        private const long bufferSize = 1024 * 512;


        #region 文件路径获取
        /// <summary>
        /// 获取文件路径
        /// 二选一： rfsId / fileId
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        internal string GetObjectName(DownloadInfo info)
        {
            // An empty Source means a chat file, resolved from rfsId. Source "8" also resolves
            // from rfsId but through GetOssFilePath. Any other source resolves from FileId.
            string objectName = string.Empty;
            if (string.IsNullOrEmpty(info.Source))
            {
                // The chat branch passes on whatever the chat lookup returns, null included,
                // without the empty check the other branches make.
                objectName = GetGlobalChatOssFilePath(info.rfsId); 
            }
            else if (info.Source.Equals("8"))
            {
                objectName = GetOssFilePath(info.rfsId.ToString(), info.userdata, info);
                if (string.IsNullOrEmpty(objectName)) return null;
            }
            else
            {
                objectName = GetOssFilePath(info.FileId.ToString(), info.userdata, info);
                if (string.IsNullOrEmpty(objectName)) return null;
            }
            return objectName;
        }
        #endregion
        #region 文件存储
        /// <summary>
        /// 删除文件名后的 .rdsource 后缀
        /// </summary>
        /// <param name="filepath"></param>
        /// <param name="savepath"></param>
        /// <returns></returns>
        public string ReNameFile(string filepath, string savepath)
        {
            FileInfo fileInfo = new FileInfo(savepath);
            // Replace strips every ".rdsource" in the full path, not just a trailing one, so a
            // folder named with that text would change too.
            string newPath = fileInfo.FullName.Replace(".rdsource", string.Empty);
            FileInfo newFileInfo = new FileInfo(newPath);
            // On a clash the counter goes before the extension: if "a.docx" exists, the loop tries
            // "a(1).docx", then "a(2).docx", and so on until a name is free.
            if (File.Exists(newPath))
            {
                int i = 0;
                while (true)
                {
                    i++;
                    savepath = newPath.Substring(0, newPath.Length - newFileInfo.Extension.Length) + "(" + i + ")" + newFileInfo.Extension;
                    if (!File.Exists(savepath))
                    {
                        newFileInfo = new FileInfo(savepath);
                        break;
                    }
                }
            }
            // A directory with the target name also counts as a clash. Its candidates are again
            // built from newPath, not from any name the file loop picked.
            if (Alphaleonis.Win32.Filesystem.Directory.Exists(newPath))
            {
                int i = 0;
                while (true)
                {
                    i++;
                    savepath = newPath.Substring(0, newPath.Length - newFileInfo.Extension.Length) + "(" + i + ")" + newFileInfo.Extension;
                    if (!Alphaleonis.Win32.Filesystem.Directory.Exists(savepath))
                    {
                        newFileInfo = new FileInfo(savepath);
                        break;
                    }
                }
            }
            // The move happens only after a free name is chosen, so an existing file is never
            // overwritten.
            Alphaleonis.Win32.Filesystem.File.Move(filepath, newFileInfo.FullName);
            return newFileInfo.FullName;
        }
        /// <summary>
        /// Deletes the file on a background task and returns at once, so callers never wait for the
        /// delete.
        /// </summary>
        internal void DeleteTempFloder(string tempFile)
        {
            try
            {
                Task.Run(() =>
                {
                    // Any failure to delete, such as a file still held open, is swallowed and
                    // retried at once with no delay. The loop ends only when the file is deleted
                    // or no longer exists.
                    bool isContinue = true;
                    while (isContinue)
                    {
                        try
                        {
                            if (Alphaleonis.Win32.Filesystem.File.Exists(tempFile))
                            {
                                Alphaleonis.Win32.Filesystem.File.Delete(tempFile, true);
                            }
                            isContinue = false;
                        }
                        catch
                        {
                        }
                    }
                });
            }
            catch (Exception e)
            {
                // Only exceptions thrown while queuing the task land here; failures inside the
                // task never reach this catch.
                Logger.Default.Error("DeleteTempFloder" + e.Message, e);
            }
        }
        #endregion

        internal ObjectMetadata GetObjectMetadata(OssClient client, OssAuthorization authorization, string objectName)
        {
            try
            {
                // A null key, as GetObjectName returns on a failed lookup, yields null metadata
                // without a server call.
                if (objectName == null)
                {
                    return null;
                }
                var metadata = client.GetObjectMetadata(authorization.BucketName, objectName);
                return metadata;
            }
            catch (Exception e)
            {
                Logger.Default.Error("GetObjectMetadata" + e.Message, e);
                // Any SDK or network failure is rethrown as RetryFromStartException so that the
                // download restarts from the beginning.
                throw new RetryFromStartException("获取元数据期间发生异常", e);
            }
        }

        private string GetGlobalChatOssFilePath(string rfsId)
        {
            string url = Common.ConstOperation.DOC_URL + "/im/chat/file/downloadChatFile";
            Request request = new Request();
            Module.filetrans.FileDownload.DownloadFileRequestArgs args = new Module.filetrans.FileDownload.DownloadFileRequestArgs
            {
                data = new Module.filetrans.FileDownload.DownloadFileRequestDataArgs()
                {
                    rfsId = rfsId,
                }
            };
            // Posts the rfsId to the chat-file endpoint with a 60-second timeout. Only status "0"
            // gives a path, read from the "path" field of the data object; any other status gives
            // null.
            string response = request.submitRequest(url, args, null, null, 1000 * 60, false);
            string status = Util.ToolUtils.getJson(response, Common.ConstOperation.KeyOfStatus);
            string path = string.Empty;
            string data = Util.ToolUtils.getJson(response, Common.ConstOperation.KeyOfDatas);
            if (status == "0")
            {
                path = Util.ToolUtils.getJson(data, "path");
                return path;
            }
            return null;
        }

        internal void DownloadChunks(OssClient client, DownLoadArgs args, ObjectMetadata metaData, OssAuthorization authorization,string TaskId, IProgress<long> reporter = null, CancellationTokenSource cts = null)
        {
            // Works from the drive letter of LocalPath: its first character, upper-cased, is the
            // volume checked for free space.
            string ext = Util.Doc.getDocType(args.LocalPath);
            long length = metaData.ContentLength;

            var localPathHead = args.LocalPath.FirstOrDefault().ToString().ToUpper();
            long freespace = PririVio.Utils.Tools.GetHardDiskFreeSpace(localPathHead);
            // The space check runs only when a positive free-space figure comes back, so a zero or
            // failed reading lets the download go ahead.
            if (freespace > 0)
            {
                if (freespace <= metaData.ContentLength)
                {
                    Logger.Default.Error(string.Format("磁盘空间不足 {0} {1}", metaData.ContentLength, freespace));
                    throw new BreakException("本地磁盘空间不足，请进行清理");
                }
            }

            if (!Alphaleonis.Win32.Filesystem.Directory.Exists(args.TempPath))
            {
                Alphaleonis.Win32.Filesystem.Directory.CreateDirectory(args.TempPath);
            }
            int partCount = 0;
            int partCountAll = 0;
            FileInfo rdsourceTempFile = new FileInfo(args.LocalPath);
            // The temp file is named by TaskId, so a later call for the same task finds the bytes
            // it already has and resumes.
            string rdsourceTempPath = System.IO.Path.Combine(args.TempPath, TaskId + ".rdsource");
            rdsourceTempFile = new FileInfo(rdsourceTempPath);
            if (rdsourceTempFile.Exists)
            {
                // GetPartCount rounds down, so only whole chunks count as done. For example, a
                // 10485760-byte leftover file gives partCount 2, and SetLength trims it to 8388608
                // so the loop below starts again at chunk 2.
                partCount = GetPartCount(rdsourceTempFile.Length, downloadChunkSize);
                using (FileStream pfs = Alphaleonis.Win32.Filesystem.File.Open(rdsourceTempFile.FullName,
                System.IO.FileMode.Append, System.IO.FileAccess.ReadWrite))
                {
                    using (BinaryReader binReader = new BinaryReader(pfs))
                    {
                        long pr = pfs.Length;
                        if ((pr - partCount * downloadChunkSize) >= 0)
                        {
                            pfs.Seek(pr - partCount * downloadChunkSize, SeekOrigin.Begin);
                            pfs.SetLength(partCount * downloadChunkSize);
                        }
                    }
                }
            }
            // Used only in the log lines, as the total chunk count; the loop itself runs until the
            // byte range covers the length.
            partCountAll = CalPartCount(length, downloadChunkSize);
            var chunk = new ChunkArgs(args.ObjectName, 0, 0);
            // Append mode means every chunk lands right after the bytes already on disk. Chunks
            // must therefore be fetched strictly in order, starting at partCount.
            using (FileStream localStream = Alphaleonis.Win32.Filesystem.File.Open(rdsourceTempPath,
                System.IO.FileMode.Append, System.IO.FileAccess.ReadWrite))
            {
                for (int i = partCount; downloadChunkSize * i < length; i++)
                {
                    // Checked before each chunk, so a cancel stops the download between ranges as
                    // well as inside DownloadChunkAsync.
                    cts.Token.ThrowIfCancellationRequested();
                    Logger.Default.Debug(string.Format("下载任务 {0} 开始下载第{1}分片 总计{2}个", args.FileName, (i + 1), partCountAll));
                    long startPos = i * downloadChunkSize;
                    // End positions are inclusive. For a 10485760-byte object, i=0 gives
                    // 0–4194303, i=1 gives 4194304–8388607, and i=2 gives 8388608–10485759, where
                    // the last chunk is cut to the 2097152 bytes left.
                    long endPos = downloadChunkSize * i + ((downloadChunkSize < (length - startPos)) ? downloadChunkSize : (length - startPos)) - 1;
                    chunk = new ChunkArgs(args.LocalPath, startPos, endPos);
                    DownloadChunkAsync(client, args, chunk, authorization, localStream, reporter, cts);
                    Logger.Default.Debug(string.Format("下载任务 {0} 结束下载第{1}分片 总计{2}个", args.FileName, (i + 1), partCountAll));
                }
            }
            // A new FileInfo is needed because the earlier one cached the size from before the
            // writes. A zero-length object passes this check with an empty file.
            rdsourceTempFile = new FileInfo(rdsourceTempPath);
            if (!rdsourceTempFile.Length.Equals(length))
            {
                throw new BreakException("文件大小验证失败，请重新下载");
            }
            // From here on, TempPath holds the full path of the finished .rdsource file rather
            // than the temp folder.
            args.TempPath = rdsourceTempPath;
        }

        /// <summary>
        /// 下载分片
        /// </summary>
        /// <param name="client"></param>
        /// <param name="downloadArgs"></param>
        /// <param name="chunkArgs"></param>
        /// <param name="authorization"></param>
        /// <param name="localStream"></param>
        /// <param name="reporter"></param>
        /// <param name="cts"></param>
        /// <returns></returns>
        private long DownloadChunkAsync(OssClient client, DownLoadArgs downloadArgs, ChunkArgs chunkArgs, OssAuthorization authorization, FileStream localStream, IProgress<long> reporter = null,  CancellationTokenSource cts = null)
        {
            // Runs synchronously: it blocks until the whole range is copied into localStream and
            // returns the absolute end offset.
            try
            {
                DateTime lastTime = DateTime.MinValue;

                cts.Token.ThrowIfCancellationRequested();

                //读取对象  
                long offset = 0;
                var getObjectRequest = new GetObjectRequest(authorization.BucketName, downloadArgs.ObjectName);
                // SetRange takes inclusive bounds, matching how DownloadChunks computes EndPos.
                getObjectRequest.SetRange(chunkArgs.StartPos, chunkArgs.EndPos);
                OssObject objectItem = client.GetObject(getObjectRequest);
                using (Stream stream = objectItem.Content)
                {
                    // 设置IO流读取超时为20秒
                    stream.WriteTimeout = streamTimeOut;
                    stream.ReadTimeout = streamTimeOut;
                    byte[] bs = new byte[bufferSize];
                    int request;  //实际读取的字节数
                    do
                    {
                        cts.Token.ThrowIfCancellationRequested();

                        // A read returning 0 marks the end of the range. That last pass writes
                        // nothing and ends the loop.
                        request = stream.Read(bs, 0, bs.Length);
                        localStream.Write(bs, 0, request);
                        offset += request;

                        if (!cts.Token.IsCancellationRequested)
                        {
                            //控制进度刷新时间
                            if (DateTime.Now - lastTime > TimeSpan.FromMilliseconds(500))
                            {
                                lastTime = DateTime.Now;
                                reporter?.Report(chunkArgs.StartPos + offset);
                            }
                        }
                    } while (request > 0);

                    // A final report makes the exact end position of this chunk reach the reporter
                    // even if the last timed report was skipped.
                    reporter?.Report(chunkArgs.StartPos + offset);
                }
                // Flushing after each chunk puts the bytes on disk before the next range, so a
                // later resume measures the real file size.
                localStream.Flush();
                return chunkArgs.StartPos + offset;
            }
            catch (Aliyun.OSS.Common.OssException e)
            {
                Logger.Default.Error(e.Message, e);
                // Failures are mapped to different exceptions: an OSS service error restarts from
                // the start, while network and IO errors become RepeatException.
                throw new RetryFromStartException("发生OSS未知问题，尝试重新开始下载", e);
            }
            catch (WebException e)
            {
                Logger.Default.Error(e.Message, e);
                throw new RepeatException("发生网络未知问题，尝试重新开始下载", e);
            }
            catch (IOException e)
            {
                // On an IO error the shared stream is closed here, so the caller's using block
                // then disposes an already-closed stream.
                localStream.Close();
                localStream.Dispose();
                Logger.Default.Error(e.Message, e);
                throw new RepeatException("发生未知问题，请重新下载", e);
            }
        }

        internal void VerifyMetadata(ObjectMetadata metadata)
        {
            var length = metadata.ContentLength;
            // Only a negative length is rejected. Zero-byte objects are allowed through.
            if (length < 0)
            {
                throw new BreakException("文件下载失败");
            }
        }
        /// <summary>
        /// 创建OSS客户端
        /// </summary>
        /// <param name="authorization"></param>
        internal OssClient CreateClient(OssAuthorization authorization)
        {
            try
            {
                var conf = new Aliyun.OSS.Common.ClientConfiguration();

                // The proxy comes from global settings. Proxy credentials are set only when a user
                // name is present.
                if (FrmProxy.isOpenProxy)
                {
                    conf.ProxyHost = Global.proxy.Address.Host;
                    conf.ProxyPort = Global.proxy.Address.Port;
                    if (FrmProxy.Proxy_Name.Length > 0)
                    {
                        conf.ProxyUserName = FrmProxy.Proxy_Name;
                        conf.ProxyPassword = FrmProxy.Proxy_Password;
                    }
                }


                // The SecurityToken is passed along with the key pair, so temporary STS
                // credentials from the authorization work directly.
                var client = new OssClient(
                    authorization.Endpoint,
                    authorization.AccessKeyId,
                    authorization.AccessKeySecret,
                    authorization.SecurityToken,
                    conf);
                return client;
            }
            catch (Exception ex)
            {
                throw new RetryFromStartException("创建OSSClient异常", ex);
            }
        }

        /// <summary>
        /// Rejects names with special characters and save paths over the system length limit before
        /// any bytes are fetched.
        /// </summary>
        internal void ValidLocalStorage(string fileName, string savePath)
        {
            if (Doc.hasSpecialStr(fileName))
            {
                throw new BreakException("文件名不支持特殊字符，请重命名后再操作！");
            }
            bool tooLongPath = ToolUtils.IsPathTooLong(savePath);
            if (tooLongPath)
            {
                throw new BreakException("路径名或文件名长度大于系统限制。");
            }
        }
        internal static void GetSavePath(DownloadInfo downloadInfo, out string saveFilePath, out string tempDir)
        {
            // A DownloadFileInfo adds its relative path as a subfolder, which keeps a downloaded
            // folder's tree under LocalFileFloder.
            if (downloadInfo is DownloadFileInfo)
            {
                DownloadFileInfo downloadFileInfo = downloadInfo as DownloadFileInfo;
                saveFilePath = Doc.parsePath(downloadInfo.LocalFileFloder + "/" + downloadFileInfo.path + "/" + downloadInfo.FileName);
            }
            else
            {
                saveFilePath = Doc.parsePath(downloadInfo.LocalFileFloder + "/" + downloadInfo.FileName);
            }
            // The path is checked before renaming, so a name or path with parent-folder steps
            // cannot point outside the chosen folder.
            EnsureInsideFolder(downloadInfo.LocalFileFloder, saveFilePath);
            string pathString = downloadInfo.FileName;
            // With no dot in the name, LastIndexOf gives -1 and fileType becomes the whole name.
            var startIndex = pathString.LastIndexOf(".");
            var fileType = pathString.Substring(startIndex + 1);
            // The free-name search runs under the shared rename lock, so two tasks using that lock
            // cannot both take the same "(n)" name.
            lock (TransfeTaskBase.RenameLoack)
            {
                saveFilePath = renameFile(saveFilePath, pathString, fileType, downloadInfo.LocalFileFloder);
            }
            if (downloadInfo is DownloadFileInfo)
            {
                DownloadFileInfo downloadFileInfo = downloadInfo as DownloadFileInfo;
                tempDir = Doc.parsePath(downloadInfo.LocalFileFloder + "/" + downloadFileInfo.path);
            }
            else
            {
                tempDir = downloadInfo.LocalFileFloder;
            }
            EnsureInsideFolder(downloadInfo.LocalFileFloder, tempDir);
        }

        private static void EnsureInsideFolder(string baseFolder, string targetPath)
        {
            if (string.IsNullOrEmpty(baseFolder))
            {
                return;
            }
            // Both paths get a trailing separator before the prefix test. This stops "C:\a" from
            // matching "C:\ab\x" while still accepting the folder itself. The test ignores case.
            string root = Path.GetFullPath(baseFolder).TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(targetPath).TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
            if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new BreakException("文件路径无效，请重新下载");
            }
        }

        private static string renameFile(string saveFilePath, string fileName, string fileType, string localFloderPath)
        {
            // A collision appends "(i)" before the extension. For example, "a.txt" → "a(1).txt".
            // On the next pass, the "(1)" (one digit plus two brackets) is cut from what
            // Doc.getName returns, giving "a(2).txt".
            int i = 1;
            DirectoryInfo folder = Directory.GetParent(saveFilePath);
            while (true)
            {
                if (!File.Exists(saveFilePath))
                {
                    break;
                }
                if (i <= 1)
                {
                    fileName = Doc.getName(fileName) + "(" + i + ")" + "." + fileType;
                }
                else
                {
                    string tempfileName = Doc.getName(fileName);
                    // The cut length assumes the previous pass appended "(i-1)". Going from "(9)"
                    // to "(10)" removes 3 characters, then adds 4.
                    fileName = tempfileName.Remove(tempfileName.Length - ((i - 1).ToString().Length + 2));
                    fileName += "(" + i + ")" + "." + fileType;
                }
                // Candidates stay in the original parent folder; the loop ends at the first name
                // no file uses.
                saveFilePath = Path.Combine(folder.FullName, fileName);
                i++;
            }
            return saveFilePath;
        }

        /// <summary>
        /// 外部接口调用的时候
        /// 例如：
        /// fileId: "3c05f40f894247c2a16f18cf62be19b9"
        /// source: 1
        /// </summary>
        /// <param name="docIdStr"></param>
        /// <returns></returns>
        private string GetOssFilePath(string docIdStr, UserDataInfo userData = null, DownloadInfo info = null)
        {
            var url = Common.ConstOperation.DOC_URL;

            // The endpoint depends on the request: version downloads send both docId and rfsId,
            // attachments use downPartUrl, and personal documents use their own endpoint. All
            // other cases use downPartUrl with orgId when the user has one.
            if (info != null && info.sourceType == "version")
            {
                string param = "?docId=" + docIdStr + "&rfsId=" + info.rfsId;
                url += Common.ConstOperation.DownloadHistoricalVersionUrl + param;
            }
            else if (info != null && info.sourceType == "enclosure")
            {
                string param = "?docId=" + docIdStr;
                url += downPartUrl + param;
            }
            else if (info != null && Convert.ToInt32(info.Source) == (int)UploadSource.PERSON_DOC)
            {
                //下载个人文档走这条接口，防止下载的时候出现文件路径下载错误
                url += Common.ConstOperation.PersonNetDiskDowload;
            }
            else
            {
                string param = "?docId=" + docIdStr;
                if (userData != null && !string.IsNullOrEmpty(userData.orgId)) param = "?docId=" + docIdStr + "&orgId=" + userData.orgId;
                url += downPartUrl + param;
            }

            Request request = new Request();
            Common.RequestArgs.inputArgs.BaseInputArgs args = null;
            // With no DownloadInfo the body carries only the user data; otherwise it carries the
            // rfsId.
            if (info == null)
            {
                args = new Common.RequestArgs.inputArgs.BaseInputArgs()
                {
                    userdata = userData
                };
            }
            else
            {
                args = new Module.filetrans.FileDownload.DownloadFileRequestArgs
                {
                    data = new Module.filetrans.FileDownload.DownloadFileRequestDataArgs()
                    {
                        rfsId = info.rfsId,
                    }
                };
            }

            string response = request.submitRequest(url, args, null, null, 1000 * 60, true);
            string status = Util.ToolUtils.getJson(response, Common.ConstOperation.KeyOfStatus);
            string path = string.Empty;
            string nickname = string.Empty;
            string data = Util.ToolUtils.getJson(response, Common.ConstOperation.KeyOfDatas);
            // Status "0" returns the "path" field. Status "-5001" means the file no longer exists
            // on the server and stops the download with BreakException. Any other status returns
            // null, which GetObjectName passes on.
            if (status == "0")
            {
                path = Util.ToolUtils.getJson(data, "path");
                nickname = Util.ToolUtils.getJson(data, "url");
                return path;
            }
            else
            {
                if (status == "-5001")
                {
                    throw new BreakException("系统文件不存在，请查找文件重新下载");
                }
                return null;
            }
        }
        private int CalPartCount(long fileLength, long partSize)
        {
            // Rounds up, but a zero-length file still counts as one part. For example, 10485760
            // bytes gives 3 parts and 8388608 gives 2.
            if (fileLength == 0)
            {
                return 1;
            }
            int partCount = (int)(fileLength / partSize);
            if (fileLength % partSize != 0)
            {
                partCount++;
            }
            return partCount;
        }
        /// <summary>
        /// 已完整下载的分片数
        /// </summary>
        /// <param name="fileLength">文件长度</param>
        /// <param name="partSize">分片大小</param>
        private int GetPartCount(long fileLength, long partSize)
        {
            // Rounds down, so a partial trailing chunk is not counted as done. For example,
            // 10485760 bytes gives 2.
            if (fileLength == 0)
            {
                return 0;
            }
            int partCount = (int)(fileLength / partSize);
            return partCount;

        }

        /// <summary>
        /// Left-pads with the leading characters of prefix up to 7 characters. For example, "42"
        /// becomes "10000" + "42" = "1000042". Input longer than 7 characters makes Substring
        /// throw.
        /// </summary>
        private static string ParseName(string numbers)
        {
            int len = numbers.Length;
            return prefix.Substring(0, prefix.Length - len) + numbers;
        }

        internal void UpdateDownEntity(Guid id, DownloadInfo downloadInfo, DownLoadArgs downLoadArgs)
        {
            //更新rep
            var rep = TransfeFileDBExtension.GetRepository<DownloadItem>();
            // The object key goes into the stored JSON along with the rest of the download state.
            downloadInfo.objectname = downLoadArgs.ObjectName;
            // A stub holding only TaskId is attached and updated, so only DownloadInfoJson is
            // written for that key without first loading the row.
            var downloadItem = new DownloadItem()
            {
                TaskId = id
            };
            rep.Attach(downloadItem);
            downloadItem.DownloadInfoJson = JsonConvert.SerializeObject(downloadInfo);
            rep.Update(downloadItem);
        }

        internal void ExecuteJavaScript(DownloadInfo OriginalInfo)
        {
            var seqId = OriginalInfo.seqId;
            // For front-end folder downloads, the folder's seqId is sent in place of the file's
            // own, when it is set.
            var floderInfo = OriginalInfo as DownloadFrontEndFileArgs;
            if (floderInfo != null)
            {
                if (floderInfo != null && !string.IsNullOrEmpty(floderInfo.floderseqId))
                {
                    seqId = floderInfo.floderseqId;
                }
            }

            GloableChatOpenOrSaveModel model = new GloableChatOpenOrSaveModel
            {
                fileversion = OriginalInfo.fileversion,
                seqId = seqId,
                fileId = OriginalInfo.FileId.ToString() ?? "",
                rfsId = OriginalInfo.rfsId,
                filePath = OriginalInfo.LocalFileFloder + "\\" + OriginalInfo.FileName,
                type = "0",
                sessionId = OriginalInfo.sessionId,
                isChatPreview = OriginalInfo.isChatPreview
            };

            var str = JsonConvert.SerializeObject(model);
            // Backslashes become "//" and single quotes are escaped so that the JSON can sit
            // inside the single-quoted argument of PC.pcFileDownloadStatus.
            Extend.CEF.CEFBrowserExtend.ExecuteJavaScriptAsync(FrmMain.GetInstance().cw.getWebBrowser(), string.Format("PC.pcFileDownloadStatus('{0}')", str.Replace("\\", "//").Replace("'", "\\'")));
        }

    }
}
