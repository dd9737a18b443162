/*
 * These FrmMain members handle document work requested by the embedded browser page. Read-only
 * opens of project or personal documents first pass checkEditingFile on the calling thread, then a
 * BackgroundWorker runs FilePreview and reports progress, which is forwarded to the page as
 * "cstojs_Updatefile". Unlock and exception-table calls are forwarded to exceptionFileHandle, and
 * upload results are pushed into the page by running PC.* JavaScript. Downloads ask for a folder
 * through folder_downfile, give every file the same target folder, and queue them in either the
 * new or the old transfer path. Group chat downloads fetch a file list from the server and then
 * reuse DownLoadFiles.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Dynamic;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using Microsoft.Win32;
using CefSharp.WinForms;
using GalviRia.model.filetrans;
using GalviRia.model.fileinfo;
using GalviRia.Module.fileinfo;
using GalviRia.Util;
using GalviRia.Extend.CEF;
using System.ComponentModel;
using GalviRia.Module.filetrans;
using GalviRia.Common;
using GalviRia.UC;
using GalviRia.Trasnfer;
using GalviRia.Common.RequestArgs.inputArgs;
using GalviRia.Forms;
using System.Web;
using GalviRia.Common.RequestArgs.outputArgs;
using System.Security.Cryptography;
using GalviRia.Trasnfer.Other;
using PririVio.Model;
using GalviRia.Module.filetrans.ActiveUnlock;
using GalviRia.ExceptionFileTable;
using GalviRia.Extend;
using GalviRia.Extend.BuryPoint;
using PririVio.SeqNlog;
using GalviRia.Module.filetrans.FileDownload;
using GalviRia.Module.filetrans.FileDowload;
using PririVio.TransferBoard;

namespace GalviRia
{
    /// <summary>
    /// 常用方法 上传/下载/删除等
    /// </summary>
    public partial class FrmMain
    {

        /// <summary>
        /// 个人文档修改结束 上报埋点数据
        /// </summary>
        private void modifybwToPersion_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Any exception here, including one from a null e.Result, is swallowed, so cleanup and
            // reporting never throw out of the completion handler.
            try
            {
                FileBuryPointModel pointModel;
                // e.Result is the value the worker's DoWork handler assigned; it is the key for
                // both the open-file dictionary and the collected tracking data.
                string fileKey = e.Result.ToString();
                // The key leaves the personal-document tracking dictionary whether or not tracking
                // data exists, and the removed value is discarded.
                if (FilePreview.ModifyFileLifeDicToPersion.ContainsKey(fileKey))
                {
                    object removed = null;
                    FilePreview.ModifyFileLifeDicToPersion.TryRemove(fileKey, out removed);
                }
                // TryRemove both reads and removes the model, so a given key's data is posted at
                // most once even if this handler runs again for the same key.
                if (BuryPointInfoCollection.BuryData.TryRemove(fileKey, out pointModel))
                {
                    // The HTTP post runs on the thread pool so the UI thread is not blocked, and
                    // its result is not checked.
                    Task.Run(() =>
                    {
                        Request request = new Request();
                        int orgId;
                        // If Global.orgid does not parse as an int, orgId stays 0 and 0 is sent.
                        int.TryParse(Global.orgid, out orgId);
                        pointModel.orgId = orgId;
                        // The body wraps the model as { data, type = 1, version = VERTRES, isTest
                        // = false } and is sent as JSON.
                        request.HttpPost(ConstOperation.GetFileBuryPointUrl(), JsonConvert.SerializeObject(new { data = pointModel, type = 1, version = VERTRES, isTest = false }), "application/json", null);
                    });
                }
            }
            catch (Exception)
            {
            }
        }

        #region 修改文件

        #region 新文件打开方式 仅支持项目内打开


        /// <summary>
        /// 在线预览 ------  打开项目内普通文档
        /// 只读打开
        /// </summary>
        /// <param name="modifyArgs"></param>
        public void ReadOnlyProjectPaperFile(string modifyArgs)
        {
            // The JSON from the page must hold docId, docName, isReadOnly and a userdata object
            // with projectId, orgId and userId; a missing key makes ToString throw here, before
            // any worker starts.
            JObject jsonObj = ToolUtils.getJsonObj(modifyArgs);
            string docId = jsonObj["docId"].ToString();

            FilePreview file = new FilePreview();

            JToken jsonObj2 = jsonObj["userdata"];
            //文件名
            string newfilepath = jsonObj["docName"].ToString();
            string projId = jsonObj2["projectId"].ToString();
            string orgId = jsonObj2["orgId"].ToString();
            string userId = jsonObj2["userId"].ToString();
            if (newfilepath != null)
            {
                // checkEditingFile decides whether the open may go ahead; false ends the call here
                // and no worker is created.
                bool flag = checkEditingFile(newfilepath, projId, docId, userId, orgId);
                if (!flag)
                    return;
            }

            file.PersonalDB = PersonalDB;

            // RunWorkerAsync takes a single argument, so the full request and its userdata are
            // packed in this order and unpacked by index in DoWork.
            object[] param = { jsonObj, jsonObj2 };
            BackgroundWorker bw = new BackgroundWorker();
            bw.WorkerReportsProgress = true;
            bw.WorkerSupportsCancellation = true;
            bw.DoWork += new DoWorkEventHandler(readonlyProjectPaperFileBw_DoWork);
            bw.ProgressChanged += new ProgressChangedEventHandler(readonlyProjectPaperFileBw__ProgressChanged);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(readonlyProjectPaperFileBw__RunWorkerCompleted);
            // DoWork runs on a pool thread; ProgressChanged and RunWorkerCompleted are raised on
            // the creating thread when it has a synchronization context, which is why they can
            // touch the browser.
            bw.RunWorkerAsync(param);
        }

        /// <summary>
        /// 在线预览 ------  打开项目内普通文档
        /// 只读打开
        /// </summary>
        private void readonlyProjectPaperFileBw_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = (BackgroundWorker)sender;
            // The array built by ReadOnlyProjectPaperFile is read as [0] = request object, [1] =
            // userdata.
            object[] param = e.Argument as object[];
            JObject jsonObj = (JObject)param[0];
            JToken jsonObj2 = (JToken)param[1];
            //处理参数
            if (jsonObj == null)
            {
                // Even without a request, progress is reported so the page still receives its
                // update event.
                worker.ReportProgress(100, "");
                return;
            }
            // The worker builds its own FilePreview and gives it both the common and personal
            // databases.
            FilePreview file = new FilePreview();
            file.CommonDB = CommonDB;
            file.PersonalDB = PersonalDB;
            // This read is outside the try, so a missing isReadOnly key is not handled by the
            // alert below.
            string isReadOnly = jsonObj["isReadOnly"].ToString();
            try
            {
                // Convert.ToBoolean accepts "True" or "false" in any case; other text throws
                // FormatException, which the catch handles. A false flag skips the open and goes
                // straight to the progress report.
                if (Convert.ToBoolean(isReadOnly))
                {
                    file.readonlyProjectPaperFile(jsonObj);
                }
            }
            catch (Exception ex)
            {
                // On failure the error is logged with the full request and an alert is shown, and
                // the early return means no progress is reported to the page.
                Logger.Default.Error("[modifyProjectPaperFile error]" + jsonObj.ToString(), ex);
                ExAlert.GetInstance().ShowAlert("程序异常!", GetInstance());
                return;
            }
            // Reporting 10 with an empty state is what triggers the page update after a successful
            // open or a skipped one.
            worker.ReportProgress(10, "");
        }

        /// <summary>
        /// 在线预览 --------------  回调窗体 打开项目内普通文档
        /// 只读打开
        /// </summary>
        private void readonlyProjectPaperFileBw__ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // UserState is the string passed to ReportProgress, and both paths in DoWork pass an
            // empty string, so the page event always gets an empty payload.
            string rdB = e.UserState.ToString();
            cw.addCSharpToJsEventHandler("cstojs_Updatefile", rdB);
        }

        /// <summary>
        /// Completion needs no work, because the page has already been notified through progress.
        /// </summary>
        private void readonlyProjectPaperFileBw__RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// 在线预览 --------------  打开个人下文档
        /// 只读打开
        /// </summary>
        /// <param name="modifyArgs"></param>
        public void ReadOnlyToPersionFile(string modifyArgs)
        {
            // Same input shape as the project variant, plus a top-level id key that must exist or
            // ToString throws.
            JObject jsonObj = ToolUtils.getJsonObj(modifyArgs);
            string docId = jsonObj["docId"].ToString();

            FilePreview file = new FilePreview();

            string match = string.Empty;
            //文件名
            string newfilepath = jsonObj["docName"].ToString();
            JToken jsonObj2 = jsonObj["userdata"];
            string projId = jsonObj2["projectId"].ToString();
            string user_id = jsonObj["id"].ToString();
            string orgId = jsonObj2["orgId"].ToString();
            string userId = jsonObj2["userId"].ToString();
            if (newfilepath != null)
            {
                // A false result from checkEditingFile stops the open before any background work
                // starts.
                bool flag = checkEditingFile(newfilepath, projId, docId, userId, orgId);
                if (!flag)
                    return;
            }

            file.PersonalDB = PersonalDB;

            // The packing order must match the unpacking by index in
            // readonlyToPersionFileBw_DoWork.
            object[] param = { jsonObj, jsonObj2 };
            BackgroundWorker bw = new BackgroundWorker();
            bw.WorkerReportsProgress = true;
            bw.WorkerSupportsCancellation = true;
            bw.DoWork += new DoWorkEventHandler(readonlyToPersionFileBw_DoWork);
            bw.ProgressChanged += new ProgressChangedEventHandler(readonlyToPersionFileBw__ProgressChanged);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(readonlyToPersionFileBw__RunWorkerCompleted);
            bw.RunWorkerAsync(param);
        }

        /// <summary>
        /// 在线预览 --------------  打开个人下文档
        /// 只读打开
        /// </summary>
        private void readonlyToPersionFileBw_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = (BackgroundWorker)sender;
            object[] param = e.Argument as object[];
            JObject jsonObj = (JObject)param[0];
            JToken jsonObj2 = (JToken)param[1];
            //处理参数
            if (jsonObj == null)
            {
                // A null request still sends the update event, keeping the page in step.
                worker.ReportProgress(100, "");
                return;
            }
            FilePreview file = new FilePreview();
            file.CommonDB = CommonDB;
            file.PersonalDB = PersonalDB;
            // Read outside the try, so a missing key is not reported through the alert below.
            string isReadOnly = jsonObj["isReadOnly"].ToString();
            try
            {
                if (Convert.ToBoolean(isReadOnly))
                {
                    // The call runs only when the flag converts to true; a false flag ends with
                    // the normal progress report.
                    file.readonlyToPersionFile(jsonObj);
                }
            }
            catch (Exception ex)
            {
                // The log tag is shared with the project variant; after the alert the method
                // returns without notifying the page.
                Logger.Default.Error("[modifyProjectPaperFile error]" + jsonObj.ToString(), ex);
                ExAlert.GetInstance().ShowAlert("程序异常!", GetInstance());
                return;
            }
            // Progress 10 carries the empty state that the page receives as its update.
            worker.ReportProgress(10, "");
        }

        /// <summary>
        /// 在线预览 --------------  回调窗体 打开个人下文档
        /// 只读打开
        /// </summary>
        private void readonlyToPersionFileBw__ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Forwards the empty progress state to the page as the payload of "cstojs_Updatefile".
            string rdB = e.UserState.ToString();
            cw.addCSharpToJsEventHandler("cstojs_Updatefile", rdB);
        }

        private void readonlyToPersionFileBw__RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }




        #endregion



        /// <summary>
        /// 主动解锁
        /// </summary>
        /// <param name="FileJson"></param>
        public void ActiveUnlocking(string FileJson)
        {
            // Forwards the JSON to exceptionFileHandle; failures are logged at Info level and do
            // not reach the page.
            try
            {
                exceptionFileHandle.ActiveUnlocking(FileJson);
            }
            catch (Exception ex)
            {
                Logger.Default.Info(ex.Message, ex);
            }
        }

        /// <summary>
        /// 加载页面上显示的数据
        /// </summary>
        /// <returns></returns>
        public List<ActiveUnlockData> LoadFileExpationTable()
        {
            try
            {
                // On any exception the page receives null instead of a list, so callers must
                // handle null.
                return exceptionFileHandle.LoadFileExpationTable();
            }
            catch (Exception ex)
            {
                Logger.Default.Info(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// 统计异常文档的数量
        /// </summary>
        /// <returns></returns>
        public int FileCountNum()
        {
            try
            {
                // Errors are logged and reported as a count of 0.
                return exceptionFileHandle.FileCountNum();
            }
            catch (Exception ex)
            {
                Logger.Default.Info(ex.Message, ex);
                return 0;
            }
        }

        /// <summary>
        /// 删除数据库中数据
        /// </summary>
        /// <param name="FileID"></param>
        public void DeleteFileMessage(string FileID)
        {
            try
            {
                // Deletion errors are logged and not rethrown.
                exceptionFileHandle.DeleteFileMessage(FileID);
            }
            catch (Exception ex)
            {
                Logger.Default.Info(ex.Message, ex);
            }
        }


        private void PocExpationTable_Click(object sender, EventArgs e)
        {
            // Unlike the wrappers above, exceptions here are not caught and go to the WinForms
            // click dispatch.
            exceptionFileHandle.PocExpationTable();
        }

        public void BackupExpationFile(string Filejson)
        {
            // No catch: exceptions from the backup reach the caller.
            exceptionFileHandle.BackupExpationFile(Filejson);
        }

        /// <summary>
        /// 提交文件锁
        /// </summary>
        /// <param name="parentId"></param>
        /// <param name="source"></param>
        /// <param name="proj_id"></param>
        public void toUpLockingFile(String parentId, int source, String proj_id)
        {
        }

        #region 上传

        /// <summary>
        /// 调用前端方法
        /// </summary>
        /// <param name="source"></param>
        /// <param name="resultInfo"></param>
        public void cstofront_addData(int source, String resultInfo, Form form)
        {
            // The form must be FrmMain, which uses the singleton's browser, or FrmDocument; any
            // other form makes the as-cast null and reading DocumentBrowser throws.
            ChromiumWebBrowser chromiumWebBrowser =
                form is FrmMain ? FrmMain.Instance.Value.cw.getWebBrowser() : (form as FrmDocument).DocumentBrowser;
            // The result is embedded in a single-quoted JavaScript literal, where a raw line break
            // would end the string and break the script, so CR and LF are removed.
            resultInfo = System.Text.RegularExpressions.Regex.Replace(resultInfo, @"[\n\r]", "");
            // The named properties go through JsonStrHelper.EncodeProperties before the JSON is
            // placed in the script text.
            JsonStrHelper.EncodeProperties(ref resultInfo, "docName", "filePath", "parentName", "highlightContent", "highlightName");

            // The source picks the page function: FILE_DOCLIB inserts into the document list,
            // FILE_PROJECT into project papers, FILE_PERSONAL into personal papers, and any other
            // value goes to the CRM insert.
            if (source.Equals((int)FileSource.FILE_DOCLIB))
            {
                //插入到文档的前端
                chromiumWebBrowser.ExecuteJavaScriptAsync(string.Format("PC.insertUploadedFileDoc('{0}');", resultInfo));
            }
            else if (((int)FileSource.FILE_PROJECT) == source)
            {
                //插入到项目文稿的前端
                chromiumWebBrowser.ExecuteJavaScriptAsync(string.Format("PC.insertUploadedFilePaper('{0}');", resultInfo));
            }
            else if (source == (int)FileSource.FILE_PERSONAL) //个人
            {
                chromiumWebBrowser.ExecuteJavaScriptAsync(string.Format("PC.insertUploadedPerFilePaper('{0}');", resultInfo));
            }
            else
            {
                //插入到CRM前端
                chromiumWebBrowser.ExecuteJavaScriptAsync(string.Format("PC.insertUploadedFileCrm('{0}');", resultInfo));
            }
        }

        /// <summary>
        /// 新增树节点 前端调用
        /// </summary>
        /// <param name="parentId"></param>
        /// <param name="resultInfo"></param>
        public void cstoinsertTreeNode(String parentId, String resultInfo, Form form)
        {
            // The same browser choice as cstofront_addData applies, with the same requirement on
            // the form type.
            ChromiumWebBrowser chromiumWebBrowser =
                form is FrmMain ? FrmMain.Instance.Value.cw.getWebBrowser() : (form as FrmDocument).DocumentBrowser;
            resultInfo = System.Text.RegularExpressions.Regex.Replace(resultInfo, @"[\n\r]", "");

            // Both values pass through JavaScriptStringEncode, so quotes and backslashes inside
            // them stay within their single-quoted literals.
            chromiumWebBrowser.ExecuteJavaScriptAsync(string.Format("PC.insertTreeNode('{0}','{1}');", HttpUtility.JavaScriptStringEncode(parentId), HttpUtility.JavaScriptStringEncode(resultInfo)));
        }

        public void cstorefreshTreeNode(Form form)
        {
            // Only refreshes the tree; nothing is passed to the page.
            ChromiumWebBrowser chromiumWebBrowser =
                form is FrmMain ? FrmMain.Instance.Value.cw.getWebBrowser() : (form as FrmDocument).DocumentBrowser;
            chromiumWebBrowser.ExecuteJavaScriptAsync("PC.refreshTreeNode();");
        }

        //新增提示
        public void csToFront_showTips(String msg, Form form)
        {
            ChromiumWebBrowser chromiumWebBrowser =
                form is FrmMain ? FrmMain.Instance.Value.cw.getWebBrowser() : (form as FrmDocument).DocumentBrowser;
            // The message is escaped for JavaScript before being shown through the page's error
            // message call.
            chromiumWebBrowser.ExecuteJavaScriptAsync(String.Format("PC.$message.error('{0}');", HttpUtility.JavaScriptStringEncode(msg)));
        }
        #endregion

        #region 上传


        //文档版本比对
        public void CompareFiles(FileVersionDownloadFrontEndArg firstFileArg, FileVersionDownloadFrontEndArg lastFileArg)
        {
            // Comparison is delegated to the shared TransmissionService instance.
            TransmissionService td = TransmissionService.GetInstance();
            td.CompareFiles(firstFileArg, lastFileArg);
        }

        //文稿版本比对
        public void CompareFilesPer(FileVersionPerchildDownloadFrontEndArgs firstFileArg, FileVersionPerchildDownloadFrontEndArgs lastFileArg)
        {
            TransmissionService td = TransmissionService.GetInstance();
            td.CompareFilesPer(firstFileArg, lastFileArg);
        }

        //单文件上传
        public void UploadFile(UploadFrontEndFileArgs uploadFileArgs)
        {
            TransmissionService td = TransmissionService.GetInstance();
            // The arguments are stored on the shared singleton, and UploadFiles uses that
            // property, so it must be set first; every caller shares this one property.
            td.UploadFrontFileArgs = uploadFileArgs;
            td.UploadFiles();
        }

        public void DownLoadFiles(DownloadFrontEndFileArgs[] downloadFrontEndFileArgs, bool issyn = true)
        {
            // An empty array returns before any dialog is shown; the array itself must not be
            // null.
            if (downloadFrontEndFileArgs.Length == 0)
                return;
            //弹出框选择保存路径
            DialogResult result;

            foreach (var item in downloadFrontEndFileArgs)
            {
                if (item.DocType == 1)
                {
                    break;
                }
            }
            string floderPath = string.Empty;
            // result starts as OK because in the synchronous branch it is assigned only inside the
            // delegate.
            result = DialogResult.OK;
            // With issyn the dialog runs through InvokeDialog, and Cancel only leaves the
            // delegate, so floderPath stays empty and the check below ends the call; otherwise the
            // dialog is shown owned by this form.
            if (issyn)
                InvokeDialog(() =>
                {
                    result = folder_downfile.ShowDialog();
                    if (result == DialogResult.Cancel)
                        return;
                    floderPath = folder_downfile.SelectedPath.ToString();
                }, "浏览文件夹");
            else
            {
                result = folder_downfile.ShowDialog(this);
                if (result == DialogResult.Cancel)
                    return;
                floderPath = folder_downfile.SelectedPath.ToString();
            }
            // A cancelled or empty selection ends the download with nothing queued.
            if (floderPath == null || floderPath.Length == 0)
                return;

            string floder_name = string.Empty;
            string localJiaFloder = string.Empty;
            // Only the first argument's FloderName is used, and every file goes into that one
            // folder.
            if (downloadFrontEndFileArgs != null && downloadFrontEndFileArgs.Count() > 0)
                floder_name = downloadFrontEndFileArgs[0].FloderName;
            if (string.IsNullOrEmpty(floder_name))
                localJiaFloder = floderPath;
            else
            {
                // An existing folder is never reused. For a chosen path D:\dl and name Chat, if
                // D:\dl\Chat exists, D:\dl\Chat(1), then D:\dl\Chat(2), and so on are tried, and
                // the first one that is missing is created.
                localJiaFloder = floderPath + "\\" + floder_name;
                if (!Directory.Exists(localJiaFloder))
                {
                    //文件夹不存在 创建文件夹
                    Directory.CreateDirectory(localJiaFloder);
                }
                else
                {
                    //存在 选择另存为
                    string baseFloder = localJiaFloder;
                    int i = 1;
                    while (true)
                    {
                        localJiaFloder = baseFloder + "(" + i + ")";
                        if (!Directory.Exists(localJiaFloder))
                        {
                            Directory.CreateDirectory(localJiaFloder);
                            break;
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
            }
            // Every argument is given the same final folder before queueing.
            foreach (DownloadFrontEndFileArgs item in downloadFrontEndFileArgs)
            {
                item.LocalFileFloder = localJiaFloder;
            }

            // Files are queued in ascending Id order; OrderBy is stable, so equal Ids keep their
            // input order.
            var sortedList = downloadFrontEndFileArgs.OrderBy(key => key.Id);

            //下载新传输
            if (Common.ConstOperation.NewTransform == true)
            {
                // UpdownFileReading is true while files are queued and the transfer window is
                // opened, and is cleared after ShowTransferWindow returns.
                UpdownFileReading = true;
                DownOther.AddFileToDownQueueAsync(sortedList.ToList());
                ShowTransferWindow(1);
                UpdownFileReading = false;
            }//下载老传输
            else
            {
                // Old path: files are added to the singleton transfer form's queue first, then
                // BeginInvoke switches it to the download tab, sets the user and shows it on the
                // UI thread.
                FrmNewTransForm newtrans = FrmNewTransForm.GetInstance_Trans();
                //加入下载队列
                newtrans.AddFileToDownQueue(sortedList.ToList());

                this.BeginInvoke(new Action(() =>
                {
                    newtrans.lb_download_Click(null, null);
                    newtrans.glo_user_id = main_userId;
                    newtrans.Show();
                    newtrans.BringToFront();
                }));
            }
        }
        /// <summary>
        /// 群聊下载
        /// </summary>
        /// <param name="condition">条件</param>
        /// <returns></returns>
        public async Task DownloadMessageFiles(string condition)
        {
            // sessionId is read from the raw condition string and copied into every download
            // argument built below.
            string sessionId = ToolUtils.getJson(condition, "sessionId");
            UpdownFileReading = true;
            // The server request runs on the thread pool; the await resumes on the caller's
            // context, so the browser and alert calls below run there.
            string filesJson = await Task.Run(() =>
            {
                File_MessageDown data = JsonConvert.DeserializeObject<File_MessageDown>(condition);
                // memberCrmIds must be present in the condition; an empty array and a blank
                // keyword are sent as null.
                if (data.memberCrmIds.Length == 0) data.memberCrmIds = null;
                data.keyword = string.IsNullOrWhiteSpace(data.keyword) ? null : data.keyword;
                FileMessageDownArgs condObj = new FileMessageDownArgs
                {
                    data = data
                };
                string url = ConstOperation.DOC_URL + "/im/chat/message/downloadAllChatFile";
                Request request = new Request();
                string result = request.submitRequest(url, condObj, null, null, 60000, false);
                return result;
            });
            // The busy flag is cleared once the request returns, before the result is inspected.
            UpdownFileReading = false;
            string status = ToolUtils.getJson(filesJson, ConstOperation.KeyOfStatus);
            // On a non-200 status the datas field holds a message: if it contains "无可下载文件" only
            // the page's record-file tab is refreshed, and any other message is shown in an alert.
            if (ServerResultStatus.S200 != status)
            {
                //暂无可下载文件 弹框
                string msg = ToolUtils.getJson(filesJson, ConstOperation.KeyOfDatas);
                if (msg.Contains("无可下载文件"))
                    cw.getWebBrowser().ExecuteJavaScriptAsync("PC.refreshRecordFileTab();");
                else
                    ExAlert.GetInstance().ShowAlert(msg, GetInstance());
                return;
            }
            string data1 = ToolUtils.getJson(filesJson, ConstOperation.KeyOfDatas);
            JObject jobj = ToolUtils.getJsonObj(data1);
            //获取文件数组
            JArray files = ToolUtils.getJsonArrayObj(jobj["messageRecordFileList"].ToString());
            List<DownloadFrontEndFileArgs> dowloadFrontEndFileArgs = new List<DownloadFrontEndFileArgs>();
            for (int i = 0; i < files.Count; i++)
            {
                DownloadFrontEndFileArgs args = new DownloadFrontEndFileArgs();
                args.rfsId = files[i]["rfsId"].ToString();
                // Each chat file is requested as version 0, DocType 0, and not as a preview.
                args.fileversion = 0;
                args.DocType = 0;
                args.FileName = files[i]["fileName"].ToString();
                args.seqId = files[i]["seqId"].ToString();
                args.sessionId = sessionId;
                args.isChatPreview = false;
                args.FloderName= jobj["folderName"].ToString();
                dowloadFrontEndFileArgs.Add(args);
            }
            // The default issyn = true is used, so the folder dialog goes through InvokeDialog.
            DownLoadFiles(dowloadFrontEndFileArgs.ToArray());
            return;
        }
        //批量上传文件或子级目录
        public void UploadFilesOrFloders(UploadFrontEndFileArgs uploadFileArgs)
        {
            // The same ordering as UploadFile applies: the shared property is set before the batch
            // upload reads it.
            TransmissionService td = TransmissionService.GetInstance();
            td.UploadFrontFileArgs = uploadFileArgs;
            td.UploadFilesOrFloders();
        }
        #endregion

        #region 下载

        public void Single_downloadFile(string ThreadUrl, string obj, UserDataInfo userDataInfo, string filename = "")
        {

            try
            {
                // Folder choice and dispatch both run inside ActionDialog; Cancel or an empty path
                // leaves the delegate with nothing downloaded.
                ActionDialog(() =>
                {
                    DialogResult result = folder_downfile.ShowDialog();

                    if (result == DialogResult.Cancel)
                        return;
                    string floderPath = folder_downfile.SelectedPath.ToString();
                    if (floderPath == null || floderPath.Length == 0)
                    {
                        return;
                    }

                    String urlStr = ConstOperation.DOC_URL + "/rfs/download";
                    // The URL chooses the mode: exactly DOC_URL + "/rfs/download" is a batch,
                    // where obj's data.arr lists docIds, each fetched from /rfs/download/{docId};
                    // a URL containing "v300" is passed on with obj and true as the last flag; any
                    // other URL is a single download.
                    if (urlStr.Equals(ThreadUrl))
                    {
                        //批量下载
                        JObject jsonObj = ToolUtils.getJsonObj(obj);

                        string data = jsonObj["data"].ToString();

                        JObject jsondata = ToolUtils.getJsonObj(data);
                        JArray arr = ToolUtils.getJsonArrayObj(jsondata["arr"].ToString());
                        for (int i = 0; i < arr.Count; i++)
                        {
                            string id = arr[i]["docId"].ToString();
                            String url = urlStr + "/" + id;

                            // Only the final entry passes true as the fourth argument; for three
                            // ids, indexes 0 and 1 pass false and index 2 passes true.
                            if (i == arr.Count - 1)
                            {
                                //启动线程下载文件
                                downloadFileByUrl(url, "", floderPath, true, null, "", false);
                            }
                            else
                            {
                                //启动线程下载文件
                                downloadFileByUrl(url, "", floderPath, false, null, "", false);
                            }
                        }
                    }//判断是否为批次批量下载处理逻辑
                    else if (ThreadUrl.Contains("v300"))
                    {
                        downloadFileByUrl(ThreadUrl, obj, floderPath, true, userDataInfo, "", true);
                    }
                    else
                    {

                        // For /rfs/downPreview/ URLs, obj is cleared so an empty string is passed
                        // instead of the caller's data.
                        if (ThreadUrl.IndexOf("/rfs/downPreview/") != -1)
                        {
                            obj = "";
                        }
                        //启动线程下载文件
                        downloadFileByUrl(ThreadUrl, obj, floderPath, true, userDataInfo, "", false);
                    }

                }, "浏览文件夹", true);

            }
            catch (Exception ex)
            {
                // Exceptions raised while setting up the dialog call are logged and not shown to
                // the user.
                Logger.Default.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// 下载
        /// </summary>
        /// <param name="url"></param>
        public void ExaminationXlsx(string url)
        {
            ActionDialog(() =>
            {
                DialogResult result = folder_downfile.ShowDialog();

                if (result == DialogResult.Cancel)
                    return;
                string floderPath = folder_downfile.SelectedPath.ToString();
                if (floderPath == null || floderPath.Length == 0)
                {
                    return;
                }

                //启动线程下载文件
                Request requ = new Request();
                // The workbook at the URL is downloaded by HttpDownloadFileXlsx into the chosen
                // folder.
                requ.HttpDownloadFileXlsx(url, floderPath, null, null);
            }, "浏览文件夹", true);

        }

        /// <summary>
        /// 下载整理后的文件到本地
        /// </summary>
        /// <param name="url"></param>
        public void GlobalViewDownloadZip(string url, GlobalViewDownloadZipRequestArgs requestArgs, UserDataInfo userinfo = null)
        {
            string floderPath = string.Empty;
            // The folder is chosen through InvokeDialog; Cancel leaves floderPath empty, and the
            // check below ends the call.
            InvokeDialog(() =>
            {
                DialogResult result = folder_downfile.ShowDialog();
                if (result == DialogResult.Cancel)
                    return;
                floderPath = folder_downfile.SelectedPath.ToString();
            }, "浏览文件夹");
            if (floderPath == null || floderPath.Length == 0)
            {
                return;
            }
            //启动线程下载文件
            Request request = new Request();
            // The user info is attached to the request arguments before they are submitted.
            requestArgs.userdata = userinfo;
            string requestRsult = request.submitRequest(url, requestArgs, null, null);
            string dowloadUrl = string.Empty;
            string fileName = string.Empty;
            // The status is parsed first, but a blank response is checked first: blank gives
            // "其他异常", S301 gives "网络异常", S200 goes on, and any other status gives "其他异常".
            string status = ToolUtils.getJson(requestRsult, ConstOperation.KeyOfStatus);
            if (string.IsNullOrWhiteSpace(requestRsult))
            {
                ExAlert.GetInstance().ShowAlert(string.Format("其他异常"), GetInstance());
                return;
            }
            else if (status == ServerResultStatus.S301)
            {
                ExAlert.GetInstance().ShowAlert(string.Format("网络异常"), GetInstance());
                return;
            }
            else if (status == ServerResultStatus.S200)
            {
                GlobalViewDownloadZipResponseArgs responseArgs = JsonConvert.DeserializeObject<GlobalViewDownloadZipResponseArgs>(requestRsult);
                dowloadUrl = responseArgs.OssUrl;
                // The file name comes from the decoded OssUrl, which must contain '?'. The last
                // '&' parameter is split on ';' and the text after '=' in its last piece is used;
                // for "…?x=1&disp=attachment;filename=r.zip" the result is "r.zip".
                var dowloadText = HttpUtility.UrlDecode(dowloadUrl);
                var dowloadLinks = dowloadText.Split('?');
                var dowloadParames = dowloadLinks[1].Split('&');
                var str = dowloadParames[dowloadParames.Length - 1];
                var tes = str.Split(';');
                fileName = tes[tes.Length - 1].Split('=')[1];
            }
            else
            {
                ExAlert.GetInstance().ShowAlert(string.Format("其他异常"), GetInstance());
                return;
            }

            // A name that is blank, contains '\', '/' or ':', or is only dots and spaces is
            // rejected, so the file stays in the chosen folder; "..\a.zip" and "..." both fail.
            if (string.IsNullOrWhiteSpace(fileName)
                || fileName.IndexOfAny(new[] { '\\', '/', ':' }) >= 0
                || fileName.Trim().Trim('.').Length == 0)
            {
                ExAlert.GetInstance().ShowAlert(string.Format("其他异常"), GetInstance());
                return;
            }

            // The path is passed by ref, so the path Explorer selects afterwards is the one
            // RequestGlobalViewDownloadZip leaves in tempFilePath.
            string tempFilePath = Alphaleonis.Win32.Filesystem.Path.Combine(floderPath, fileName);
            request.RequestGlobalViewDownloadZip(dowloadUrl, ref tempFilePath);
            //浏览文件夹
            ProcessStartInfo psi = new ProcessStartInfo("Explorer.exe");
            // "/e,/select,<path>" opens Explorer with the saved file highlighted.
            psi.Arguments = "/e,/select," + tempFilePath;
            Process.Start(psi);
        }

        #endregion
        #endregion

        /// <summary>
        /// 指定下载历史版本
        /// </summary>
        /// <param name="docId"></param>
        /// <param name="rfsId"></param>
        /// <param name="fileName"></param>
        public void DownloadHistoricalVersion(int docId, string rfsId, string fileName)
        {
            // The folder is chosen inside ActionDialog, and Cancel or an empty path ends the call
            // silently.
            ActionDialog(() =>
            {
                DialogResult result = folder_downfile.ShowDialog();
                if (result == DialogResult.Cancel)
                    return;
                string floderPath = folder_downfile.SelectedPath.ToString();
                if (floderPath == null || floderPath.Length == 0)
                {
                    return;
                }

                DownloadFileInfoManager manager = new DownloadFileInfoManager(floderPath);
                // The storage URL is resolved from docId and rfsId; an empty result ends the call
                // without any message.
                var ossUrl = manager.GetOssFileUrl(docId, rfsId);

                if (string.IsNullOrEmpty(ossUrl))
                {
                    return;
                }

                // A non-blank return is treated as the saved file's path and highlighted in
                // Explorer; a failure to start Explorer is ignored.
                var saveFileResult = manager.DownloadHistoricalVersion(floderPath, ossUrl, fileName, 0);
                if (!string.IsNullOrWhiteSpace(saveFileResult))
                {
                    try
                    {
                        ProcessStartInfo psi = new ProcessStartInfo("Explorer.exe");
                        psi.Arguments = "/e,/select," + saveFileResult;
                        Process.Start(psi);
                        return;
                    }
                    catch (Exception)
                    {

                    }
                }
            }, "浏览文件夹", true);
        }
    }
}
