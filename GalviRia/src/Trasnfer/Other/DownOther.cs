/*
 * Turns a list of front-end download requests into DownloadFileInfo entries and hands them to
 * DownloadController as one batch. Folder entries are expanded by initDownloadFloderasync, which
 * picks a server endpoint from ApprovalId or Source and returns the folder's file list, plus flags
 * for a too-long path or one specific server status. IsWithinFolder rejects entries whose combined
 * local path leaves the chosen folder, and a clash with an existing local folder is resolved by
 * appending "(n)". Single files are copied field by field, and addDownloadFileLog posts a download
 * log under source-dependent conditions. A too-long path stops further folder expansion and
 * replaces the batch submission with an alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Alphaleonis.Win32.Filesystem;
using Newtonsoft.Json;
using GalviRia.Common;
using GalviRia.Common.RequestArgs.inputArgs;
using GalviRia.Module.filetrans;
using GalviRia.Module.filetrans.FileDowload;
using GalviRia.Module.filetrans.FileDownload;
using GalviRia.Trasnfer.Controllers;
using GalviRia.UC;
using PririVio.SeqNlog;

namespace GalviRia.Trasnfer.Other
{
    /// <summary>
    /// Holds only static members, so no state is kept between calls.
    /// </summary>
    public class DownOther
    {
        /// <summary>
        /// Despite the Async suffix, the work runs on the caller's thread, except for the
        /// file-entry log calls. Each entry is handled inside its own try, so an exception from one
        /// entry is logged and the loop moves on to the next.
        /// </summary>
        public static void AddFileToDownQueueAsync(List<DownloadFrontEndFileArgs> downloadFrontEndFileArgs)
        {
            List<DownloadFileInfo> batchDownList = new List<DownloadFileInfo>();
            // Once any folder sets this, later folders are skipped and the whole batch is dropped
            // in favour of an alert. File entries still keep being added to the list.
            var pathTooLong = false;
            DownloadFileDirProcessResult fileDireResult = null;
            for (int i = 0; i < downloadFrontEndFileArgs.Count; i++)
            {
                try
                {
                    var downloadFrontEndFile = downloadFrontEndFileArgs[i];

                    // DocType 1 goes through the server folder lookup. Any other value is queued
                    // directly as one file.
                    if (downloadFrontEndFile.DocType == 1)
                    {
                        // No more folder lookups are made once one has hit the path length limit,
                        // because the batch will not be submitted.
                        if (pathTooLong)
                        {
                            continue;
                        }

                        Logger.Default.Debug($"@开始获取文件夹下文件信息。");

                        //获取文件夹下的文件信息
                        fileDireResult = initDownloadFloderasync(downloadFrontEndFile);

                        Logger.Default.Debug($"@获取文件夹下文件信息结束。");

                        if (fileDireResult.pathTooLong)
                        {
                            pathTooLong = true;
                            continue;
                        }

                        // The flagged server status shows an alert and ends the whole loop.
                        // Entries already in batchDownList are still submitted below unless
                        // pathTooLong was set.
                        if (fileDireResult.WebException)
                        {
                            ExAlert.GetInstance().ShowAlert($"网络异常", FrmMain.GetInstance());
                            break;
                        }

                        if (fileDireResult.downloadFileInfos != null && fileDireResult.downloadFileInfos.Count > 0)
                        {
                            var filename = string.Empty;
                            // When the first entry has no path, the branch only creates a local
                            // folder named after that entry's FileName and continues, so nothing
                            // from this folder is queued or logged.
                            if (fileDireResult.downloadFileInfos[0].path == null)
                            {
                                //先检查本地文件夹是否存在同名文件夹，如果存在，改名加（1）
                                var n = 0;
                                var currentPath =
                                    Alphaleonis.Win32.Filesystem.Path.Combine(downloadFrontEndFile.LocalFileFloder,
                                        fileDireResult.downloadFileInfos[0].FileName);
                                // Path.Combine returns the second argument when it is rooted, and
                                // ".." segments can climb out. Either case makes the check fail,
                                // and the folder is skipped.
                                if (!IsWithinFolder(downloadFrontEndFile.LocalFileFloder, currentPath))
                                {
                                    Logger.Default.Debug($"@文件夹路径超出下载目录，已跳过。");
                                    continue;
                                }

                                // Example: if D:\Down\A exists, the loop tries A(1), A(2) and so
                                // on, and creates the first one that is free. The counter has no
                                // upper bound.
                                if (Directory.Exists(currentPath))
                                {
                                    do
                                    {
                                        n++;
                                        var newPath = currentPath + "(" + n + ")";
                                        if (!Directory.Exists(newPath))
                                        {
                                            Directory.CreateDirectory(newPath);
                                            break;
                                        }
                                    } while (true);
                                }
                                else
                                {
                                    Directory.CreateDirectory(currentPath);
                                }

                                continue;
                            }
                            else
                            {
                                // Every entry with a path must stay inside LocalFileFloder after
                                // combining. A single escaping entry skips the whole folder, not
                                // just that file.
                                if (fileDireResult.downloadFileInfos.Any(r => r.path != null &&
                                        !IsWithinFolder(downloadFrontEndFile.LocalFileFloder,
                                            Alphaleonis.Win32.Filesystem.Path.Combine(
                                                downloadFrontEndFile.LocalFileFloder, r.path))))
                                {
                                    Logger.Default.Debug($"@文件路径超出下载目录，已跳过。");
                                    continue;
                                }

                                // The first '/'-separated segment of the first entry's server path
                                // is taken as the top-level name to check for a local clash.
                                filename = fileDireResult.downloadFileInfos[0].path.Split('/')[0];
                                var currentFileFloder =
                                    Alphaleonis.Win32.Filesystem.Path.Combine(downloadFrontEndFile.LocalFileFloder,
                                        filename);
                                //先检查本地文件夹是否存在同名文件夹，如果存在，改名加（1）
                                var num = 0;
                                // An empty first segment, as from a path starting with '/', would
                                // combine to LocalFileFloder itself, which exists. The second
                                // condition keeps that case out of the renaming.
                                if (Directory.Exists(currentFileFloder) && filename != string.Empty)
                                {
                                    // Unlike the branch for an entry with no path, this loop only
                                    // finds the first free suffix and does not create the
                                    // directory.
                                    do
                                    {
                                        num++;
                                        var newPath = currentFileFloder + "(" + num + ")";
                                        if (!Directory.Exists(newPath))
                                        {
                                            break;
                                        }
                                    } while (true);

                                    //更新该任务子文件目录
                                    fileDireResult.downloadFileInfos.Select(r =>
                                    {
                                        // The ToList result is discarded; it only forces the lazy
                                        // Select to run the assignments in the lambda. Front-end
                                        // values overwrite these fields, while fields such as
                                        // DocType and FileName keep the server's values.
                                        r.seqId = downloadFrontEndFile.seqId;
                                        r.Source = downloadFrontEndFile.Source;
                                        r.LocalFileFloder = downloadFrontEndFile.LocalFileFloder;
                                        r.ProjectId = downloadFrontEndFile.ProjectId;
                                        r.userdata = downloadFrontEndFile.userdata;
                                        // Example: with filename "A" and num 2, the path
                                        // "A/b/c.txt" becomes "A(2)/b/c.txt". Contains and IndexOf
                                        // match substrings, so the first place "A" appears is
                                        // replaced, even inside a longer segment.
                                        if (r.path.Contains(filename))
                                        {
                                            var pos = r.path.IndexOf(filename);
                                            r.path = r.path.Remove(pos, filename.Length)
                                                .Insert(pos, filename + "(" + num + ")");
                                        }

                                        return r;
                                    }).ToList();
                                }
                                else
                                {
                                    // This is the same field copy as in the renaming branch,
                                    // without the path rewrite.
                                    fileDireResult.downloadFileInfos.Select(r =>
                                    {
                                        r.seqId = downloadFrontEndFile.seqId;
                                        r.Source = downloadFrontEndFile.Source;
                                        r.LocalFileFloder = downloadFrontEndFile.LocalFileFloder;
                                        r.ProjectId = downloadFrontEndFile.ProjectId;
                                        r.userdata = downloadFrontEndFile.userdata;
                                        return r;
                                    }).ToList();
                                }
                            }
                        }

                        // Folder entries join the batch before the log call below. An exception
                        // from that call therefore reaches the per-entry catch after the files are
                        // already queued.
                        batchDownList.AddRange(fileDireResult.downloadFileInfos);

                        //添加下载日志
                        if (Convert.ToInt32(downloadFrontEndFile.Source) != Convert.ToInt32((int)UploadSource.PERSON_DOC))
                        {
                            // Only sources other than PERSON_DOC reach this call. It runs
                            // synchronously, unlike the file-entry log.
                            addDownloadFileLog(downloadFrontEndFile);
                        }
                    }
                    else
                    {
                        // A single file is mapped field by field. ParentId goes through
                        // Convert.ToInt32, so a value it can't convert throws, and the catch skips
                        // this file.
                        var downloadFileInfo =
                            new Module.filetrans.FileDowload.DownloadFileInfo
                            {
                                DocType = downloadFrontEndFile.DocType,
                                Source = downloadFrontEndFile.Source,
                                sourceType = downloadFrontEndFile.sourceType,
                                LocalFileFloder = downloadFrontEndFile.LocalFileFloder,
                                floderseqId = downloadFrontEndFile.floderseqId,
                                seqId = downloadFrontEndFile.seqId,
                                FileId = downloadFrontEndFile.FileId,
                                parentId = Convert.ToInt32(downloadFrontEndFile.ParentId),
                                Guid = downloadFrontEndFile.Guid,
                                FileName = downloadFrontEndFile.FileName,
                                fileversion = downloadFrontEndFile.fileversion,
                                sessionId = downloadFrontEndFile.sessionId,
                                objectname = downloadFrontEndFile.objectname,
                                Id = downloadFrontEndFile.Id,
                                isChatPreview = downloadFrontEndFile.isChatPreview,
                                ProjectId = downloadFrontEndFile.ProjectId,
                                rfsId = downloadFrontEndFile.rfsId,
                                userdata = downloadFrontEndFile.userdata
                            };
                        batchDownList.Add(downloadFileInfo);

                        //添加下载日志
                        var source1 = downloadFrontEndFileArgs[i].Source;
                        // Only sources "0", "1" or "2" are logged. Logging runs on a thread-pool
                        // task whose catch swallows every exception, so a logging failure does not
                        // affect the queue. downloadFrontEndFile is declared inside the loop body,
                        // so each task captures its own entry.
                        if (!string.IsNullOrEmpty(source1) && (source1.Equals("0") || source1.Equals("1") ||
                                                               source1 == "2"))
                        {
                            Task.Run(() =>
                            {
                                try
                                {
                                    addDownloadFileLog(downloadFrontEndFile);
                                }
                                catch
                                {
                                }
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Default.Error(ex.Message, ex);
                }
            }

            // A too-long path overrides everything collected: the alert replaces the submission,
            // so files from other entries are dropped too.
            if (pathTooLong)
            {
                ExAlert.GetInstance().ShowAlert("路径名或文件名长度大于系统限制,请选择其它路径", FrmMain.GetInstance());
            }
            else
            {
                // The result of this call is neither awaited nor inspected here.
                DownloadController.Instance.BatchAddDownloadTaskAsync(batchDownList);
            }
        }


        /// <summary>
        ///     根据项目文件夹或课题基础文件夹获取其下的文件信息
        /// </summary>
        /// <param name="downloadFrontEndFile"></param>
        public static DownloadFileDirProcessResult initDownloadFloderasync(
            DownloadFrontEndFileArgs downloadFrontEndFile)
        {
            // The same object is returned on every path. Callers read downloadFileInfos,
            // pathTooLong and WebException, and only the success code fills the list.
            var result = new DownloadFileDirProcessResult();

            try
            {
                var request = new Common.Request();

                var getProjectOrPaperDocPathRequestDataArgs =
                    new GetProjectOrPaperDocPathRequestDataArgs();

                BaseInputArgs requestArgs;
                // The personal-disk source uses a separate request shape that carries only FileId.
                // Every other source uses the token-based request built around the shared data
                // object, whose fields are filled below.
                if (Convert.ToInt32(downloadFrontEndFile.Source) != Convert.ToInt32((int)UploadSource.PERSON_DOC))
                {
                    //常规请求
                    requestArgs = new GetProjectOrPaperDocPathRequestArgs
                    {
                        Token = ConstOperation.ParaTokenValue,
                        UserId = downloadFrontEndFile.userdata.userId,
                        LoginType = ConstOperation.loginType,
                        userdata = downloadFrontEndFile.userdata,
                        Data = getProjectOrPaperDocPathRequestDataArgs
                    };
                }
                else
                {
                    requestArgs = new GetPersonNetDiskDocPathRequestArgs()
                    {
                        data = downloadFrontEndFile.FileId
                    };
                }

                // Stays empty when none of the branches below matches.
                var httpUrl = string.Empty;
                // ApprovalId takes priority over Source when the endpoint is chosen, and it fills
                // ApprovalId and DocId instead of Id and Source.
                if (downloadFrontEndFile.ApprovalId != null)
                {
                    var approvalId = downloadFrontEndFile.ApprovalId.ToString();

                    getProjectOrPaperDocPathRequestDataArgs.ApprovalId = approvalId;
                    getProjectOrPaperDocPathRequestDataArgs.DocId = downloadFrontEndFile.Id;
                    httpUrl = ConstOperation.INFO_URL + ConstOperation.queryFileOrDirPath;
                }
                else if (Convert.ToInt32(downloadFrontEndFile.Source) == Convert.ToInt32((int)UploadSource.PROJECT_DOC))
                {
                    getProjectOrPaperDocPathRequestDataArgs.Id = downloadFrontEndFile.Id;
                    getProjectOrPaperDocPathRequestDataArgs.Source = downloadFrontEndFile.Source;
                    httpUrl = ConstOperation.DOC_URL + ConstOperation.getProjectV300DocPath;
                }
                else if (Convert.ToInt32(downloadFrontEndFile.Source) == Convert.ToInt32((int)UploadSource.PAPER_DOC))
                {
                    getProjectOrPaperDocPathRequestDataArgs.Id = downloadFrontEndFile.Id;
                    getProjectOrPaperDocPathRequestDataArgs.Source = downloadFrontEndFile.Source;
                    httpUrl = ConstOperation.DOC_URL + ConstOperation.getPaperV300DocPath;
                }
                else if (Convert.ToInt32(downloadFrontEndFile.Source) == Convert.ToInt32((int)UploadSource.PERSON_DOC))
                {
                    httpUrl = ConstOperation.DOC_URL + ConstOperation.PERSON_get300DiskDocPath;
                }

                // The same call serves every endpoint, and the response is always parsed as
                // DownloadFileInfoResponse.
                var resultStr = request.submitRequest(httpUrl, requestArgs, null, null, 60000, false);
                var fileInfoResponse = JsonConvert.DeserializeObject<DownloadFileInfoResponse>(resultStr);

                // For the approval endpoint, entries with DocType 1 are removed so only non-folder
                // entries remain. Except yields distinct elements, so it also drops duplicates
                // under the items' default equality.
                if (httpUrl.Contains(ConstOperation.queryFileOrDirPath))
                {
                    var folderRes = fileInfoResponse.data.Where(n => n.DocType.Equals(1)).ToList();
                    fileInfoResponse.data =
                        fileInfoResponse.data.Except(folderRes).ToList();
                }

                // A success code fills the list, S301 sets WebException, and any other code
                // returns the result without data.
                if (fileInfoResponse.Code == ConstOperation.SuccessCode)
                {
                    result.downloadFileInfos = fileInfoResponse.data;
                    return result;
                }

                if (fileInfoResponse.Code == ServerResultStatus.S301)
                {
                    result.WebException = true;
                }

                return result;
            }
            catch (System.IO.PathTooLongException exception)
            {
                // Caught before the general handler, this is the only failure that sets
                // pathTooLong.
                Logger.Default.Error(exception.Message, exception);
                result.pathTooLong = true;
                return result;
            }
            catch (Exception ex)
            {
                // Any other exception, including a deserialization error, is logged and returns
                // the result without data.
                Logger.Default.Error(ex.Message, ex);
                return result;
            }
        }

        /// <summary>
        ///     判断路径是否位于指定文件夹之内
        /// </summary>
        private static bool IsWithinFolder(string baseFolder, string path)
        {
            // GetFullPath makes both paths absolute and resolves "." and ".." segments. Trimming
            // and then appending exactly one separator makes a sibling such as C:\Down2 fail to
            // match the base C:\Down\. An empty baseFolder resolves against the current directory.
            var basePath = Alphaleonis.Win32.Filesystem.Path.GetFullPath(
                               string.IsNullOrEmpty(baseFolder) ? "." : baseFolder).TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
            var fullPath = Alphaleonis.Win32.Filesystem.Path.GetFullPath(path).TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
            // Example: base "C:\Down\" and path "C:\Down\A\" gives true, while "C:\Down\..\X"
            // becomes "C:\X\" and gives false. A path equal to the base has the same length and is
            // rejected. The comparison ignores case.
            return fullPath.Length > basePath.Length &&
                   fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        ///     添加下载的日志
        /// </summary>
        /// <param name="fileArgs"></param>
        private static void addDownloadFileLog(
            DownloadFrontEndFileArgs fileArgs)
        {
            // Entries without an Id send no request at all.
            if (!fileArgs.Id.HasValue)
            {
                return;
            }

            //添加下载日志
            var p = new UpdateDataBaseInfo();
            // Each call sends exactly one log entry. DocId takes the front-end FileId, while Id
            // takes the front-end Id.
            var downloadLogs = new List<DownloadLog>
            {
                new DownloadLog
                {
                    DocId = fileArgs.FileId,
                    Id = fileArgs.Id,
                    DocType = fileArgs.DocType,
                    Version = fileArgs.Version
                }
            };
            // int.Parse throws on non-numeric Source. For folders the per-entry catch logs it; for
            // files the task's empty catch swallows it.
            var downloadLogRequestDataArgs = new DownloadLogRequestDataArgs
            {
                DocSource = int.Parse(fileArgs.Source),
                DownloadLogs = downloadLogs
            };
            // The token comes from Global.loginout, not from ConstOperation.ParaTokenValue, which
            // the folder lookup uses.
            var downloadLogRequestArgs = new DownloadLogRequestArgs
            {
                ProjectId = fileArgs.ProjectId,
                UserId = fileArgs.userdata.userId,
                Token = Global.loginout.data.token,
                Data = downloadLogRequestDataArgs,
                userdata = fileArgs.userdata
            };
            //addDownloadLogHttpUrl
            var addDownloadLogHttpUrl = ConstOperation.SYS_URL + ConstOperation.Add_Doc_log;
            p.AddDownloadFileLog(downloadLogRequestArgs, addDownloadLogHttpUrl);
        }
    }
}
