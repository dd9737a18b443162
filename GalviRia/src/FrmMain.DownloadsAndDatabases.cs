/*
 * Downloads documents in several ways, sets up the per-user local databases, and flashes the tray
 * icon while unread messages exist. A read-only historical version is cached in its own folder
 * under the buffer's version directory and opened from there. If the cached copy is missing, it is
 * first downloaded from a URL the server returns, then marked read-only and opened with the shell.
 * Task and URL downloads first ask for a target folder through a dialog. Task downloads then queue
 * their files on DownloadController or on the transfer form, depending on
 * ConstOperation.NewTransform. The tray flashing relies on shared state:
 * frmNotify_MessageCountChange sets hasNoreadMessage, and a never-ending background loop reads it
 * and reports progress so the icon is swapped on the UI thread.
 */
using Hardcodet.Wpf.TaskbarNotification;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalviRia.Common;
using GalviRia.Common.ProcessManager;
using GalviRia.Common.RequestArgs.inputArgs;
using GalviRia.Extend.CEF;
using GalviRia.Forms;
using GalviRia.model;
using GalviRia.model.fileinfo;
using GalviRia.model.filetrans;
using GalviRia.Module.filetrans;
using GalviRia.Module.filetrans.FileDowload;
using GalviRia.Module.filetrans.FileDownload;
using GalviRia.Module.filetrans.OnlineEditing;
using GalviRia.Properties;
using GalviRia.Trasnfer.Controllers;
using GalviRia.UC;
using GalviRia.Util;
using PririVio.Model;
using PririVio.Model.DataModels;
using PririVio.SeqNlog;
using PririVio.TransferBoard;
using PririVio.WPF.Windows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using static System.String;

namespace GalviRia
{
    /// <summary>
    /// 主窗体程序
    /// </summary>
    public partial class FrmMain : Form
    {
        /// <summary>
        /// 下载只读历史版本
        /// </summary>
        /// <param name="filejson"></param>
        public void DownloadReadOnlyHistoricalVersion(string filejson)
        {
            // All of the work runs on a thread-pool task, so the caller returns at once. Failures
            // reach the user only through the explicit alert branches; every other exception is
            // just logged by the outer catch.
            Task.Run(() =>
            {
                try
                {
                    //获取只读历史数据
                    JObject objmodel = ToolUtils.getJsonObj(filejson);
                    // docId must be present and parse as an int; a missing key or a non-numeric
                    // value throws and lands in the outer catch, so nothing is shown to the user.
                    int docId = Convert.ToInt32(objmodel["docId"].ToString());
                    string docName = objmodel["docName"].ToString();
                    string rfsId = objmodel["rfsId"].ToString();
                    string docVersionNumber = objmodel["docVersionNumber"].ToString();
                    string json = objmodel["userdata"].ToString();
                    // userdata arrives as a nested JSON string and is deserialized on its own. Its
                    // userId, orgId and projectId feed both the cache folder name and the form
                    // lookup that every alert below uses.
                    var args = JsonConvert.DeserializeObject<UserDataInfo>(json);
                    string dicVersionPath = Global.getBufferPath(ConstOperation.file + @"\" + ConstOperation.version);
                    // Each document gets its own cache folder per logged-in account, user,
                    // organisation and project, so the same docId in two projects never shares a
                    // folder.
                    string folderName = GetModifyUniqueFolderName(Global.loginout.data.userinfo.crmId, args.userId, args.orgId, args.projectId, docId.ToString());
                    string openFileFolderPath = new StringBuilder().Append(dicVersionPath).Append(@"\").Append(folderName).ToString();
                    // The version number goes in front of the extension: "plan.docx" with version
                    // "3" becomes "plan_v3.docx". A name without an extension simply gets "_v3"
                    // appended.
                    docName = docName.Substring(0, docName.Length - Path.GetExtension(docName).Length) + "_v" + docVersionNumber + Path.GetExtension(docName);
                    // parseReadOnlyFileName rebuilds the same folder path from the buffer root and
                    // adds a prefixed file name with spaces stripped, so filePath should sit
                    // directly inside openFileFolderPath.
                    string filePath = parseReadOnlyFileName(folderName, docName);
                    // Both paths are resolved to full paths before comparing. A folder name or
                    // document name containing ".." or path separators that would resolve outside
                    // the version buffer folder is rejected. In that case nothing is created,
                    // downloaded or opened; the case is only logged.
                    if (!IsPathInsideFolder(dicVersionPath, openFileFolderPath) || !IsPathInsideFolder(openFileFolderPath, filePath))
                    {
                        Logger.Default.Error("DownloadReadOnlyHistoricalVersion: invalid file path " + filePath, new object[0]);
                        return;
                    }
                    // The per-document folder is created on first use so that the existence check
                    // and the download below have a place to write.
                    bool flag = Directory.Exists(openFileFolderPath);
                    if (!flag)
                    {
                        Alphaleonis.Win32.Filesystem.Directory.CreateDirectory(openFileFolderPath);
                    }

                    //如果存在，就直接打开
                    if (Alphaleonis.Win32.Filesystem.File.Exists(filePath))
                    {
                        // An already cached copy is reopened without contacting the server. Errors
                        // while setting the attribute or launching it are logged, and the method
                        // returns either way.
                        try
                        {
                            //更改文件属性为只读
                            Alphaleonis.Win32.Filesystem.FileInfo fileSet = new Alphaleonis.Win32.Filesystem.FileInfo(filePath);
                            // OR-ing adds ReadOnly while keeping the file's other attributes, so
                            // the historical copy is handed to the associated program as a
                            // read-only file.
                            fileSet.Attributes |= FileAttributes.ReadOnly;

                            // The path is wrapped in quotes and passed to Process.Start, which
                            // opens it with the application associated with its extension.
                            string cmd = "\"" + filePath + "\"";
                            //打开文件
                            Process.Start(cmd);
                        }
                        catch (Exception ex)
                        {
                            Logger.Default.Error(ex.Message, ex);
                        }

                        return;
                    }

                    //下载只读历史数据
                    var downloader = new Module.filetrans.FileDowload.DownloadFileInfoManager(filePath);
                    //文件url
                    string fileUrl = downloader.GetOssFileUrl(docId, rfsId);

                    // GetOssFileUrl can return a no-permission message text instead of a URL. It
                    // is detected by substring, and the user is shown a tip on the form for that
                    // organisation and project instead of a download.
                    if (fileUrl.Contains("无操作权限"))
                    {
                        Instance.Value.csToFront_showTips("无操作权限，请联系对应项目组负责人处理", Global.GetCurrentForm(args.orgId, args.projectId));
                        return;
                    }

                    // An empty result is reported as a network problem and stops the method before
                    // any file is written.
                    if (IsNullOrEmpty(fileUrl))
                    {
                        ExAlert.GetInstance().ShowAlert(Format("网络异常"), Global.GetCurrentForm(args.orgId, args.projectId));
                        return;
                    }

                    if (ToolUtils.IsPathTooLong(docName))
                    {
                        ExAlert.GetInstance().ShowAlert("路径名或文件名长度大于系统限制,请选择其它路径", Global.GetCurrentForm(args.orgId, args.projectId));
                    }

                    //开始下载
                    this.DownloadFile(fileUrl, filePath);

                    // DownloadFile logs and swallows its own exceptions, so success is judged only
                    // by whether the target file exists afterwards.
                    if (!Alphaleonis.Win32.Filesystem.File.Exists(filePath))
                    {
                        ExAlert.GetInstance().ShowAlert("文件下载失败!", Global.GetCurrentForm(args.orgId, args.projectId));
                        return;
                    }
                    // The freshly downloaded file gets the same treatment as a cached one:
                    // read-only attribute first, then opening it through the shell.
                    try
                    {
                        //更改文件属性为只读
                        Alphaleonis.Win32.Filesystem.FileInfo fileSet = new Alphaleonis.Win32.Filesystem.FileInfo(filePath);
                        fileSet.Attributes |= FileAttributes.ReadOnly;

                        string cmd = "\"" + filePath + "\"";
                        //打开文件
                        Process.Start(cmd);
                    }
                    catch (Exception ex)
                    {
                        Logger.Default.Error(ex.Message, ex);
                    }
                }
                catch (Exception ex)
                {
                    // This catch covers JSON parsing, path building and the URL lookup; failures
                    // here are only logged, and the user sees nothing.
                    Logger.Default.Error(ex.Message, ex);
                }
            });
        }

        /// <summary>
        /// 判断路径是否位于指定文件夹内
        /// </summary>
        private static bool IsPathInsideFolder(string folder, string path)
        {
            // Trimming and then re-adding exactly one separator makes the prefix end on a folder
            // boundary. For example, with folder C:\buf\version the prefix becomes
            // C:\buf\version\, so C:\buf\version2\a.docx does not match.
            string folderFull = Alphaleonis.Win32.Filesystem.Path.GetFullPath(folder).TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
            // GetFullPath collapses "." and ".." segments, so the prefix test runs on the resolved
            // location rather than on the raw text.
            string pathFull = Alphaleonis.Win32.Filesystem.Path.GetFullPath(path);
            // The comparison ignores case, matching Windows paths. A path equal to the folder
            // itself returns false, because it lacks the trailing separator.
            return pathFull.StartsWith(folderFull, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 普通下载
        /// </summary>
        public void DownloadFile(string url, string fileName)
        {
            try
            {
                // WebClient.DownloadFile blocks until the whole response has been written to
                // fileName, replacing an existing file. Any error is only logged, so callers must
                // check the file themselves.
                WebClient client = new WebClient();
                client.DownloadFile(new Uri(url), fileName);
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// 获取唯一文件夹名
        /// </summary>
        /// <param name="crmId"></param>
        /// <param name="userId"></param>
        /// <param name="orgId"></param>
        /// <param name="projId"></param>
        /// <param name="docId"></param>
        /// <returns></returns>
        public string GetModifyUniqueFolderName(string crmId, string userId, string orgId, string projId, string docId)
        {
            // Parts are joined with FilePreview.OnlyKeyFlag. For crmId "c1", userId "u2", orgId ""
            // and projId "p3", the result is c1, u2, p3 and docId separated by that flag. A
            // non-empty orgId is inserted between the user and project parts.
            StringBuilder path = new StringBuilder(Empty);
            path.Append(crmId).Append(FilePreview.OnlyKeyFlag);
            path.Append(userId).Append(FilePreview.OnlyKeyFlag);
            if (!IsNullOrEmpty(orgId))
            {
                path.Append(orgId).Append(FilePreview.OnlyKeyFlag);
            }
            path.Append(projId).Append(FilePreview.OnlyKeyFlag);
            path.Append(docId);
            string name = path.ToString();
            return name;
        }

        /// <summary>
        /// 解析历史版本文件名称
        /// </summary>
        /// <param name="OnlyKeyFoldName"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public string parseReadOnlyFileName(string OnlyKeyFoldName, string name)
        {
            // The fixed prefix marks the cached copy, and it is part of the name that the
            // existence check in DownloadReadOnlyHistoricalVersion looks for.
            string str = "【智慧云编辑】" + name;
            // Both ASCII spaces and full-width spaces are removed, but only from the file name,
            // not from the folder part.
            string fileName = str.Replace(" ", "").Replace("　", "");
            // This must produce the same folder that DownloadReadOnlyHistoricalVersion builds from
            // the same buffer path and folder name, or its containment check rejects the file.
            string path = Global.getBufferPath(ConstOperation.file + @"\" + ConstOperation.version) + "\\" + OnlyKeyFoldName;
            return path + "\\" + fileName;
        }

        /// <summary>
        /// 下载文件(新)
        /// </summary>
        /// <param name="url">文件URL</param>
        /// <param name="obj">参数</param>
        /// <param name="fileFloderPath">文件路径</param>
        /// <param name="flag">是否打开</param>
        private void downloadFileByUrl(string url, string obj, string fileFloderPath, bool flag, UserDataInfo userDataInfo = null, string fileName = "", bool isNew = false)
        {
            // The download description carries the URL, the target folder, the extra parameter
            // string and an optional file name, and it is flagged as not coming from RFS.
            var _downloadData = new DownFile
            {
                ThreadUrl = url,
                ThreadPath = fileFloderPath,
                IsRfs = false,
                Param = obj,
                Filename = fileName
            };
            BaseInputArgs inputArgs = new BaseInputArgs();
            // userdata is always a fresh non-null object; only projectId, orgId and userId are
            // copied into it, and only when a userDataInfo was supplied.
            inputArgs.userdata = new UserDataInfo();
            try
            {
                if (userDataInfo != null)
                {
                    inputArgs.userdata.projectId = userDataInfo.projectId;
                    inputArgs.userdata.orgId = userDataInfo.orgId;
                    inputArgs.userdata.userId = userDataInfo.userId;
                }
                DownloadFileByUrl download = new DownloadFileByUrl();
                // HttpDownload returns a keyed result in which ret_str "True" means success and
                // path holds the saved file's location.
                var result = download.HttpDownload(_downloadData, inputArgs, isNew);
                string ret_str = result["ret_str"].ToString();
                // When the download succeeded and the caller asked for it, Explorer is started
                // with /select so that the new file is highlighted in its folder.
                if ("True".Equals(ret_str) && flag)
                {
                    string path = result["path"].ToString();
                    ProcessStartInfo p = new ProcessStartInfo("Explorer.exe");
                    p.Arguments = "/e,/select," + path;
                    Process.Start(p);
                    return;
                }
            }
            catch (Exception ex)
            {
                // BeginInvoke posts the failure alert to the main form's UI thread without waiting
                // for it to be shown.
                Logger.Default.Error("OperationLogShow:" + ex.Message, new object[0]);

                GetInstance().BeginInvoke(new Action(() =>
                {
                    ExAlert.GetInstance().ShowAlert("下载失败 !", this);
                }));
            }
            Thread thread = new Thread((Obj) =>
            {

            });
            thread.IsBackground = true;
            thread.Start(_downloadData);
        }

        /// <summary>
        /// 任务下载文件
        /// </summary>
        /// <param name="json">参数</param>
        public async void TaskDownFile(string json)
        {
            var floderPath = string.Empty;
            // InvokeDialog shows the folder picker. Returning on Cancel leaves floderPath empty,
            // which is exactly what the check below relies on to skip the whole export.
            InvokeDialog(() =>
            {
                var result = folder_downfile.ShowDialog();
                if (result == DialogResult.Cancel)
                {
                    return;
                }
                else
                    floderPath = folder_downfile.SelectedPath.ToString();
            }, "浏览文件夹");

            if (floderPath != string.Empty)
            {
                //获取传输过来的参数
                JObject objmodel = ToolUtils.getJsonObj(json);
                //封装访问的model
                DownTaskArgs downTaskArgs = new DownTaskArgs();

                DownTask downTask = new DownTask();

                // projectId, userId and type must all be present and parse as ints; otherwise the
                // conversion throws out of this method.
                downTask.projectId = Convert.ToInt32(objmodel["projectId"].ToString());

                downTask.userId = Convert.ToInt32(objmodel["userId"].ToString());

                downTask.type = Convert.ToInt32(objmodel["type"].ToString());

                downTaskArgs.data = downTask;

                var allDocs = new DownloadFileDirProcessResult();
                var renamePath = Empty;
                string url = ConstOperation.DOC_URL + ConstOperation.getTaskDownurl;//请求地址  新版任务下载接口
                Request req = new Request();
                string filetaskdown = req.submitRequest(url, downTaskArgs, null, null, 60000, false);
                string code = ToolUtils.getJson(filetaskdown, ConstOperation.KeyOfCode);
                // Any code other than ServerResultCodes.C0 shows an export-failed alert on the UI
                // thread and ends the method before anything is downloaded.
                if (code != ServerResultCodes.C0)
                {
                    GetInstance().BeginInvoke(new Action(() =>
                    {
                        ExAlert.GetInstance().ShowAlert("导出失败 !", this);
                    }));
                    return;
                }
                // The task response is mapped onto Root: data.docPath lists the documents to
                // fetch, while data.fileName and data.filePath describe the summary file that is
                // downloaded at the end.
                var root = JsonConvert.DeserializeObject<Module.filetrans.FileDownload.Root>(filetaskdown);//转换成下载zip接口想要的model
                if (root.data.docPath.Any())
                {
                    // Wrapping docPath in a {"data": ...} object reshapes the list into the
                    // DownloadFileInfoResponse form that createLocalDirsTask accepts.
                    string pathfile = "{\"data\":" + JsonConvert.SerializeObject(root.data.docPath) + "}";
                    var downloadFileInfosResp = JsonConvert.DeserializeObject<DownloadFileInfoResponse>(pathfile);

                    #region   文件传输引擎

                    // With the new transfer engine, the local folders and file entries are built
                    // on this thread and batch-added to DownloadController. UpdownFileReading
                    // stays true only while that call runs.
                    if (ConstOperation.NewTransform == true)
                    {
                        // renamePath is passed by reference and comes back from
                        // createLocalDirsTask. When it is non-empty, it is the folder used below
                        // for the summary file.
                        allDocs.downloadFileInfos = FrmNewTransForm.createLocalDirsTask(downloadFileInfosResp, floderPath, ref renamePath);
                        foreach (var item in allDocs.downloadFileInfos)
                        {
                            item.LocalFileFloder = floderPath;
                            item.ProjectId = downTask.projectId;
                        }

                        UpdownFileReading = true;
                        DownloadController.Instance.BatchAddDownloadTaskAsync(allDocs.downloadFileInfos);
                        ShowTransferWindow(1);
                        UpdownFileReading = false;
                    }
                    else
                        Invoke(new Action(() =>
                        {
                            // The old engine creates and shows a form, so this whole branch runs
                            // on the UI thread through Invoke and queues the entries on the shared
                            // transfer form.
                            var setTransForm = FrmNewTransForm.GetInstance_Trans();
                            allDocs.downloadFileInfos = FrmNewTransForm.createLocalDirsTask(downloadFileInfosResp, floderPath, ref renamePath);
                            foreach (var item in allDocs.downloadFileInfos)
                            {
                                item.LocalFileFloder = floderPath;
                                item.ProjectId = downTask.projectId;
                            }

                            //将文件加入到队列中
                            setTransForm.TaskAddFileDownQueue(allDocs);
                            setTransForm.Show();
                            setTransForm.BringToFront();
                        }));

                    #endregion
                }

                // The summary file's folder is chosen in order: renamePath if it was set,
                // otherwise the first document's name under the chosen folder, otherwise the
                // chosen folder itself. For example, D:\out with first document "Specs" and file
                // name list.xlsx gives D:\out\Specs\list.xlsx.
                var xlsxpath = string.Empty;
                if (renamePath != Empty)
                {
                    xlsxpath = renamePath + "\\" + root.data.fileName;
                }
                else
                {
                    if (root.data.docPath.Any())
                        xlsxpath = floderPath + "\\" + root.data.docPath[0].docName + "\\" + root.data.fileName;
                    else
                        xlsxpath = floderPath + "\\" + root.data.fileName;
                }

                // 下载到本地的路径
                req.RequestGlobalViewDownloadZip(root.data.filePath, ref xlsxpath);
            }

        }

        /// <summary>
        /// URL下载文件
        /// </summary>
        /// <param name="json">参数</param>
        public void UrlDownFile(string json)
        {
            var floderPath = string.Empty;
            InvokeDialog(() =>
            {
                var result = folder_downfile.ShowDialog();
                if (result == DialogResult.Cancel)
                {
                    return;
                }
                else
                    floderPath = folder_downfile.SelectedPath.ToString();
            }, "浏览文件夹");

            if (floderPath != string.Empty)
            {
                //获取传输过来的参数
                JObject objmodel = ToolUtils.getJsonObj(json);
                // The url value arrives without a scheme, and ConstOperation.protocol is prepended
                // to it.
                string url = ConstOperation.protocol + objmodel["url"].ToString();
                Request req = new Request(); //是用于下载文件的自定义类 

                // The file is saved into the folder the user picked; nothing is opened afterwards.
                req.HttpDownloadFileXlsx(url, floderPath);//下载到本地的路径

            }
        }

        /// <summary>
        /// 重新加载（目录列表）
        /// </summary>
        /// <param name="parentId"></param>
        /// <param name="source"></param>
        /// <param name="proj_id"></param>
        public void paperLoadTree(string parentId, int source, string proj_id)
        {
            // The reload happens inside the embedded page, which receives the project id and
            // parent id as quoted string arguments, in that order.
            cw.getWebBrowser().ExecuteJavaScriptAsync(Format("PC.pcUploadDir('{0}','{1}');", proj_id, parentId));
        }

        /// <summary>
        /// 上传新版本文件
        /// </summary>
        internal void UploadNewVersionFile(UploadNewVersionFileArgs args)
        {
            // UploadNewVersionFile takes no parameters, so the arguments are placed on the shared
            // service instance first and are read from there.
            TransmissionService service = TransmissionService.GetInstance();
            service.UploadNewVersionFileArgs = args;
            service.UploadNewVersionFile();
        }

        /// <summary>
        /// 取消文件上传
        /// </summary>
        public void CancelFilePreview(string FileType, string orgid, string projectid, string fileid, string crmid, string crmType, string docId)
        {
            string fileFiter = string.Empty;
            // The key must match the one the progress window was registered under. Type 3 gives
            // crmType-3-fileid, type 4 gives 4-fileid, and anything else gives
            // orgid-projectid-fileid; for example org "10", project "20" and file "30" give
            // "10-20-30".
            switch (FileType)
            {
                case "3"://crm下载
                    fileFiter = string.Format("{0}-{1}-{2}", crmType, 3, fileid);
                    break;
                case "4":
                    fileFiter = string.Format("{0}-{1}", 4, fileid);
                    break;
                default:
                    fileFiter = string.Format("{0}-{1}-{2}", orgid, projectid, fileid);
                    break;
            }
            ShowProcess wait = ShowProcessManager.GetInstance().Find(fileFiter);
            if (wait != null)
            {
                // Only a flag is set on the matching progress window; nothing here stops a
                // transfer directly, and an unknown key does nothing.
                wait.IsCancel = true;
            }
        }

        /// <summary>
        /// 操作文件锁定
        /// </summary>
        public void UnlockFile(string FileType, string fileid, string docId, ShowProcess showProcess)
        {
            // Every unlock request is sent with logType 6, whatever the file type.
            var reqparaTOBJ = new SetDocUnLockRequestDataArgs();
            reqparaTOBJ.logType = 6;
            string url = string.Empty;
            bool flag = false;
            // Types 1 and 2 call the same unlock endpoint and differ only in PaperFlag, which is
            // "True" for type 1. Type 3 calls the CRM endpoint with the project and file ids. Any
            // other type leaves the URL empty.
            switch (FileType)
            {
                case "1":
                    reqparaTOBJ.FileId = docId;
                    url = ConstOperation.DOC_URL + ConstOperation.Setun_Lock_File;//请求地址 解除锁定
                    flag = true;
                    break;
                case "2":
                    reqparaTOBJ.FileId = docId;
                    url = ConstOperation.DOC_URL + ConstOperation.Setun_Lock_File;//请求地址 解除锁定
                    flag = false;
                    break;
                case "3"://CRM锁定
                    reqparaTOBJ.FileId = docId;
                    reqparaTOBJ.projid = showProcess.UserData.projectId;
                    reqparaTOBJ.id = fileid;
                    url = ConstOperation.DOC_URL + ConstOperation.SetCrm_UnLock_File;//请求地址 解除锁定
                    break;
                default:
                    break;
            }
            //封装访问的model
            SetDocUnLockRequestArgs haveParams = new SetDocUnLockRequestArgs()
            {
                Token = ConstOperation.ParaTokenValue,
                LoginType = ConstOperation.loginType,
                UserId = showProcess.UserData.userId,
                ProjectId = showProcess.UserData.projectId,
                SourceName = "",
                ProjectName = "",
                PaperFlag = flag.ToString(),
                userdata = showProcess.UserData,
                Data = reqparaTOBJ
            };
            // showProcess must not be null, because its UserData supplies the user, project and
            // userdata fields. The server's reply is not inspected.
            Request req = new Request();
            string result = req.submitRequest(url, haveParams, null, null, 60000, false);
        }

        //第三方唤醒下载文件
        public void WakeUpDowmloadFiles(string wakeupArgs, int wakeupSource = 0)
        {
            try
            {
                // An empty argument string is ignored; otherwise the wake-up source is logged
                // before any UI appears.
                if (IsNullOrEmpty(wakeupArgs)) return;
                Logger.Default.Info(Format("唤醒方式：{0}", wakeupSource));

                // Both global wake-up values are cleared as soon as the arguments have been taken,
                // before the confirmation dialog is shown.
                Global.WakeUpArgs = "";

                Global.WakeUpDownloadFiles = "";

                Logger.Default.Info("显示下载提示界面");

                //是否下载文件
                bool confirmResult = false;

                // Invoke blocks this thread until the dialog has closed, so confirmResult already
                // holds the user's choice when it is checked below.
                Invoke(new Action(() =>
                {
                    WakeupDownloadFilesTips wakeup = new WakeupDownloadFilesTips();
                    CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
                    // The size-summing task is created unstarted, with the cancellation token, and
                    // handed to the dialog. It queries each selected item's size and document
                    // count from the server.
                    wakeup.FileSizeSumTask = new Task(() =>
                    {
                        string source = ToolUtils.getJson(wakeupArgs, "source");
                        string data = ToolUtils.getJson(wakeupArgs, "datas");
                        string userdata = ToolUtils.getJson(wakeupArgs, "userdata");

                        var fileData = JsonConvert.DeserializeObject<List<DownloadFrontEndFileArgs>>(data);

                        string RequestPath = "";

                        // Source "99" skips the server queries entirely and shows "-" for both
                        // size and count.
                        if (source == "99")//代表为文件超链嵌套授权下载
                        {
                            wakeup.SetSizeAndCount("-", "-", true);
                            return;
                        }
                        // The source selects the project, paper, order or personal-disk query
                        // endpoint. An unrecognised source leaves the request path empty.
                        switch (source)
                        {
                            case "0"://项目
                                RequestPath = "/doc/project/getDirAndDocInfo";
                                break;
                            case "1"://论文
                                RequestPath = "/doc/paper/getDirAndDocInfo";
                                break;
                            case "2"://订单
                                RequestPath = "/doc/crm/getDirAndDocInfo";
                                break;
                            case "8"://个人文件
                                RequestPath = "/disk/getDirAndDocInfo";
                                break;
                            default:
                                break;
                        }
                        foreach (var item in fileData)
                        {
                            // Once the dialog closes, the token is cancelled, so a still-running
                            // size loop stops at its next item.
                            if (cancellationTokenSource.IsCancellationRequested) return;

                            // DocType and Id are nullable, and .Value throws when either is
                            // missing; the exception ends the task.
                            string result = ServerOperation.QueryDownloadFiles(RequestPath, item.DocType.Value, item.Id.Value, userdata);
                            // An item whose query fails is skipped, so its size is left out of the
                            // running totals instead of stopping the loop.
                            if (ServerResultCodes.C0 != ToolUtils.getJson(result, ConstOperation.KeyOfCode))
                            {
                                continue;
                            }
                            string datas = ToolUtils.getJson(result, ConstOperation.KeyOfDatas);
                            string docSize = ToolUtils.getJson(datas, "docSize");
                            string docSum = ToolUtils.getJson(datas, "docSum");
                            //计算文件大小
                            wakeup.SetSizeAndCount(docSize, docSum, false);
                        }
                        wakeup.SetSizeAndCount("0", "0", true);
                    }, cancellationTokenSource.Token);
                    // Show returns the dialog after it closes, and its Result records whether the
                    // user confirmed the download.
                    WakeupDownloadFilesTips tips = wakeup.Show();
                    cancellationTokenSource.Cancel();
                    confirmResult = tips.Result;
                }));

                // When the user declines, the download is not started; nothing further happens.
                if (!confirmResult) return;

                var dowloadFrontEndFileArgs = JsonConvert.DeserializeObject<DownloadFrontEndFile>(wakeupArgs);

                // The top-level userdata is copied onto every item before the hand-off, and
                // ToArray forces the Select so that the assignments actually run.
                if (dowloadFrontEndFileArgs != null && dowloadFrontEndFileArgs.datas != null && dowloadFrontEndFileArgs.datas.Count() > 0)
                {
                    //是否传输文件结构转文件功能的参数到下载管理
                    dowloadFrontEndFileArgs.datas = dowloadFrontEndFileArgs.datas.Select(r => { r.userdata = dowloadFrontEndFileArgs.userdata; return r; }).ToArray();

                    // The boolean passed to DownLoadFiles is true only when wakeupSource is 0, the
                    // default.
                    DownLoadFiles(dowloadFrontEndFileArgs.datas, wakeupSource == 0);
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }

        //清除浏览器中的历史打开记录
        public void delUrlIcon(string file_id)
        {
            // The file id is forwarded unchanged to the page's cstojs_DelUrlIcon event handler.
            cw.addCSharpToJsEventHandler("cstojs_DelUrlIcon", file_id);
        }

        /// <summary>
        /// 初始化数据库
        /// </summary>
        private void InitDataBase()
        {
            try
            {
                #region 公共数据库实例

                //初始化公共数据库
                CommonDB = new PririVio.Dapper.DbBase(DataOperation.ConnectionString);

                // When the health check fails, the connection is disposed and recreated once. The
                // second attempt is not checked again, and table creation goes ahead.
                if (!DataOperation.DataBaseIsOK(CommonDB))
                {
                    //重新连接
                    CommonDB.Dispose();
                    CommonDB = new PririVio.Dapper.DbBase(DataOperation.ConnectionString);
                }
                //初始化公共数据表
                DataOperation.InitCommonDataTable(CommonDB);

                #endregion

                #region 个人数据库实例

                //个人数据库文件夹
                string userInfosPath = Path.Combine(Application.StartupPath, ConstOperation.config, "userInfos", main_userId);
                if (!Alphaleonis.Win32.Filesystem.Directory.Exists(userInfosPath))
                {
                    Alphaleonis.Win32.Filesystem.Directory.CreateDirectory(userInfosPath);
                }
                string userInfosDBPath = Path.Combine(userInfosPath, main_userId);

                //连接数据库
                var connStr = $"Data Source={userInfosDBPath}.db;Initial Catalog=main;Integrated Security=True;Max Pool Size=10";
                // The .db extension is added in the connection string, not in the path variable.
                PersonalDB = new PririVio.Dapper.DbBase(connStr);

                if (!DataOperation.DataBaseIsOK(PersonalDB))
                {
                    //重新连接
                    PersonalDB.Dispose();
                    PersonalDB = new PririVio.Dapper.DbBase(connStr);
                }
                //初始化个人数据表
                DataOperation.InitPersonalDataTable(PersonalDB);
                // Per-user data extensions are built for main_userId after the personal tables
                // exist.
                PririVio.Repository.UserDataDBExtension.BuildExt(main_userId);

                #region   文件传输引擎
                // The transfer database is set up only when the new transfer engine is enabled,
                // matching the engine switch used by TaskDownFile.
                if (ConstOperation.NewTransform == true)
                {
                    //初始化文件传输数据库
                    PririVio.Repository.TransfeFileDBExtension.BuildExt(main_userId);
                }
                #endregion

                #endregion
            }
            catch (Exception ex)
            {
                Logger.Default.Error("InitPersonDataBase:", ex);
            }
        }

        /// <summary>
        /// 初始化消息数据库
        /// </summary>
        public void InitMsgDataBase()
        {
            try
            {
                #region 个人数据库实例

                //个人数据库文件夹
                string userInfosPath = Path.Combine(Application.StartupPath, ConstOperation.config, "userInfos", main_userId);
                if (!Alphaleonis.Win32.Filesystem.Directory.Exists(userInfosPath))
                {
                    Alphaleonis.Win32.Filesystem.Directory.CreateDirectory(userInfosPath);
                }
                // Messages use their own usermsg.db file in the same per-user folder as the
                // personal database.
                string userInfosDBPath = Path.Combine(userInfosPath, "usermsg");

                //连接数据库
                var connStr = $"Data Source={userInfosDBPath}.db;Initial Catalog=main;Integrated Security=True;Max Pool Size=10";
                CommonMsgDB = new PririVio.Dapper.DbBase(connStr);

                if (!DataOperation.DataBaseIsOK(CommonMsgDB))
                {
                    //重新连接
                    CommonMsgDB.Dispose();
                    CommonMsgDB = new PririVio.Dapper.DbBase(connStr);
                }
                //初始化个人数据表
                DataOperation.InitPersonalMsgDataTable(CommonMsgDB);

                #endregion
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// 初始化文件异常数据库
        /// </summary>
        public void InitFileDataBase()
        {
            // Unlike the two other initializers, this one has no try/catch, so directory or
            // database errors propagate to its caller.
            string userInfosPath = Path.Combine(Application.StartupPath, ConstOperation.config, "userInfos", main_userId);
            if (!Alphaleonis.Win32.Filesystem.Directory.Exists(userInfosPath))
            {
                Alphaleonis.Win32.Filesystem.Directory.CreateDirectory(userInfosPath);
            }
            string userInfosDBPath = Path.Combine(userInfosPath, "fileException");

            //连接数据库
            var connStr = $"Data Source={userInfosDBPath}.db;Initial Catalog=main;Integrated Security=True;Max Pool Size=10";
            FileExceptionDB = new PririVio.Dapper.DbBase(connStr);

            // The same single reconnect is used as in the other initializers, before the
            // file-exception tables are created.
            if (!DataOperation.DataBaseIsOK(FileExceptionDB))
            {
                //重新连接
                FileExceptionDB.Dispose();
                FileExceptionDB = new PririVio.Dapper.DbBase(connStr);
            }
            //初始化个人数据表
            DataOperation.InitPersonalFileExceptionataTable(FileExceptionDB);
        }

        /// <summary>
        /// A BackgroundWorker started from the UI thread raises ProgressChanged on that thread, so
        /// the icon swaps in the handler below happen on the UI thread while the loop sleeps in the
        /// background.
        /// </summary>
        public void initTuoPanMsgPop()
        {
            //托盘闪动提示信息
            BackgroundWorker bw = new BackgroundWorker();
            // ReportProgress throws InvalidOperationException unless WorkerReportsProgress is
            // true, so this line is required for the loop to report at all.
            bw.WorkerReportsProgress = true;
            bw.WorkerSupportsCancellation = true;
            bw.DoWork += new System.ComponentModel.DoWorkEventHandler(TuoPanbwbw_DoWork);
            bw.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(TuoPanbwbw_ProgressChanged);
            bw.RunWorkerAsync();
        }
        /// <summary>
        /// The loop never ends and does not check CancellationPending. With unread messages it
        /// reports about every 500 ms; without them, about every second.
        /// </summary>
        private void TuoPanbwbw_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            BackgroundWorker bw = (BackgroundWorker)sender;

            while (true)
            {
                // Reports are skipped until the form's handle exists, so the handler never touches
                // the tray before the window is created.
                if (this.IsHandleCreated)
                {
                    if (hasNoreadMessage)
                    {
                        bw.ReportProgress(100, "");
                    }
                    else
                    {
                        // While nothing is unread, the counter is held at 2, so the first flash
                        // after a message arrives starts on the even frame.
                        hasNoreadMessage_count = 2;
                        bw.ReportProgress(100, "");
                        Thread.Sleep(500);
                    }
                }
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// The handler turns the counter into alternating icons and resets the icon to normal when
        /// nothing is unread or when ControlByWeb is set.
        /// </summary>
        private void TuoPanbwbw_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            try
            {
                if (icon == null) return;
                if (!hasNoreadMessage || ControlByWeb)
                {
                    icon.Icon = Resources.normal;
                    icon.TrayPopupCanShow = false;
                    icon.ClosePop();
                }
                else
                {
                    // An even count shows qianPoint and an odd count shows qian. Since each report
                    // adds one, counts 2, 3, 4 give qianPoint, qian, qianPoint.
                    if (hasNoreadMessage_count % 2 == 0)
                    {
                        icon.Icon = Resources.qianPoint;
                    }
                    else
                    {
                        icon.Icon = Resources.qian;
                    }
                    hasNoreadMessage_count++;
                    icon.TrayPopupCanShow = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error("方法TuoPanbwbw_ProgressChanged", ex);
            }
        }

        /// <summary>
        /// 托盘气泡信息消息中心点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmNotify_Click(object sender, MessageBody e)
        {
            //打开消息中心
            ShowMainFrm();
            // Session type "8" opens the message center for its organisation, with an empty string
            // when orgId is null; any other type opens the chat.
            if (e.sessionType == "8")
            {
                GetInstance().cw.addCSharpToJsEventHandler("PC.toMessageCenter", e.sessionType, e.orgId ?? "");
            }
            else
            {
                // Json.NET serialises the tuple as Item1, Item2 and Item3, carrying the session
                // id, the recipient and the session type to PC.toChat.
                var groupClickItem = new Tuple<string, string, string>(e.sessionId, e.to, e.sessionType);
                GetInstance().cw.addCSharpToJsEventHandler("PC.toChat", Newtonsoft.Json.JsonConvert.SerializeObject(groupClickItem));
            }
        }

        /// <summary>
        /// 托盘气泡信息数量改变后触发
        /// </summary>
        /// <param name="isFlick"></param>
        private void frmNotify_MessageCountChange(bool isFlick)
        {
            //闪动消息中心
            hasNoreadMessage = isFlick;
        }
    }
}
