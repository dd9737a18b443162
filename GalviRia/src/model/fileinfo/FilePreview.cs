/*
 * Opens cloud-stored documents on the desktop in three ways: as an online preview in the built-in
 * browser, as a read-only local copy, or as an editable local copy that is watched for changes.
 * Public entry points take the JSON sent from the page and pull the file record from the server
 * through FileInfoCheck. For project, paper and CRM edits they also check the server lock and try
 * to take it, then hand over to a private opener. The editable openers download into a per-user,
 * per-document buffer folder and keep a JSON marker file whose hash and first-modify time serve as
 * the baseline while it exists. They then launch the editor, record the session in a static
 * dictionary keyed by org, project, file and document ids, and start a file listener. The static
 * dictionaries and the hasspcialmodifyFlag flag are shared by every instance, and each editable
 * open that reaches the marker check sets that flag again.
 */
using CefSharp.WinForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalviRia.Common;
using GalviRia.Common.FileListenerManger;
using GalviRia.Common.ProcessManager;
using GalviRia.Forms;
using GalviRia.Module;
using GalviRia.Module.filetrans.OnlineEditing;
using GalviRia.Module.JavaScriptBiningNet;
using GalviRia.Module.onlinebrowser;
using GalviRia.UC;
using GalviRia.Util;
using PririVio.Dapper;
using PririVio.Enums;
using PririVio.Model;
using PririVio.SeqNlog;
using PririVio.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;


namespace GalviRia.model.fileinfo
{

    /// <summary>
    /// Carries no per-open state beyond the two database properties; open edit sessions are tracked
    /// in the static members below, so any instance can start an open and all instances see the
    /// same sessions.
    /// </summary>
    public class FilePreview
    {
        /// <summary>
        /// Sessions opened through the project, paper and CRM edit paths. The key is
        /// orgId-projectId-fileId-docId, for example "o2-p3-f9-d4", and the value is a five-element
        /// string array of project id, file id, user id, lock status and local file path. Opening
        /// the same document again replaces the earlier entry, so the newest path and lock status
        /// win.
        /// </summary>
        public static ConcurrentDictionary<String, Object> ModifyFileLifeDic = new ConcurrentDictionary<String, Object>();
        /// <summary>
        /// Same layout as ModifyFileLifeDic, but filled only by the personal drive edit path, so a
        /// personal session and a project session with the same key do not overwrite each other.
        /// </summary>
        public static ConcurrentDictionary<String, Object> ModifyFileLifeDicToPersion = new ConcurrentDictionary<String, Object>();
        /// <summary>
        /// Suffix of the per-document marker file kept in the modify-flag folder. The marker's name
        /// is the unique folder name plus this suffix, for example "7-u1-o2-p3-d4.rdflag"; because
        /// the version is not part of that name, one marker covers every version of a document.
        /// </summary>
        public static string spcialmodifyFlag = ".rdflag"; // 编辑文件的特殊标记
        /// <summary>
        /// Prefix put in front of every local file name built by parseReadOnlyFileName and
        /// parseEditFileName; it goes through the same space removal as the file name itself.
        /// </summary>
        public static string qianStrs = "【智慧云编辑】";
        /// <summary>
        /// Separator placed between the id parts in GetModifyUniqueFolderName and therefore also
        /// inside the marker file names.
        /// </summary>
        public static String OnlyKeyFlag = "-";
        /// <summary>
        /// Set by each edit opener once it checks for the marker file: true when a marker already
        /// exists. In that case the open skips the backup and download, reuses the stored hash and
        /// time, and leaves the marker untouched. Being static, the value is shared by all
        /// instances and by opens running at the same time, and the current value is copied into
        /// the file listener.
        /// </summary>
        public static bool hasspcialmodifyFlag = false; //标记是否有特殊标记文件
        public DbBase CommonDB { get; set; }
        public DbBase PersonalDB { get; set; }
        /// <summary>
        /// Maps an extension to a diff script name case-insensitively. "DOCX" gives "diff-doc.js",
        /// "xls" or "xlsx" give "diff-xls.js", and "ppt" or "pptx" give "diff-ppt.js". Anything
        /// else, including "pdf" or an empty string, gives an empty string, and a null doctype
        /// throws at ToLower.
        /// </summary>
        public string getJsByDocType(string doctype)
        {
            doctype = doctype.ToLower();
            if (doctype.Equals("doc") || doctype.Equals("docx"))
            {
                return "diff-doc.js";
            }
            else if (doctype.Equals("xls") || doctype.Equals("xlsx"))
            {
                return "diff-xls.js";
            }
            else if (doctype.Equals("ppt") || doctype.Equals("pptx"))
            {
                return "diff-ppt.js";
            }
            else
                return "";

        }

        /// <summary>
        /// Opens the online viewer instead of a local copy. The request fields are gathered into a
        /// ShowFileToWpsModel, serialized to JSON and encrypted by ParameterEncrypt.EncryptByAES.
        /// The encrypted text is appended as is to the viewer URL, which OnlineBrowser then opens.
        /// The edit entry points call this when the user accepts the preview offer in a lock
        /// dialog.
        /// </summary>
        public void previewFiles(string id, string doctype, string projectId, string docId, string rsfid, UserDataInfo userData,string sourceType)
        {

            ShowFileToWpsModel data = new ShowFileToWpsModel();
            string urlPath = ConstOperation.DOC_URL + ConstOperation.SHOW_FILE_TOWPS;

            data.id = id;
            data.docType = doctype;
            data.docId = docId;
            data.rfsId = rsfid;
            data.sourceType = sourceType;
            // The session token and CRM id come from the global login data, not from the caller; a
            // null crmId is sent as "0".
            data.token = Global.loginout.data.token;
            data.crmId= Global.loginout.data.userinfo.crmId==null?"0":Global.loginout.data.userinfo.crmId;
            data.orgId = Global.orgid;
            data.userId = userData.userId;
            data.loginType = "pc";
            data.projectId = projectId;
            // Both comparisons are exact and case-sensitive, and the second one matches a literal
            // string that itself contains quotes and a comma. Any other sourceType leaves
            // needRecordRightLog unset, and a null sourceType throws here.
            if (sourceType.Equals("projectDoc") || sourceType.Equals("'projectDoc','manuscriptmanage'")) {
                data.needRecordRightLog = true;
            }          
            string parameterEncrypt = JsonConvert.SerializeObject(data);
            string encryptByAES = ParameterEncrypt.EncryptByAES(parameterEncrypt);
            urlPath += encryptByAES;

            OnlineBrowser ob = new OnlineBrowser();
            ob.StartBroswerOne(urlPath);
        }

        //文档中心和素材文件在线浏览
        public void readonlyProjectPaperFile(JObject modifyJsonObject)
        {

            // Entry point for read-only viewing of document-center and material files. The request
            // JSON must carry "userdata", whose text is deserialized into UserDataInfo, plus "id"
            // and a numeric "source". A missing key or a non-numeric source throws before any
            // alert, because these reads sit outside the try. The file must be confirmed on the
            // server before OpenFileReadOnly is called.
            string userdatastr = modifyJsonObject["userdata"].ToString();
            UserDataInfo userData = JsonConvert.DeserializeObject<UserDataInfo>(userdatastr);
            string id = modifyJsonObject["id"].ToString();
            int source = int.Parse(modifyJsonObject["source"].ToString());
            FileInfoCheck fic = new FileInfoCheck(id, source, userData);
            // A network failure while loading file info is reported separately from a missing
            // file, so the user can tell which of the two happened.
            if (fic.NetIsError)
            {
                ExAlert.GetInstance().ShowAlert("获取文件信息失败!", Global.GetCurrentForm(userData.orgId, userData.projectId));
                return;
            }
            JObject responsejson = fic.getFileInfo();
            // A null response and an isExistInfo of false are treated alike: the file is reported
            // as not existing, and nothing is downloaded.
            if (responsejson == null || !fic.isExistInfo)
            {
                //没有文件信息，则显示对话框
                ExAlert.GetInstance().ShowAlert("您操作的文件不存在!", Global.GetCurrentForm(userData.orgId, userData.projectId));
                return;
            }

            // Anything thrown by the read-only open is shown as one generic alert. It is logged
            // together with the request JSON, the server file info and the user data, so the
            // failing input can be reproduced from the log.
            try
            {
                //********** 单途径: 通过服务器下载文件-->本地打开***************************

                OpenFileReadOnly(modifyJsonObject, userData);
            }
            catch (Exception exc)
            {
                ExAlert.GetInstance().ShowAlert("文件只读出现异常!", Global.GetCurrentForm(userData.orgId, userData.projectId));
                PririVio.SeqNlog.Logger.Default.Error(exc.Message, exc);
                if (null != modifyJsonObject)
                    PririVio.SeqNlog.Logger.Default.Error(JsonConvert.SerializeObject(modifyJsonObject));
                if (null != responsejson)
                    PririVio.SeqNlog.Logger.Default.Error(JsonConvert.SerializeObject(responsejson));
                if (null != userData)
                    PririVio.SeqNlog.Logger.Default.Error(JsonConvert.SerializeObject(userData));
                PririVio.SeqNlog.Logger.Default.Error("[modifyProjectPaperFile]_openFile Error：", exc);
            }
        }

        public void readonlyToPersionFile(JObject modifyJsonObject)
        {
            // Personal drive counterpart of readonlyProjectPaperFile. The file is looked up by
            // rfsId instead of id and only the network error is checked. The DownPath reported by
            // FileInfoCheck is then handed on as the download source path.
            string userdatastr = modifyJsonObject["userdata"].ToString();
            UserDataInfo userData = JsonConvert.DeserializeObject<UserDataInfo>(userdatastr);
            string id = modifyJsonObject["rfsId"].ToString(); //rfsid为个人网盘的唯一表示
            int source = int.Parse(modifyJsonObject["source"].ToString());
            FileInfoCheck fic = new FileInfoCheck(id, source, userData);
            if (fic.NetIsError)
            {
                ExAlert.GetInstance().ShowAlert("获取文件信息失败!", Global.GetCurrentForm(userData.orgId, userData.projectId));
                return;
            }
            try
            {
                //********** 单途径: 通过服务器下载文件-->本地打开***************************
                OpenFileReadOnlyToPersion(modifyJsonObject, userData, fic.DownPath);
            }
            catch (Exception exc)
            {
                // No server file record exists in this flow, so only the request and user data are
                // logged alongside the exception.
                ExAlert.GetInstance().ShowAlert("文件只读出现异常!", Global.GetCurrentForm(userData.orgId, userData.projectId));
                if (null != modifyJsonObject)
                    PririVio.SeqNlog.Logger.Default.Error(JsonConvert.SerializeObject(modifyJsonObject));
                if (null != userData)
                    PririVio.SeqNlog.Logger.Default.Error(JsonConvert.SerializeObject(userData));
                PririVio.SeqNlog.Logger.Default.Error("[modifyProjectPaperFile]_openFile Error：", exc);
            }
        }

        /// <summary>
        /// Builds the local path for a read-only copy. The file part of name gets the qianStrs
        /// prefix, both ASCII spaces and full-width spaces (U+3000) are removed, and the result is
        /// placed in the version buffer folder under OnlyKeyFoldName. For "c-u-o-p-d" and "dir\My
        /// Report_v2.docx" the result is the version buffer, then "c-u-o-p-d", then the prefix
        /// followed by "MyReport_v2.docx". Any directory part of name is dropped by GetFileName.
        /// </summary>
        public string parseReadOnlyFileName(String OnlyKeyFoldName, String name)
        {

            string str1 = qianStrs +   System.IO.Path.GetFileName(name);
            String trainFileName = str1.Replace(" ", "").Replace("　", "");
            String folder = Global.getBufferPath(ConstOperation.file + "\\" + ConstOperation.version) + "\\" + OnlyKeyFoldName;
            return folder + "\\" + trainFileName;
        }

        /// <summary>
        /// Downloads a read-only copy into the version buffer and opens it with the associated
        /// program. Values read before the try throw on a missing key, so those failures reach the
        /// caller's catch and its alert. Failures inside the try are only logged here, apart from
        /// the disk and path alerts raised along the way.
        /// </summary>
        private void OpenFileReadOnly(JObject modifyJsonObject, UserDataInfo userData)
        {
            string source = modifyJsonObject.GetValue("source").ToString(); //个人文件、项目文档、稿件文件标记
            string docVersionNumber = string.Empty;
            docVersionNumber = modifyJsonObject.GetValue("docVersionNumber").ToString(); // 文件的版本号
            string cloud_file_id = modifyJsonObject.GetValue("id").ToString(); // 文件的id
            string docName = modifyJsonObject.GetValue("docName").ToString();//记住扩展名。（此处用的：记住扩展名。作为存储文件之文件名）
            string size = modifyJsonObject.GetValue("docSize").ToString();
            string rev = modifyJsonObject.GetValue("rfsId").ToString();
            string doc_id = modifyJsonObject.GetValue("docId").ToString(); // 文档的docId
            string orgId = userData.orgId;
            string projectId = string.Empty;
            // The request's projectId takes priority, and the user data's project is used only
            // when the request has no "projectId" key at all. An explicit JSON null still counts
            // as present and yields an empty projectId.
            if (modifyJsonObject.GetValue("projectId") != null)
            {
                projectId = modifyJsonObject.GetValue("projectId").ToString();
            }
            else {
                projectId = userData.projectId;
            }


            bool isItNeedLocalPath = true;
            string folder = "";
            string filePath = "";
            string _docOrOnlyKeyFileName = string.Empty;
            try
            {
                String _docRootPath = Global.getBufferPath(ConstOperation.file + "\\" + ConstOperation.version);
                String parentId = modifyJsonObject.GetValue("parentId").ToString(); //父文件夹id
                // The unique folder name combines CRM id, user, org, project and document, so
                // copies for different users, orgs, projects or documents land in different
                // folders; the CRM id comes from the global login, not the request.
                _docOrOnlyKeyFileName = GetModifyUniqueFolderName(Global.loginout.data.userinfo.crmId, userData.userId, orgId, projectId, doc_id);
                string uniquePathStr = new StringBuilder().Append(_docRootPath).Append("\\").Append(_docOrOnlyKeyFileName).ToString();
                bool isExists = Alphaleonis.Win32.Filesystem.Directory.Exists(uniquePathStr);
                if (!isExists)
                {
                    Alphaleonis.Win32.Filesystem.Directory.CreateDirectory(uniquePathStr);             // 创建单一文件唯一文件夹
                }

                string docExt = Alphaleonis.Win32.Filesystem.Path.GetExtension(docName);
                // Inserts the version before the extension: "report.docx" with version "3" becomes
                // "report_v3.docx", and "notes" with no extension becomes "notes_v3". Replace
                // removes every occurrence of the extension text, so "a.docx.docx" becomes
                // "a_v3.docx". Different versions therefore get different local files.
                docName = (docExt.Length > 0 ? docName.Replace(docExt, "") : docName) + "_v" + docVersionNumber + docExt;
                filePath = parseReadOnlyFileName(_docOrOnlyKeyFileName, docName);
                // Only the bare file name is checked, not the full path. The alert is
                // informational, and the open carries on afterwards.
                if (ToolUtils.IsPathTooLong(docName))
                {
                    ExAlert.GetInstance().ShowAlert("路径名或文件名长度大于系统限制,请选择其它路径", Global.GetCurrentForm(orgId, projectId));
                }
                if (!Alphaleonis.Win32.Filesystem.File.Exists(filePath))
                {
                    isItNeedLocalPath = true;
                }

                // isItNeedLocalPath is true on every path reaching this point. The disk check and
                // the download therefore run on each read-only open, whether or not a copy of this
                // version is already present.
                if (isItNeedLocalPath)
                {
                    //磁盘空间大小判断
                    if (!checkDiskIsOK(size, filePath, Global.GetCurrentForm(orgId, projectId)))
                    {
                        // checkDiskIsOK shows its own warning when space is short, so this branch
                        // only logs and stops.
                        PririVio.SeqNlog.Logger.Default.Info("磁盘空间不够 checkDiskIsOK");
                        return;
                    }

                    //1--下载--2--再打开
                    ShowProcessModel spm = new ShowProcessModel
                    {
                        orgid = orgId,
                        source = source,
                        proj_id = projectId,
                        file_id = cloud_file_id,
                        rev = rev,
                        filePath = filePath,
                        size = size,
                        doc_id = doc_id,
                        doc_name = docName,
                        OperateType = OperateType.OpenFile
                    }; //使用进度条并下载                
                    // OperateType.OpenFile marks the download as one for opening. rev carries the
                    // rfsId, and filePath is the final local destination; IsCancel and Result are
                    // read right after Start returns.
                    ShowProcess sp = new ShowProcess(spm);
                    sp.UserData = userData;
                    try
                    {
                        ProgressAsyncToJs progressAsyncToJs = new ProgressAsyncToJs(DateTime.Now);
                        // Each progress report from ShowProcess becomes a fresh model posted
                        // through ProgressAsyncToJs. ProgressType is source plus one, so source 2
                        // is reported as type 3, and OpenType.onlylocalOpen marks the read-only
                        // flow. For CRM documents the request's crmId and crmType are attached;
                        // they are read at report time, so a missing key throws inside the
                        // callback.
                        sp.onReportInfo += delegate (ShowProcessResult r)
                        {

                            ProgressAsyncToJsModel progressAsyncToJsModel = new ProgressAsyncToJsModel();
                            progressAsyncToJsModel.orgId = orgId;
                            progressAsyncToJsModel.projectId = projectId;
                            progressAsyncToJsModel.cloud_file_id = cloud_file_id;

                            progressAsyncToJsModel.Message = r.Message;
                            progressAsyncToJsModel.Progress = r.Progress;
                            progressAsyncToJsModel.IsCompleted = r.IsCompleted;
                            if (Convert.ToInt32(source) == (int)UploadSource.CRM_DOC)
                            {
                                progressAsyncToJsModel.CrmID = modifyJsonObject.GetValue("crmId").ToString();
                                progressAsyncToJsModel.CrmType = modifyJsonObject.GetValue("crmType").ToString();
                            }
                            progressAsyncToJsModel.ProgressType = Convert.ToInt32(source) + 1;
                            progressAsyncToJsModel.DateTimeNow = DateTime.Now;
                            progressAsyncToJsModel.IsNetError = false;
                            progressAsyncToJsModel.OpenType = (int)OpenType.onlylocalOpen;
                            progressAsyncToJs.ProgressAsyncSend(progressAsyncToJsModel);
                        };
                        sp.Start();
                    }
                    catch (Exception exc)
                    {
                        PririVio.SeqNlog.Logger.Default.Error(exc.Message, exc);
                    }

                    // A cancelled or failed download leaves no usable file, so the partial file is
                    // deleted and nothing is opened; a failure to delete is only logged.
                    if (sp.IsCancel || !string.IsNullOrEmpty(sp.Result.ErrorMessage))
                    {
                        //失败，finish
                        try
                        {
                            Alphaleonis.Win32.Filesystem.File.Delete(filePath); //被取消时，删除下载的文件
                        }
                        catch (Exception e)
                        {
                            PririVio.SeqNlog.Logger.Default.Error(e.Message, e);
                        }

                        return;
                    }
                }


                //下载完成或者已经下载了，打开
                if (!Alphaleonis.Win32.Filesystem.File.Exists(filePath))
                {
                    // If the file is still missing after the download step, the project read-only
                    // open ends silently here.
                    return;//未下载成功
                }

                try
                {

                    // The read-only attribute is set before launching, so the program that opens
                    // the copy cannot save over it in place. The path is wrapped in double quotes
                    // for Process.Start, and errors from either step are ignored.
                    Alphaleonis.Win32.Filesystem.FileInfo _fileInfo = new Alphaleonis.Win32.Filesystem.FileInfo(filePath);
                    _fileInfo.IsReadOnly = true;             //设置文件为“只读”模式
                    String attribCMD = "\"" + filePath + "\"";
                    System.Diagnostics.Process.Start(attribCMD);             //启用系统程序打开文件
                }
                catch (Exception) { }
            }
            catch (Exception exc)
            {
                PririVio.SeqNlog.Logger.Default.Error(exc.Message, exc);
            }
        }

        /// <summary>
        /// Personal drive variant of OpenFileReadOnly, with the same folder, naming and download
        /// steps. The version number is read from "versionNum" only for PERSON_DOC sources, and the
        /// caller's downpath goes into the download model as path. Progress is reported as
        /// DownTransLayerSource.PersonalPan, and a missing file after the download step raises an
        /// alert.
        /// </summary>
        private void OpenFileReadOnlyToPersion(JObject modifyJsonObject, UserDataInfo userData, string downpath)
        {
            string source = modifyJsonObject.GetValue("source").ToString(); //个人文件、项目文档、稿件文件标记
            string docVersionNumber = string.Empty;
            // For any other source docVersionNumber stays empty, so "a.docx" becomes "a_v.docx".
            if (Convert.ToInt32(source) == (int)UploadSource.PERSON_DOC)
            {
                docVersionNumber = modifyJsonObject.GetValue("versionNum").ToString(); // 文件的版本号
            }
            string cloud_file_id = modifyJsonObject.GetValue("id").ToString(); // 文件的id
            string docName = modifyJsonObject.GetValue("docName").ToString();//记住扩展名。（此处用的：记住扩展名。作为存储文件之文件名）
            string size = modifyJsonObject.GetValue("docSize").ToString();
            string rev = modifyJsonObject.GetValue("rfsId").ToString();
            string doc_id = modifyJsonObject.GetValue("docId").ToString(); // 文档的docId
            string orgId = userData.orgId;
            string projectId = string.Empty;
            if (modifyJsonObject.GetValue("projectId") != null)
            {
                projectId = modifyJsonObject.GetValue("projectId").ToString();
            }
            else
            {
                projectId = userData.projectId;
            }


            bool isItNeedLocalPath = true;
            string folder = "";
            string filePath = "";
            string _docOrOnlyKeyFileName = string.Empty;
            try
            {
                String _docRootPath = Global.getBufferPath(ConstOperation.file + "\\" + ConstOperation.version);
                String parentId = modifyJsonObject.GetValue("parentId").ToString(); //父文件夹id
                _docOrOnlyKeyFileName = GetModifyUniqueFolderName(Global.loginout.data.userinfo.crmId, userData.userId, orgId, projectId, doc_id);
                string uniquePathStr = new StringBuilder().Append(_docRootPath).Append("\\").Append(_docOrOnlyKeyFileName).ToString();
                bool isExists = Alphaleonis.Win32.Filesystem.Directory.Exists(uniquePathStr);
                if (!isExists)
                {
                    Alphaleonis.Win32.Filesystem.Directory.CreateDirectory(uniquePathStr);             // 创建单一文件唯一文件夹
                }

                string docExt = Alphaleonis.Win32.Filesystem.Path.GetExtension(docName);
                docName = (docExt.Length > 0 ? docName.Replace(docExt, "") : docName) + "_v" + docVersionNumber + docExt;
                filePath = parseReadOnlyFileName(_docOrOnlyKeyFileName, docName);
                if (ToolUtils.IsPathTooLong(docName))
                {
                    ExAlert.GetInstance().ShowAlert("路径名或文件名长度大于系统限制,请选择其它路径", Global.GetCurrentForm(orgId, projectId));
                }
                if (!Alphaleonis.Win32.Filesystem.File.Exists(filePath))
                {
                    isItNeedLocalPath = true;
                }

                if (isItNeedLocalPath)
                {
                    //磁盘空间大小判断
                    if (!checkDiskIsOK(size, filePath, Global.GetCurrentForm(orgId, projectId)))
                    {
                        PririVio.SeqNlog.Logger.Default.Info("磁盘空间不够 checkDiskIsOK");
                        return;
                    }

                    //1--下载--2--再打开
                    ShowProcessModel spm = new ShowProcessModel
                    {
                        orgid = orgId,
                        path= downpath,
                        source = source,
                        proj_id = projectId,
                        file_id = cloud_file_id,
                        rev = rev,
                        filePath = filePath,
                        size = size,
                        doc_id = doc_id,
                        doc_name = docName,
                        OperateType = OperateType.OpenFile
                    }; //使用进度条并下载                
                    ShowProcess sp = new ShowProcess(spm);
                    sp.UserData = userData;
                    try
                    {
                        ProgressAsyncToJs progressAsyncToJs = new ProgressAsyncToJs(DateTime.Now);
                        sp.onReportInfo += delegate (ShowProcessResult r)
                        {

                            ProgressAsyncToJsModel progressAsyncToJsModel = new ProgressAsyncToJsModel();
                            progressAsyncToJsModel.orgId = orgId;
                            progressAsyncToJsModel.projectId = projectId;
                            progressAsyncToJsModel.cloud_file_id = cloud_file_id;
                            progressAsyncToJsModel.Message = r.Message;
                            progressAsyncToJsModel.Progress = r.Progress;
                            progressAsyncToJsModel.IsCompleted = r.IsCompleted;

                            // Every report from this flow uses the personal drive progress type,
                            // whatever the source number is.
                            progressAsyncToJsModel.ProgressType = (int)DownTransLayerSource.PersonalPan ;
                            progressAsyncToJsModel.DateTimeNow = DateTime.Now;
                            progressAsyncToJsModel.IsNetError = false;
                            progressAsyncToJsModel.OpenType = (int)OpenType.onlylocalOpen;
                            progressAsyncToJs.ProgressAsyncSend(progressAsyncToJsModel);
                        };
                        sp.Start();
                    }
                    catch (Exception exc)
                    {
                        PririVio.SeqNlog.Logger.Default.Error(exc.Message, exc);
                    }

                    if (sp.IsCancel || !string.IsNullOrEmpty(sp.Result.ErrorMessage))
                    {
                        //失败，finish
                        try
                        {
                            Alphaleonis.Win32.Filesystem.File.Delete(filePath); //被取消时，删除下载的文件
                        }
                        catch (Exception e)
                        {
                            PririVio.SeqNlog.Logger.Default.Error(e.Message, e);
                        }
                        return;
                    }
                }


                //下载完成或者已经下载了，打开
                if (!Alphaleonis.Win32.Filesystem.File.Exists(filePath))
                {
                    ExAlert.GetInstance().ShowAlert("文件下载失败!", Global.GetCurrentForm(orgId, projectId));
                    return;//未下载成功
                }

                try
                {

                    Alphaleonis.Win32.Filesystem.FileInfo _fileInfo = new Alphaleonis.Win32.Filesystem.FileInfo(filePath);
                    _fileInfo.IsReadOnly = true;             //设置文件为“只读”模式
                    String attribCMD = "\"" + filePath + "\"";
                    System.Diagnostics.Process.Start(attribCMD);             //启用系统程序打开文件
                }
                catch (Exception) { }
            }
            catch (Exception exc)
            {
                PririVio.SeqNlog.Logger.Default.Error(exc.Message, exc);
            }
        }

        /// <summary>
        /// Joins the ids with OnlyKeyFlag: crmId "7", userId "u1", orgId "o2", projId "p3" and
        /// docId "d4" give "7-u1-o2-p3-d4". An empty or null orgId is skipped together with its
        /// separator, giving "7-u1-p3-d4". A null crmId, userId or projId appends nothing but keeps
        /// its separator, so a null crmId gives "-u1-o2-p3-d4". The same name is used for the
        /// buffer subfolder and, with the marker suffix, for the marker file.
        /// </summary>
        public String GetModifyUniqueFolderName(String crmId, String userId, String orgId, String projId, String docId)
        {
            //userId 用户ID
            //orgId  机构ID
            //projId 项目ID
            //docId  文档ID
            StringBuilder sb = new StringBuilder(string.Empty);
            sb.Append(crmId).Append(OnlyKeyFlag);
            sb.Append(userId).Append(OnlyKeyFlag);
            if (!string.IsNullOrEmpty(orgId))
            {
                sb.Append(orgId).Append(OnlyKeyFlag);
            }
            sb.Append(projId).Append(OnlyKeyFlag);
            sb.Append(docId);
            var folder = sb.ToString();
            return folder;
        }


        /// <summary>
        /// Entry point for editing a project document or paper file locally. It loads the server
        /// record and merges sourceName, projectName and paperFlag into it, then settles the lock.
        /// A system lock (lockType "2") or a lock held by another user ends in a dialog offering
        /// the online preview instead. No lock leads to a lock request, and a lock already held by
        /// this user is reused. Only once lockStatus is "lockByMe" does it call
        /// OpenFileAndCheckModify.
        /// </summary>
        public void modifyProjectPaperFile(JObject modifyJsonObject)
        {
            //本地编辑文档文件夹
            String tempDir = string.Empty;
            String _docOrOnlyKeyFileName = string.Empty;
            // 参数
            string userdatastr = modifyJsonObject["userdata"].ToString();
            UserDataInfo userData = JsonConvert.DeserializeObject<UserDataInfo>(userdatastr);
            JObject responsejson = new JObject();
            string projectId = modifyJsonObject["projectId"].ToString();
            string id = modifyJsonObject["id"].ToString();
            string docId = modifyJsonObject["docId"].ToString();
            string parentId = modifyJsonObject["parentId"].ToString();
            string sourceName = modifyJsonObject["sourceName"].ToString();
            string projectName = modifyJsonObject["projectName"].ToString();
            string rsfid = modifyJsonObject["rfsId"].ToString();
            string docVersionNumber = modifyJsonObject["docVersionNumber"].ToString();

            bool paperFlag = false;
            // source must be numeric. paperFlag is true only when it equals UploadSource.PAPER,
            // and it later selects the paper lock URL and request fields.
            int source = int.Parse(modifyJsonObject["source"].ToString());
            paperFlag = UploadSource.PAPER == (UploadSource)source ? true : false;
            //项目文档&&稿件区: 本身有文件列表，文件树：文件列表中更新文件状态
            //个人网盘：文件树：文件列表中更新文件状态

            //对于项目文档，稿件文件，素材文件（文件信息都需要从服务）

            FileInfoCheck fic = new FileInfoCheck(id, source, userData);
            if (fic.NetIsError)
            {
                // The edit flows use the main form as the owner of their alerts, whereas the
                // read-only flows pick the form for the user's org and project.
                ExAlert.GetInstance().ShowAlert("获取文件信息失败!", FrmMain.GetInstance());
                return;
            }

            responsejson = fic.getFileInfo();
            if (responsejson == null || !fic.isExistInfo)
            {
                //没有文件信息，则显示对话框
                ExAlert.GetInstance().ShowAlert("您操作的文件不存在!", FrmMain.GetInstance());
                return;
            }

            //传递参数添加
            responsejson.Remove("sourceName");
            // JObject.Add throws when the property already exists, so each merged field is removed
            // first; the request's values then replace whatever the server returned.
            responsejson.Add("sourceName", sourceName);
            responsejson.Remove("projectName");
            responsejson.Add("projectName", projectName);
            responsejson.Remove("paperFlag");
            responsejson.Add("paperFlag", paperFlag);
            //关键函数：文件已经不进行下载了-有特殊.rdflag文件则使用此文件打开（本文件为一个过渡文件存储）
            string docName = responsejson.GetValue("docName").ToString();
            tempDir = GetModifyUniqueFolderName(Global.loginout.data.userinfo.crmId, userData.userId, userData.orgId, userData.projectId, docId);
            string trainFileName = parseEditFileName(tempDir + "\\" + docVersionNumber, docName);

            // Starting value that is replaced by "lockByMe" on every path that reaches the open;
            // the paths that keep it, or set "lockByOther", return early.
            String lockType = "lockByMeed";

            // An empty string from getLockInfo means no lock record; otherwise its lockType is
            // copied into the file JSON passed on to the opener.
            string strLockInfo = fic.getLockInfo();
            if (strLockInfo != String.Empty)
            {
                JObject jsonLockInfo = ToolUtils.getJsonObj(strLockInfo);
                responsejson.Add("lockType", jsonLockInfo["lockType"].ToString());
                // lockType "2" is shown as a system lock. The dialog is created here but shown
                // through FrmMain.Invoke so it runs on the main form's UI thread, and clicking OK
                // opens the file in the online viewer. Either way the edit stops here.
                if (jsonLockInfo["lockType"].ToString().Equals("2"))
                {
                    String promptMessage = "此文件已被系统锁定,可以预览方式打开!";
                    FrmLockTip frm = new FrmLockTip(promptMessage, "提示");
                    FrmMain fm = FrmMain.GetInstance();
                    fm.Invoke(new Action(() =>
                    {
                        if (frm.ShowDialog(fm) == DialogResult.OK)
                        {
                            string docType = modifyJsonObject["docType"].ToString();
                            string sourceType = modifyJsonObject["sourceType"].ToString();
                            previewFiles(id, docType, projectId, docId, rsfid, userData, sourceType);
                        }
                    }));

                    return;
                }
            }


            //检索文件受保护锁
            bool hasProtectedLock = fic.hasLock();
            bool isLockBySelf = fic.isLockBySelf(userData.userId);
            // A lock held by someone else also blocks editing. The holder's name from getLockName
            // goes into the prompt, and the same preview offer is made.
            if (hasProtectedLock && !isLockBySelf)
            {
                lockType = "lockByOther";
                string lock_name = fic.getLockName();
                string promptMessage = "此文件已被用户" + lock_name + "锁定,\n可以预览方式打开!";

                FrmLockTip frm = new FrmLockTip(promptMessage, "提示");
                FrmMain fm = FrmMain.GetInstance();
                fm.Invoke(new Action(() =>
                {
                    if (frm.ShowDialog(fm) == DialogResult.OK)
                    {
                        string docType = modifyJsonObject["docType"].ToString();
                        string sourceType = modifyJsonObject["sourceType"].ToString();
                        previewFiles(id, docType, projectId, docId, rsfid, userData, sourceType);
                    }
                }));

                return;
            }
            // No lock exists, so this user requests one before editing. The calling thread is held
            // for the 500 ms sleep and then for the HTTP call.
            if (!hasProtectedLock)
            {
                System.Threading.Thread.Sleep(500); // 如果解锁，锁定间隔小于100，则锁定会有异常

                //添加文件受保护锁 
                SetDocUnLockRequestDataArgs setDocLockDataArgs = new SetDocUnLockRequestDataArgs();
                setDocLockDataArgs.logType = 1;
                String urlForLocked = string.Empty;
                // Project documents and paper files use different lock URLs. Both lock by docId
                // with lockType "0", and paper files also send the project id and the file id.
                if (!paperFlag)//项目文档
                {
                    setDocLockDataArgs.lockType = "0";   //锁定状态自动解锁5分钟 0 自动解锁1分钟  1 手动，暂无参数
                    setDocLockDataArgs.FileId = docId; //文档的id,平台要求是档案的id
                    urlForLocked = ConstOperation.DOC_URL + ConstOperation.SetPro_Lock_File;
                }
                if (paperFlag)//素材文件 
                {
                    setDocLockDataArgs.lockType = "0";   //锁定状态自动解锁5分钟 0 自动解锁1分钟  1 手动，暂无参数
                    setDocLockDataArgs.FileId = docId; //文档的id,平台要求是档案的id
                    setDocLockDataArgs.projid = userData.projectId;
                    setDocLockDataArgs.id = id;
                    urlForLocked = ConstOperation.DOC_URL + ConstOperation.SetDoc_Lock_File;

                }
                // Token and login type come from ConstOperation, while user and project come from
                // userData. PaperFlag is sent as "True" or "False", the output of bool.ToString.
                SetDocUnLockRequestArgs setDocLockArgs = new SetDocUnLockRequestArgs
                {
                    Token = ConstOperation.ParaTokenValue,
                    LoginType = ConstOperation.loginType,
                    UserId = userData.userId,
                    ProjectId = userData.projectId,
                    SourceName = sourceName,
                    ProjectName = projectName,
                    PaperFlag = paperFlag.ToString(),   //标记是否为素材文件：true为机构素材
                    Data = setDocLockDataArgs
                };
                Request request = new Request();
                // The call passes 60000 as its timeout argument. The status field of the reply is
                // then compared as a string with the server status constants.
                string resultJson = request.submitRequest(urlForLocked, setDocLockArgs, null, null, 60000, false);
                string _messageStatus = ToolUtils.getJson(resultJson, ConstOperation.KeyOfStatus);
                if (ServerResultStatus.S200.Equals(_messageStatus))
                {
                    // After a successful lock the file info is fetched again, so the lockType
                    // written into the file JSON reflects the lock just taken rather than the
                    // state read before it.
                    fic = new FileInfoCheck(id, source, userData);
                    responsejson.Remove("lockType");  //用于解除文件处于预览状态
                    responsejson.Add("lockType", ToolUtils.getJsonObj(fic.getLockInfo())["lockType"].ToString());

                    //设置为我锁定的，并立即刷新文件树
                    lockType = "lockByMe";
                    FrmMain fm = FrmMain.GetInstance();
                    fm.toUpLockingFile(parentId, source, userData.projectId);  //通知文件树：如果当前文件夹，立即刷新文件列表
                    // lockStatus is read by the opener and stored in the session record, so it
                    // must be present before the open; Remove first because Add throws on an
                    // existing key.
                    responsejson.Remove("lockStatus");
                    responsejson.Add("lockStatus", lockType);//最初：“lockByMeed” ->我上锁成功後：“lockByMe”
                }
                else if (ServerResultStatus.S301.Equals(_messageStatus))
                {
                    // S301 is treated as a network failure and any other status as a lock failure.
                    // Both end the edit before any local file is touched.
                    ExAlert.GetInstance().ShowAlert("网络请求失败!", FrmMain.GetInstance());


                    return;
                }
                else
                {
                    //多人执行possible失败：此时文件可能被他人锁定。
                    ExAlert.GetInstance().ShowAlert("文件锁定失败!", FrmMain.GetInstance());

                    return;
                }
            }
            else
            {
                // A lock this user already holds needs no request; the file tree is still
                // refreshed and lockStatus is set, so the opener sees the same state as after a
                // fresh lock.
                if (isLockBySelf)
                {
                    lockType = "lockByMe";

                    FrmMain fm = FrmMain.GetInstance();
                    fm.toUpLockingFile(parentId, source, userData.projectId);  //单机模式时，可能被锁，重启后再打开：左侧，文档必须为上锁状态

                    responsejson.Add("lockStatus", lockType);//最初：“lockByMeed” ->我上锁成功後：“lockByMe”
                }
            }

            // Errors from the open are alerted and logged with the request, the merged file info
            // and the user data.
            try
            {
                OpenFileAndCheckModify(modifyJsonObject, responsejson, userData); //打开时，已经和状态无关了。打开锁已添加，锁若被机构管理员删了，引起状态改变
            }
            catch (Exception exc)
            {
                ExAlert.GetInstance().ShowAlert("文件编辑出现异常!", FrmMain.GetInstance());
                PririVio.SeqNlog.Logger.Default.Error(exc.Message, exc);
                if (null != modifyJsonObject)
                    PririVio.SeqNlog.Logger.Default.Error(JsonConvert.SerializeObject(modifyJsonObject));
                if (null != responsejson)
                    PririVio.SeqNlog.Logger.Default.Error(JsonConvert.SerializeObject(responsejson));
                if (null != userData)
                    PririVio.SeqNlog.Logger.Default.Error(JsonConvert.SerializeObject(userData));
                PririVio.SeqNlog.Logger.Default.Error("[modifyProjectPaperFile]_openFile Error：", exc);
                //刷新文件树：退出变化中状态
                tempDir = string.Empty;
            }
        }

        /// <summary>
        /// 启动客户端修改文档
        /// </summary>
        /// <param name="modifyJsonObject"></param>
        public void modifyCrmFile(JObject modifyJsonObject)
        {
            //本地编辑文档文件夹
            String tempDir = string.Empty;
            String _docOrOnlyKeyFileName = string.Empty;
            // 参数
            string userdatastr = modifyJsonObject["userdata"].ToString();
            // Same lock flow as modifyProjectPaperFile, used for CRM documents. Here lockType is
            // removed before it is added, so a server record that already carries one is replaced.
            // The open goes through OpenFileAndCheckModifyCrm, which also needs crmId and crmType
            // in the request.
            UserDataInfo userData = JsonConvert.DeserializeObject<UserDataInfo>(userdatastr);
            JObject responsejson = new JObject();
            string projectId =modifyJsonObject["projectId"].ToString();
            string id = modifyJsonObject["id"].ToString();
            string docId = modifyJsonObject["docId"].ToString();
            string parentId = modifyJsonObject["parentId"].ToString();
            string sourceName = modifyJsonObject["sourceName"].ToString();
            string projectName = modifyJsonObject["projectName"].ToString();
            string rsfid = modifyJsonObject["rfsId"].ToString();
            string docVersionNumber = modifyJsonObject["docVersionNumber"].ToString();

            bool paperFlag = false;
            int source = int.Parse(modifyJsonObject["source"].ToString());
            paperFlag = UploadSource.PAPER == (UploadSource)source ? true : false;
            //项目文档&&稿件区: 本身有文件列表，文件树：文件列表中更新文件状态
            //个人网盘：文件树：文件列表中更新文件状态

            //对于项目文档，稿件文件，素材文件（文件信息都需要从服务）

            FileInfoCheck fic = new FileInfoCheck(id, source, userData);
            if (fic.NetIsError)
            {
                ExAlert.GetInstance().ShowAlert("获取文件信息失败!", FrmMain.GetInstance());
                return;
            }

            responsejson = fic.getFileInfo();
            if (responsejson == null || !fic.isExistInfo)
            {
                //没有文件信息，则显示对话框
                ExAlert.GetInstance().ShowAlert("您操作的文件不存在!", FrmMain.GetInstance());
                return;
            }

            //传递参数添加
            responsejson.Remove("sourceName");
            responsejson.Add("sourceName", sourceName);
            responsejson.Remove("projectName");
            responsejson.Add("projectName", projectName);
            responsejson.Remove("paperFlag");
            responsejson.Add("paperFlag", paperFlag);
            //关键函数：文件已经不进行下载了-有特殊.rdflag文件则使用此文件打开（本文件为一个过渡文件存储）
            string docName = responsejson.GetValue("docName").ToString();
            tempDir = GetModifyUniqueFolderName(Global.loginout.data.userinfo.crmId, userData.userId, userData.orgId, userData.projectId, docId);
            string trainFileName = parseEditFileName(tempDir + "\\" + docVersionNumber, docName);

            String lockType = "lockByMeed";

            string strLockInfo = fic.getLockInfo();
            if (strLockInfo != String.Empty)
            {
                JObject jsonLockInfo = ToolUtils.getJsonObj(strLockInfo);
                responsejson.Remove("lockType");
                responsejson.Add("lockType", jsonLockInfo["lockType"].ToString());
                if (jsonLockInfo["lockType"].ToString().Equals("2"))
                {
                    String promptMessage = "此文件已被系统锁定,可以预览方式打开!";
                    FrmLockTip frm = new FrmLockTip(promptMessage, "提示");
                    FrmMain fm = FrmMain.GetInstance();
                    fm.Invoke(new Action(() =>
                    {
                        if (frm.ShowDialog(fm) == DialogResult.OK)
                        {
                            string docType = modifyJsonObject["docType"].ToString();
                            string sourceType = modifyJsonObject["sourceType"].ToString();
                            previewFiles(id, docType, projectId, docId, rsfid, userData, sourceType);
                        }
                    }));

                    return;
                }
            }


            //检索文件受保护锁
            bool hasProtectedLock = fic.hasLock();
            bool isLockBySelf = fic.isLockBySelf(userData.userId);
            if (hasProtectedLock && !isLockBySelf)
            {
                lockType = "lockByOther";
                string lock_name = fic.getLockName();
                string promptMessage = "此文件已被用户" + lock_name + "锁定,\n可以预览方式打开!";

                FrmLockTip frm = new FrmLockTip(promptMessage, "提示");
                FrmMain fm = FrmMain.GetInstance();
                fm.Invoke(new Action(() =>
                {
                    if (frm.ShowDialog(fm) == DialogResult.OK)
                    {
                        string docType = modifyJsonObject["docType"].ToString();
                        string sourceType = modifyJsonObject["sourceType"].ToString();
                        previewFiles(id, docType, projectId, docId, rsfid, userData, sourceType);
                    }
                }));

                return;
            }
            if (!hasProtectedLock)
            {
                System.Threading.Thread.Sleep(500); // 如果解锁，锁定间隔小于100，则锁定会有异常

                //添加文件受保护锁 
                SetDocUnLockRequestDataArgs setDocLockDataArgs = new SetDocUnLockRequestDataArgs();
                setDocLockDataArgs.logType = 1;
                String urlForLocked = string.Empty;
                if (!paperFlag)//项目文档
                {
                    setDocLockDataArgs.lockType = "0";   //锁定状态自动解锁5分钟 0 自动解锁1分钟  1 手动，暂无参数
                    setDocLockDataArgs.FileId = docId; //文档的id,平台要求是档案的id
                    urlForLocked = ConstOperation.DOC_URL + ConstOperation.SetPro_Lock_File;
                }
                if (paperFlag)//素材文件 
                {
                    setDocLockDataArgs.lockType = "0";   //锁定状态自动解锁5分钟 0 自动解锁1分钟  1 手动，暂无参数
                    setDocLockDataArgs.FileId = docId; //文档的id,平台要求是档案的id
                    setDocLockDataArgs.projid = userData.projectId;
                    setDocLockDataArgs.id = id;
                    urlForLocked = ConstOperation.DOC_URL + ConstOperation.SetDoc_Lock_File;

                }
                SetDocUnLockRequestArgs setDocLockArgs = new SetDocUnLockRequestArgs
                {
                    Token = ConstOperation.ParaTokenValue,
                    LoginType = ConstOperation.loginType,
                    UserId = userData.userId,
                    ProjectId = userData.projectId,
                    SourceName = sourceName,
                    ProjectName = projectName,
                    PaperFlag = paperFlag.ToString(),   //标记是否为素材文件：true为机构素材
                    Data = setDocLockDataArgs
                };
                Request request = new Request();
                string resultJson = request.submitRequest(urlForLocked, setDocLockArgs, null, null, 60000, false);
                string _messageStatus = ToolUtils.getJson(resultJson, ConstOperation.KeyOfStatus);
                if (ServerResultStatus.S200.Equals(_messageStatus))
                {
                    fic = new FileInfoCheck(id, source, userData);
                    responsejson.Remove("lockType");
                    responsejson.Add("lockType", ToolUtils.getJsonObj(fic.getLockInfo())["lockType"].ToString());

                    //设置为我锁定的，并立即刷新文件树
                    lockType = "lockByMe";
                    FrmMain fm = FrmMain.GetInstance();
                    fm.toUpLockingFile(parentId, source, userData.projectId);  //通知文件树：如果当前文件夹，立即刷新文件列表
                    responsejson.Remove("lockStatus");
                    responsejson.Add("lockStatus", lockType);//最初：“lockByMeed” ->我上锁成功後：“lockByMe”
                }
                else if (ServerResultStatus.S301.Equals(_messageStatus))
                {
                    ExAlert.GetInstance().ShowAlert("网络请求失败!", FrmMain.GetInstance());


                    return;
                }
                else
                {
                    //多人执行possible失败：此时文件可能被他人锁定。
                    ExAlert.GetInstance().ShowAlert("文件锁定失败!", FrmMain.GetInstance());

                    return;
                }
            }
            else
            {
                if (isLockBySelf)
                {
                    lockType = "lockByMe";

                    FrmMain fm = FrmMain.GetInstance();
                    fm.toUpLockingFile(parentId, source, userData.projectId);  //单机模式时，可能被锁，重启后再打开：左侧，文档必须为上锁状态

                    responsejson.Add("lockStatus", lockType);//最初：“lockByMeed” ->我上锁成功後：“lockByMe”
                }
            }
          
            try
            {
                OpenFileAndCheckModifyCrm(modifyJsonObject, responsejson, userData); //打开时，已经和状态无关了。打开锁已添加，锁若被机构管理员删了，引起状态改变
            }
            catch (Exception exc)
            {
                ExAlert.GetInstance().ShowAlert("文件编辑出现异常!", FrmMain.GetInstance());
                PririVio.SeqNlog.Logger.Default.Error(exc.Message, exc);
                if (null != modifyJsonObject)
                    PririVio.SeqNlog.Logger.Default.Error("参数"+JsonConvert.SerializeObject(modifyJsonObject));
                if (null != responsejson)
                    PririVio.SeqNlog.Logger.Default.Error("参数" + JsonConvert.SerializeObject(responsejson));
                if (null != userData)
                    PririVio.SeqNlog.Logger.Default.Error("参数" + JsonConvert.SerializeObject(userData));
                PririVio.SeqNlog.Logger.Default.Error("[modifyProjectPaperFile]_openFile Error：", exc);
                //刷新文件树：退出变化中状态
                tempDir = string.Empty;
            }
        }

        //打开个人网盘的文件
        public void openFileToPersion(JObject modifyJsonObject)
        {
            //本地编辑文档文件夹
            String tempDir = string.Empty;
            String _docOrOnlyKeyFileName = string.Empty;
            // 参数
            string userdatastr = modifyJsonObject["userdata"].ToString();
            // Entry point for editing a personal drive file, with no server lookup and no lock
            // request. The lock status is fixed to "lockByMe", the file tree is refreshed, and a
            // new JSON holding only lockStatus goes to openserverFileToPersion, which fills in the
            // rest from the request. The project id is read from the nested userdata object, so
            // userdata must be a JSON object here, not a string.
            UserDataInfo userData = JsonConvert.DeserializeObject<UserDataInfo>(userdatastr);
            // "versionNum" is required; a missing key throws before the try, and the exception
            // reaches the caller.
            string versionNum = modifyJsonObject["versionNum"].ToString();             // 获取
            JObject responsejson = new JObject();
            string projectId = modifyJsonObject["userdata"]["projectId"].ToString();
            string id = modifyJsonObject["id"].ToString();
            string docId = modifyJsonObject["docId"].ToString();
            string parentId = modifyJsonObject["parentId"].ToString();
            string docName = modifyJsonObject["docName"].ToString();
            string rsfid = modifyJsonObject["rfsId"].ToString();
            bool paperFlag = false;
            int source = int.Parse(modifyJsonObject["source"].ToString());
            paperFlag = UploadSource.PAPER == (UploadSource)source ? true : false;
            //项目文档&&稿件区: 本身有文件列表，文件树：文件列表中更新文件状态
            //个人网盘：文件树：文件列表中更新文件状态

            //传递参数添加
            JObject fileInfo = new JObject();
            string sourceName = modifyJsonObject["docName"].ToString();

            //关键函数：文件已经不进行下载了-有特殊.rdflag文件则使用此文件打开（本文件为一个过渡文件存储）
            _docOrOnlyKeyFileName = GetModifyUniqueFolderName(Global.loginout.data.userinfo.crmId, userData.userId, userData.orgId, userData.projectId, docId);
            string trainFileName = parseEditFileName(_docOrOnlyKeyFileName + "\\" + versionNum, sourceName);

            string lockType = "lockByMe";  // 文件编辑锁
            FrmMain fm = FrmMain.GetInstance();
            fm.toUpLockingFile(parentId, source, userData.projectId);  //单机模式时，可能被锁，重启后再打开：左侧，文档必须为上锁状态
            fileInfo.Add("lockStatus", lockType);//最初：“lockByMeed” ->我上锁成功後：“lockByMe”

            try
            {
                openserverFileToPersion(modifyJsonObject, fileInfo, userData); //打开时，已经和状态无关了。打开锁已添加，锁若被机构管理员删了，引起状态改变
            }
            catch (Exception exc)
            {
                ExAlert.GetInstance().ShowAlert("文件编辑出现异常!", FrmMain.GetInstance());
                PririVio.SeqNlog.Logger.Default.Error(exc.Message, exc);
                if (null != modifyJsonObject)
                    PririVio.SeqNlog.Logger.Default.Error(JsonConvert.SerializeObject(modifyJsonObject));
                if (null != fileInfo)
                    PririVio.SeqNlog.Logger.Default.Error(JsonConvert.SerializeObject(fileInfo));
                if (null != userData)
                    PririVio.SeqNlog.Logger.Default.Error(JsonConvert.SerializeObject(userData));
                PririVio.SeqNlog.Logger.Default.Error("[modifyProjectPaperFile]_openFile Error：", exc);
                //刷新文件树：退出变化中状态
                tempDir = string.Empty;
            }
        }
        /// <summary>
        /// Same naming as parseReadOnlyFileName, but rooted in the content buffer used for editing.
        /// Callers pass the folder name with or without a version subfolder: "7-u1-o2-p3-d4\3" and
        /// "My Doc.docx" give the content buffer, then "7-u1-o2-p3-d4\3", then the prefix followed
        /// by "MyDoc.docx".
        /// </summary>
        public string parseEditFileName(String OnlyKeyFoldName, String name)
        {
            string str1 = qianStrs + System.IO.Path.GetFileName(name);
            String trainFileName = str1.Replace(" ", "").Replace("　", "");
            String folder = Global.getBufferPath(ConstOperation.file + "\\" + ConstOperation.content) + "\\" + OnlyKeyFoldName;
            return folder + "\\" + trainFileName;
        }
      

        /// <summary>
        /// Downloads or reuses the editable copy of a project or paper document, opens it and
        /// starts watching it. joFileInfo is the merged server record from modifyProjectPaperFile.
        /// It is enriched here with orgId, userId, docHashcode and localFirstModifyTime before
        /// being saved to the marker file and handed to the FileListener. The steps run in a fixed
        /// order: paths, marker check, backup, download, baseline, launch, marker write, session
        /// record, listener.
        /// </summary>
        private void OpenFileAndCheckModify(JObject modifyJsonObject, JObject joFileInfo, UserDataInfo userData)
        {
            JObject jsonFileInfoFinat = new JObject();
            //从服务器返回。文档信息信息
            string cloud_file_id = joFileInfo.GetValue("id").ToString(); //文件树时其实返回的是代表文档的docId
            string docName = joFileInfo.GetValue("docName").ToString();//记住扩展名。（此处用的：记住扩展名。作为存储文件之文件名）
            string size = joFileInfo.GetValue("docSize").ToString();
            string rev = modifyJsonObject.GetValue("rfsId").ToString(); //在线预览专用字段
            string hashcode = joFileInfo.GetValue("docHashcode").ToString();//文件的hashCode
            string docVersionNumber = modifyJsonObject.GetValue("docVersionNumber").ToString(); // 文档的版本号
            string doc_id = modifyJsonObject.GetValue("docId").ToString(); // 文档的docId
            string orgId = userData.orgId;

            //以前存储在cookie中的预览变量，以前平台直接返回
            string source = joFileInfo.GetValue("source").ToString();
            // These fields come from the merged record, not the request. A missing key throws
            // before the try, and the caller reports it as an edit error.
            string sourceName = joFileInfo.GetValue("sourceName").ToString();
            string projectName = joFileInfo.GetValue("projectName").ToString();
            string paperFlag = joFileInfo.GetValue("paperFlag").ToString();
            string projectId = joFileInfo.GetValue("projectId").ToString();


            string lockStatus = joFileInfo.GetValue("lockStatus").ToString();

            //js从而以后字段传过去直接返回。就不需要加载状态了。
            joFileInfo.Remove("orgId");
            // orgId and userId are forced to the current user's values, replacing whatever the
            // server record held.
            joFileInfo.Add("orgId", orgId);
            joFileInfo.Remove("userId");
            joFileInfo.Add("userId", userData.userId);


            #region cefsharp.winform回调中的修改时间等
            // Session key: orgId "o2", projectId "p3", file id "f9" and docId "d4" give
            // "o2-p3-f9-d4". It is both the dictionary key and the listener key, and projectId
            // here is the one from the server record.
            string key = orgId + "-" + projectId + "-" + cloud_file_id + "-" + doc_id;
            #endregion

            bool isItNeedLocalPath = true;
            String tempDir = string.Empty;
            string folder = "";
            string filePath = "";
            string specialModifyFileFolder = string.Empty;
            string _docOrOnlyKeyFileName = string.Empty;
            string contentModifyFlagFold = string.Empty; //包含特殊标记文件的文件夹路径
            try
            {
                String _docRootPath = Global.getBufferPath(ConstOperation.file + "\\" + ConstOperation.content);

                String parentId = joFileInfo.GetValue("parentId").ToString(); //父文件夹id

                _docOrOnlyKeyFileName = GetModifyUniqueFolderName(Global.loginout.data.userinfo.crmId, userData.userId, orgId, projectId, doc_id);

                // At this point it holds only the marker's file name; it becomes a full path once
                // combined with the flag folder below.
                specialModifyFileFolder = _docOrOnlyKeyFileName + spcialmodifyFlag;

                // Each version gets its own subfolder under the unique folder, for example
                // "7-u1-o2-p3-d4\3" in the content buffer. The subfolder is created before the
                // download writes into it.
                string uniquePathStr = new StringBuilder().Append(_docRootPath).Append("\\").Append(_docOrOnlyKeyFileName).Append("\\" + docVersionNumber).ToString();
                bool isExists = Alphaleonis.Win32.Filesystem.Directory.Exists(uniquePathStr);
                if (!isExists)
                {
                    Alphaleonis.Win32.Filesystem.Directory.CreateDirectory(uniquePathStr);             // 创建单一文件唯一文件夹
                }

                filePath = parseEditFileName(_docOrOnlyKeyFileName + "\\" + docVersionNumber, docName);

                // The flag folder holds the markers for all edited documents and is created on
                // first use.
                contentModifyFlagFold = Global.getBufferPath(ConstOperation.file + "\\" + ConstOperation.content + "\\" + ConstOperation.content_modifyFlagFold);

                if (!Alphaleonis.Win32.Filesystem.Directory.Exists(contentModifyFlagFold))
                {
                    Alphaleonis.Win32.Filesystem.Directory.CreateDirectory(contentModifyFlagFold);
                }


                // specialModifyFileFolder ends up as the full marker path, made of the flag
                // folder, the unique folder name and ".rdflag"; despite its name, it is a file
                // path.
                specialModifyFileFolder = Alphaleonis.Win32.Filesystem.Path.Combine(Global.getBufferPath(ConstOperation.file + "\\" + ConstOperation.content + "\\" + ConstOperation.content_modifyFlagFold), specialModifyFileFolder);


                if (ToolUtils.IsPathTooLong(docName))
                {
                    ExAlert.GetInstance().ShowAlert("路径名或文件名长度大于系统限制,请选择其它路径", FrmMain.GetInstance());
                }

                //******存在：存在则不下载，直接打开***********
                if (Alphaleonis.Win32.Filesystem.File.Exists(specialModifyFileFolder))
                {
                    //特殊路径更改成工作路径
                    hasspcialmodifyFlag = true;
                }
                else
                {
                    // Without a marker this open starts a new baseline. The backup, download and
                    // fresh hash below all run, and the marker is written after the launch.
                    hasspcialmodifyFlag = false;
                }

                if (!Alphaleonis.Win32.Filesystem.File.Exists(filePath))
                {
                    isItNeedLocalPath = true;
                }

                try
                {
                    //文档保存后文件发生变化，每次保存需要重start一次
                    if (Alphaleonis.Win32.Filesystem.File.Exists(filePath) && !hasspcialmodifyFlag)
                    {
                        // A local copy with no marker is about to be replaced by the download, so
                        // it is first copied to "副本" plus its last write time in yyyyMMddHHmmss
                        // form, an underscore and the original name, in the same folder. A backup
                        // with that exact name is not copied again, so reopening an unchanged file
                        // adds no second backup. A failed backup alerts but does not stop the
                        // open.
                        Alphaleonis.Win32.Filesystem.FileInfo fi = new Alphaleonis.Win32.Filesystem.FileInfo(filePath);
                        //获取时间
                        String time = fi.LastWriteTime.ToString("yyyyMMddHHmmss");
                        string outputFileName = fi.DirectoryName + "\\副本" + time + "_" + fi.Name;
                        Alphaleonis.Win32.Filesystem.FileInfo outputFile = new Alphaleonis.Win32.Filesystem.FileInfo(outputFileName);
                        if (!outputFile.Exists)
                        {
                            PririVio.SeqNlog.Logger.Default.Info("文件备份：" + outputFileName);
                            fi.CopyTo(outputFileName);
                        }
                    }
                }
                catch (Exception e)
                {
                    PririVio.SeqNlog.Logger.Default.Info("文件备份失败，请修改云端文件名称：", e);
                    ExAlert.GetInstance().ShowAlert("文件备份失败!", FrmMain.GetInstance());
                }


                Alphaleonis.Win32.Filesystem.FileInfo _fileInfo = new Alphaleonis.Win32.Filesystem.FileInfo(filePath);

                // The download is skipped only when a marker exists. With no marker, the server
                // copy is fetched on each open, after the backup above.
                if (isItNeedLocalPath && !hasspcialmodifyFlag)
                {
                    //磁盘空间大小判断
                    if (!checkDiskIsOK(size, filePath, FrmMain.GetInstance()))
                    {
                        PririVio.SeqNlog.Logger.Default.Info("磁盘空间不够 checkDiskIsOK");
                        return;
                    }

                    ShowProcessModel spm = new ShowProcessModel
                    {
                        orgid = orgId,
                        source = source,
                        proj_id = projectId,
                        file_id = cloud_file_id,
                        rev = rev,
                        filePath = filePath,
                        size = size,
                        doc_id = doc_id,
                        doc_name = docName,
                        OperateType = OperateType.OpenFile
                    }; //使用进度条并下载                
                    ShowProcess sp = new ShowProcess(spm);
                    sp.UserData = userData;
                    try
                    {
                        // Progress goes straight to the page's "PC.CsToJS_DownloadShowProgress"
                        // handler through the main form's cw. It carries OpenType.updateOpen for
                        // the edit flow, the real network-error flag, and ProgressType set to
                        // source plus one.
                        sp.onReportInfo += delegate (ShowProcessResult r)
                        {

                            ProgressAsyncToJsModel progressAsyncToJsModel = new ProgressAsyncToJsModel();
                            progressAsyncToJsModel.orgId = orgId;
                            progressAsyncToJsModel.projectId = projectId;
                            progressAsyncToJsModel.cloud_file_id = cloud_file_id;

                            progressAsyncToJsModel.Message = r.Message;
                            progressAsyncToJsModel.Progress = r.Progress;
                            progressAsyncToJsModel.IsCompleted = r.IsCompleted;
                            progressAsyncToJsModel.ProgressType = Convert.ToInt32(source) + 1;
                            progressAsyncToJsModel.DateTimeNow = DateTime.Now;
                            progressAsyncToJsModel.IsNetError = r.IsNetError;
                            progressAsyncToJsModel.OpenType = (int)OpenType.updateOpen;
                            FrmMain.GetInstance().cw.addCSharpToJsEventHandler("PC.CsToJS_DownloadShowProgress", JsonConvert.SerializeObject(progressAsyncToJsModel));
                        };
                        sp.Start();
                    }
                    catch (Exception exc)
                    {
                        PririVio.SeqNlog.Logger.Default.Error("[previewFiles]_openserverFile3 ：" + exc);
                    }

                    // A cancelled or failed download is removed, and the open stops before any
                    // marker or session record is created.
                    if (sp.IsCancel || !string.IsNullOrEmpty(sp.Result.ErrorMessage))
                    {
                        try
                        {
                            Alphaleonis.Win32.Filesystem.File.Delete(filePath);            //被取消时，删除下载的文件
                        }
                        catch (Exception e)
                        {
                            PririVio.SeqNlog.Logger.Default.Error("[previewFiles]_openserverFile4：" + e);
                        }
                        return;
                    }
                }

                //下载文件成功
                if (!Alphaleonis.Win32.Filesystem.File.Exists(filePath))
                {
                    // When a marker exists but the local copy has been deleted, this check also
                    // ends the open, because no download was attempted.
                    ExAlert.GetInstance().ShowAlert("文件下载失败!", FrmMain.GetInstance());

                    return;
                }
                try
                {

                    // With a marker, the hash and first-modify time saved at the first open are
                    // reused, so the listener keeps comparing against the copy as first
                    // downloaded, even across reopenings. A marker that is not valid JSON, or that
                    // lacks either key, stops the open with an alert.
                    if (hasspcialmodifyFlag) //比较少，使用也不频繁
                    {
                        string fileStr = Alphaleonis.Win32.Filesystem.File.ReadAllText(specialModifyFileFolder, Encoding.UTF8);

                        JObject jsonFileInfo = null;
                        string hash = null;
                        string localFirstModifyTime = null;
                        try
                        {
                            jsonFileInfo = ToolUtils.getJsonObj(fileStr);
                            hash = jsonFileInfo["docHashcode"].ToString();
                            localFirstModifyTime = jsonFileInfo["localFirstModifyTime"].ToString();
                        }
                        catch (Exception e)
                        {
                            PririVio.SeqNlog.Logger.Default.Error("获取本地文件参数失败", e);
                            ExAlert.GetInstance().ShowAlert("获取本地文件参数失败!", FrmMain.GetInstance());
                            return;
                        }
                        joFileInfo.Remove("docHashcode");
                        joFileInfo.Add("docHashcode", hash);
                        joFileInfo.Remove("localFirstModifyTime");
                        joFileInfo.Add("localFirstModifyTime", localFirstModifyTime);

                    }
                    else
                    {
                        // Without a marker, the baseline is the MD5 of the downloaded file and its
                        // last write time formatted "yyyy-MM-dd HH:mm:ss". Refresh makes the
                        // FileInfo reread the attributes after the download.
                        String hash = HashFileUtil.HashFile(filePath, HashFileUtil.Md5Type);
                        joFileInfo.Remove("docHashcode");
                        joFileInfo.Add("docHashcode", hash);

                        Alphaleonis.Win32.Filesystem.FileInfo _finalFileInfo = new Alphaleonis.Win32.Filesystem.FileInfo(filePath);
                        _finalFileInfo.Refresh();
                        var _st = _finalFileInfo.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
                        joFileInfo.Remove("localFirstModifyTime");
                        joFileInfo.Add("localFirstModifyTime", _st);
                    }
                }
                catch (Exception e)
                {
                    PririVio.SeqNlog.Logger.Default.Error("[OpenFileAndCheckModify HashFile]" + filePath, e);
                    ExAlert.GetInstance().ShowAlert("文件计算失败!", FrmMain.GetInstance());
                    return;
                }




                // Doc.getDocType supplies the extension without the dot. ".txt" files open in the
                // application's own text window on the UI thread and the method returns there, so
                // text files get no marker, session record or listener from this method.
                String extns = "." + Doc.getDocType(filePath); //打开文件的扩展名
                var tsFilePath = string.Empty;
                try
                {
                 
                    if (extns.Equals(".txt"))
                    {
                        FrmMain.GetInstance().Invoke(new MethodInvoker(delegate ()
                        {
                            FrmMain.GetInstance().openTxtFile(_fileInfo.DirectoryName + "\\" + _fileInfo.Name, joFileInfo, userData);
                        }));
                        return;
                    }
                    else
                    {
                        // Other types open with their associated program. A launch failure is
                        // swallowed, and the marker, session and listener are still set up.
                        Process.Start(_fileInfo.FullName);  //启用系统程序打开文件
                    }
                }
                catch (Exception) { }

                //特殊文件存在时:工作中文件不刷新（用户可能正在编辑，没有保存，若刷新可能会刷新文档状态，状态也会变化）
                try
                {
                    // The marker is written here only when none existed, so a later open does not
                    // overwrite the first baseline. A write failure warns and stops before the
                    // session is recorded.
                    if (!hasspcialmodifyFlag)
                    {
                        Alphaleonis.Win32.Filesystem.File.WriteAllText(specialModifyFileFolder, joFileInfo.ToString(), Encoding.UTF8);
                    }

                }
                catch (Exception)
                {
                    FrmAlert.ShowWarning(FrmMain.GetInstance(), "内部错误，请重试！");

                    return;
                }

                // Fixed order of the session record: project id, file id, user id, lock status,
                // local path.
                String[] parasJson = new String[5]
                            {
                                projectId, // 平台的projectid  orgId所在的项目
                                cloud_file_id,  // 文件id//文件树时其实是传的docId
                                userData.userId,  // 用户id
                                lockStatus,
                                filePath //本地编辑与相关比较需要使用

                            };

                //添加正在修改的文件
                if (ModifyFileLifeDic.ContainsKey(key))
                {
                    // Removing and then adding replaces any record for the same key, so the latest
                    // open's path and lock status are kept.
                    object obj = null;
                    ModifyFileLifeDic.TryRemove(key, out obj);
                    ModifyFileLifeDic.TryAdd(key, parasJson);
                }
                else
                {
                    ModifyFileLifeDic.TryAdd(key, parasJson);
                }

                #region CefSharpWinForm比较

                // The listener receives the session key, the enriched file JSON, the path, the
                // user and the marker flag. It is registered with FileListenerManger, and
                // StartCheckModifyDocAsync is called as the last step.
                FileListener fileListener = new FileListener();
                fileListener.key = key;

                fileListener.joFileInfo = joFileInfo;
                fileListener.filepath = filePath;
                fileListener.UserData = userData;

                // A new FileInfo is built so the last write time used as the listener's baseline
                // is read after the download and launch.
                _fileInfo = new Alphaleonis.Win32.Filesystem.FileInfo(filePath);
                var outputFileTime = _fileInfo.LastWriteTime;
                fileListener.oldModifyTime = outputFileTime;

                fileListener.hasspcialmodifyFlag = hasspcialmodifyFlag;

                FileListenerManger.Instance.Add(fileListener);
                fileListener.StartCheckModifyDocAsync();
                #endregion

            }
            catch (Exception exc)
            {
                // Any other failure in the sequence is only logged, with no alert.
                PririVio.SeqNlog.Logger.Default.Error("[previewFiles]_openserverFile5 ：" + exc);
            }

        }

        private void OpenFileAndCheckModifyCrm(JObject modifyJsonObject, JObject joFileInfo, UserDataInfo userData)
        {
            JObject jsonFileInfoFinat = new JObject();
            // CRM variant of OpenFileAndCheckModify. The request must carry crmId and crmType, the
            // version number comes from the server record, and the project id comes from the
            // request and is added to the file JSON. The local file sits directly in the unique
            // folder with no version subfolder, so every version uses the same path, and the
            // backup step keeps the previous copy. Progress is posted through ProgressAsyncToJs.
            string crmid = modifyJsonObject.GetValue("crmId").ToString();
            string crmType = modifyJsonObject.GetValue("crmType").ToString();
            string cloud_file_id = joFileInfo.GetValue("id").ToString(); //文件树时其实返回的是代表文档的docId
            string docName = joFileInfo.GetValue("docName").ToString();//记住扩展名。（此处用的：记住扩展名。作为存储文件之文件名）
            string size = joFileInfo.GetValue("docSize").ToString();
            string rev = modifyJsonObject.GetValue("rfsId").ToString(); //在线预览专用字段
            string hashcode = joFileInfo.GetValue("docHashcode").ToString();//文件的hashCode
            string docVersionNumber = joFileInfo.GetValue("docVersionNumber").ToString(); // 文档的版本号
            string doc_id = modifyJsonObject.GetValue("docId").ToString(); // 文档的docId
            string orgId = userData.orgId;

            //以前存储在cookie中的预览变量，以前平台直接返回
            string source = joFileInfo.GetValue("source").ToString();
            string sourceName = joFileInfo.GetValue("sourceName").ToString();
            string projectName = joFileInfo.GetValue("projectName").ToString();
            string projectId = modifyJsonObject.GetValue("projectId").ToString();
  

            string lockStatus = joFileInfo.GetValue("lockStatus").ToString();

            //js从而以后字段传过去直接返回。就不需要加载状态了。
            joFileInfo.Remove("orgId");
            joFileInfo.Add("orgId", orgId);
            joFileInfo.Remove("userId");
            joFileInfo.Add("userId", userData.userId);
            joFileInfo.Add("projectId", projectId);
           

            #region cefsharp.winform回调中的修改时间等
            string key = orgId + "-" + projectId + "-" + cloud_file_id + "-" + doc_id;
            #endregion

            bool isItNeedLocalPath = true;
            String tempDir = string.Empty;
            string folder = "";
            string filePath = "";
            string specialModifyFileFolder = string.Empty;
            string _docOrOnlyKeyFileName = string.Empty;
            string contentModifyFlagFold = string.Empty; //包含特殊标记文件的文件夹路径
            try
            {
                String _docRootPath = Global.getBufferPath(ConstOperation.file + "\\" + ConstOperation.content);

                String parentId = joFileInfo.GetValue("parentId").ToString(); //父文件夹id

                _docOrOnlyKeyFileName = GetModifyUniqueFolderName(Global.loginout.data.userinfo.crmId, userData.userId, orgId, projectId, doc_id);

                specialModifyFileFolder = _docOrOnlyKeyFileName + spcialmodifyFlag;

                string uniquePathStr = new StringBuilder().Append(_docRootPath).Append("\\").Append(_docOrOnlyKeyFileName).ToString();
                bool isExists = Alphaleonis.Win32.Filesystem.Directory.Exists(uniquePathStr);
                if (!isExists)
                {
                    Alphaleonis.Win32.Filesystem.Directory.CreateDirectory(uniquePathStr);             // 创建单一文件唯一文件夹
                }

                filePath = parseEditFileName(_docOrOnlyKeyFileName , docName);

                contentModifyFlagFold = Global.getBufferPath(ConstOperation.file + "\\" + ConstOperation.content + "\\" + ConstOperation.content_modifyFlagFold);

                if (!Alphaleonis.Win32.Filesystem.Directory.Exists(contentModifyFlagFold))
                {
                    Alphaleonis.Win32.Filesystem.Directory.CreateDirectory(contentModifyFlagFold);
                }


                specialModifyFileFolder = Alphaleonis.Win32.Filesystem.Path.Combine(Global.getBufferPath(ConstOperation.file + "\\" + ConstOperation.content + "\\" + ConstOperation.content_modifyFlagFold), specialModifyFileFolder);


                if (ToolUtils.IsPathTooLong(docName))
                {
                    ExAlert.GetInstance().ShowAlert("路径名或文件名长度大于系统限制,请选择其它路径", FrmMain.GetInstance());
                }

                //******存在：存在则不下载，直接打开***********
                if (Alphaleonis.Win32.Filesystem.File.Exists(specialModifyFileFolder))
                {
                    //特殊路径更改成工作路径
                    hasspcialmodifyFlag = true;
                }
                else
                {
                    hasspcialmodifyFlag = false;
                }

                if (!Alphaleonis.Win32.Filesystem.File.Exists(filePath))
                {
                    isItNeedLocalPath = true;
                }

                try
                {
                    //文档保存后文件发生变化，每次保存需要重start一次
                    if (Alphaleonis.Win32.Filesystem.File.Exists(filePath) && !hasspcialmodifyFlag)
                    {
                        Alphaleonis.Win32.Filesystem.FileInfo fi = new Alphaleonis.Win32.Filesystem.FileInfo(filePath);
                        //获取时间
                        String time = fi.LastWriteTime.ToString("yyyyMMddHHmmss");
                        string outputFileName = fi.DirectoryName + "\\副本" + time + "_" + fi.Name;
                        Alphaleonis.Win32.Filesystem.FileInfo outputFile = new Alphaleonis.Win32.Filesystem.FileInfo(outputFileName);
                        if (!outputFile.Exists)
                        {
                            PririVio.SeqNlog.Logger.Default.Info("文件备份：" + outputFileName);
                            fi.CopyTo(outputFileName);
                        }
                    }
                }
                catch (Exception e)
                {
                    PririVio.SeqNlog.Logger.Default.Info("文件备份失败，请修改云端文件名称：", e);
                    ExAlert.GetInstance().ShowAlert("文件备份失败!", FrmMain.GetInstance());
                }


                Alphaleonis.Win32.Filesystem.FileInfo _fileInfo = new Alphaleonis.Win32.Filesystem.FileInfo(filePath);

                if (isItNeedLocalPath && !hasspcialmodifyFlag)
                {
                    //磁盘空间大小判断
                    if (!checkDiskIsOK(size, filePath, FrmMain.GetInstance()))
                    {
                        PririVio.SeqNlog.Logger.Default.Info("磁盘空间不够 checkDiskIsOK");
                        return;
                    }

                    // crmType is passed to ShowProcess in this flow only; the other fields match
                    // the project opener.
                    ShowProcessModel spm = new ShowProcessModel
                    {
                        crmType= crmType,
                        orgid = orgId,
                        source = source,
                        proj_id = projectId,
                        file_id = cloud_file_id,
                        rev = rev,
                        filePath = filePath,
                        size = size,
                        doc_id = doc_id,
                        doc_name = docName,
                        OperateType = OperateType.OpenFile
                    }; //使用进度条并下载                
                    ShowProcess sp = new ShowProcess(spm);
                    sp.UserData = userData;
                    try
                    {
                        ProgressAsyncToJs progressAsyncToJs = new ProgressAsyncToJs(DateTime.Now);
                        // CRM progress reports use DownTransLayerSource.CrmDoc instead of source
                        // plus one, and they carry the crmId and crmType captured from the
                        // request.
                        sp.onReportInfo += delegate (ShowProcessResult r)
                        {

                            ProgressAsyncToJsModel progressAsyncToJsModel = new ProgressAsyncToJsModel();
                            progressAsyncToJsModel.orgId = orgId;
                            progressAsyncToJsModel.projectId = projectId;
                            progressAsyncToJsModel.cloud_file_id = cloud_file_id;

                            progressAsyncToJsModel.Message = r.Message;
                            progressAsyncToJsModel.Progress = r.Progress;
                            progressAsyncToJsModel.IsCompleted = r.IsCompleted;
                            progressAsyncToJsModel.ProgressType = ((int)DownTransLayerSource.CrmDoc);
                            progressAsyncToJsModel.DateTimeNow = DateTime.Now;
                            progressAsyncToJsModel.IsNetError = r.IsNetError;
                            progressAsyncToJsModel.OpenType = (int)OpenType.updateOpen;
                            progressAsyncToJsModel.CrmID = crmid;
                            progressAsyncToJsModel.CrmType = crmType;
                            progressAsyncToJs.ProgressAsyncSend(progressAsyncToJsModel);
                        };
                        sp.Start();
                    }
                    catch (Exception exc)
                    {
                        PririVio.SeqNlog.Logger.Default.Error("[previewFiles]_openserverFile3 ：" + exc);
                    }

                    if (sp.IsCancel || !string.IsNullOrEmpty(sp.Result.ErrorMessage))
                    {
                        try
                        {
                            Alphaleonis.Win32.Filesystem.File.Delete(filePath);            //被取消时，删除下载的文件
                        }
                        catch (Exception e)
                        {
                            PririVio.SeqNlog.Logger.Default.Error("[previewFiles]_openserverFile4：" + e);
                        }
                        return;
                    }
                }

                //下载文件成功
                if (!Alphaleonis.Win32.Filesystem.File.Exists(filePath))
                {
                    ExAlert.GetInstance().ShowAlert("文件下载失败!", FrmMain.GetInstance());

                    return;
                }

                try
                {

                    if (hasspcialmodifyFlag) //比较少，使用也不频繁
                    {
                        string fileStr = Alphaleonis.Win32.Filesystem.File.ReadAllText(specialModifyFileFolder, Encoding.UTF8);

                        JObject jsonFileInfo = null;
                        string hash = null;
                        string localFirstModifyTime = null;
                        try
                        {
                            jsonFileInfo = ToolUtils.getJsonObj(fileStr);
                            hash = jsonFileInfo["docHashcode"].ToString();
                            localFirstModifyTime = jsonFileInfo["localFirstModifyTime"].ToString();
                        }
                        catch (Exception e)
                        {
                            PririVio.SeqNlog.Logger.Default.Error("获取本地文件参数失败", e);
                            ExAlert.GetInstance().ShowAlert("获取本地文件参数失败!", FrmMain.GetInstance());
                            return;
                        }
                        joFileInfo.Remove("docHashcode");
                        joFileInfo.Add("docHashcode", hash);
                        joFileInfo.Remove("localFirstModifyTime");
                        joFileInfo.Add("localFirstModifyTime", localFirstModifyTime);

                    }
                    else
                    {
                        String hash = HashFileUtil.HashFile(filePath, HashFileUtil.Md5Type);
                        joFileInfo.Remove("docHashcode");
                        joFileInfo.Add("docHashcode", hash);

                        Alphaleonis.Win32.Filesystem.FileInfo _finalFileInfo = new Alphaleonis.Win32.Filesystem.FileInfo(filePath);
                        _finalFileInfo.Refresh();
                        var _st = _finalFileInfo.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
                        joFileInfo.Remove("localFirstModifyTime");
                        joFileInfo.Add("localFirstModifyTime", _st);
                    }
                }
                catch (Exception e)
                {
                    PririVio.SeqNlog.Logger.Default.Error("[OpenFileAndCheckModify HashFile]" + filePath, e);
                    ExAlert.GetInstance().ShowAlert("文件计算失败!", FrmMain.GetInstance());
                    return;
                }




                String extns = "." + Doc.getDocType(filePath); //打开文件的扩展名
                var tsFilePath = string.Empty;
                try
                {

                    if (extns.Equals(".txt"))
                    {
                        FrmMain.GetInstance().Invoke(new MethodInvoker(delegate ()
                        {
                            FrmMain.GetInstance().openTxtFile(_fileInfo.DirectoryName + "\\" + _fileInfo.Name, joFileInfo, userData);
                        }));
                        return;
                    }
                    else
                    {
                        Process.Start(_fileInfo.FullName);  //启用系统程序打开文件
                    }
                }
                catch (Exception) { }

                //特殊文件存在时:工作中文件不刷新（用户可能正在编辑，没有保存，若刷新可能会刷新文档状态，状态也会变化）
                try
                {
                    if (!hasspcialmodifyFlag)
                    {
                        Alphaleonis.Win32.Filesystem.File.WriteAllText(specialModifyFileFolder, joFileInfo.ToString(), Encoding.UTF8);
                    }

                }
                catch (Exception)
                {
                    FrmAlert.ShowWarning(FrmMain.GetInstance(), "内部错误，请重试！");

                    return;
                }

                String[] parasJson = new String[5]
                            {
                                projectId, // 平台的projectid  orgId所在的项目
                                cloud_file_id,  // 文件id//文件树时其实是传的docId
                                userData.userId,  // 用户id
                                lockStatus,
                                filePath //本地编辑与相关比较需要使用

                            };

                //添加正在修改的文件
                if (ModifyFileLifeDic.ContainsKey(key))
                {
                    object obj = null;
                    ModifyFileLifeDic.TryRemove(key, out obj);
                    ModifyFileLifeDic.TryAdd(key, parasJson);
                }
                else
                {
                    ModifyFileLifeDic.TryAdd(key, parasJson);
                }

                #region CefSharpWinForm比较

                FileListener fileListener = new FileListener();
                fileListener.key = key;

                fileListener.joFileInfo = joFileInfo;
                fileListener.filepath = filePath;
                fileListener.UserData = userData;

                _fileInfo = new Alphaleonis.Win32.Filesystem.FileInfo(filePath);
                var outputFileTime = _fileInfo.LastWriteTime;
                fileListener.oldModifyTime = outputFileTime;

                fileListener.hasspcialmodifyFlag = hasspcialmodifyFlag;

                FileListenerManger.Instance.Add(fileListener);
                fileListener.StartCheckModifyDocAsync();
                #endregion

            }
            catch (Exception exc)
            {
                PririVio.SeqNlog.Logger.Default.Error("[previewFiles]_openserverFile5 ：" + exc);
            }

        }

        /// <summary>
        /// 打开个人网盘的文件
        /// </summary>
        /// <param name="modifyJsonObject"></param>
        /// <param name="joFileInfo"></param>
        /// <param name="userData"></param>
        private void openserverFileToPersion(JObject modifyJsonObject, JObject joFileInfo, UserDataInfo userData)
        {
            // Personal drive opener. Since no server record was fetched, joFileInfo is built from
            // the request itself, mirroring the fields the project flow gets from the server.
            // projectName and sourceName are fixed to a constant label, and lockType is "0". It
            // then follows the same marker, backup, download and baseline steps, waits for the
            // launch, checks that the file is held open, and records the session in
            // ModifyFileLifeDicToPersion with a FileListenerPerson.
            JObject jsonFileInfoFinat = new JObject();
            //从服务器返回。文档信息信息
            string cloud_file_id = modifyJsonObject.GetValue("id").ToString(); //文件树时其实返回的是代表文档的docId
            string docName = modifyJsonObject.GetValue("docName").ToString();//记住扩展名。（此处用的：记住扩展名。作为存储文件之文件名）
            string size = modifyJsonObject.GetValue("docSize").ToString();
            string rev = modifyJsonObject.GetValue("rfsId").ToString(); //在线预览专用字段
            string docVersionNumber = modifyJsonObject.GetValue("versionNum").ToString(); // 文档的版本号
            //文档和文件hashCode问题
            string hashcode =string.Empty; //文件的hashCode
            // The hash may arrive under "hashcode" or "docHashcode". With only "docHashcode"
            // present that value is used, and with only "hashcode" present that one is used. With
            // both present hashcode stays empty, and with neither, ToString on null throws before
            // the try.
            if (modifyJsonObject.GetValue("hashcode") == null)
            {
                hashcode = modifyJsonObject.GetValue("docHashcode").ToString();
            }  
            if (modifyJsonObject.GetValue("docHashcode") == null)
            {
                hashcode = modifyJsonObject.GetValue("hashcode").ToString();
            }
            string rfsId = modifyJsonObject.GetValue("rfsId").ToString(); //个人网盘文件的id
            string doc_id = modifyJsonObject.GetValue("docId").ToString(); // 文档的docId
            string orgId = userData.orgId;

            //以前存储在cookie中的预览变量，以前平台直接返回
            string source = modifyJsonObject.GetValue("docSource").ToString();
            string projectId = modifyJsonObject["userdata"]["projectId"].ToString(); //为了正常的在线编辑
            string lockStatus = joFileInfo.GetValue("lockStatus").ToString();

            //js从而以后字段传过去直接返回。就不需要加载状态了。
            joFileInfo.Remove("orgId");
            joFileInfo.Add("orgId", orgId);
            joFileInfo.Remove("userId");
            joFileInfo.Add("userId", userData.userId);
            // joFileInfo arrives holding only lockStatus, so these Add calls do not collide. The
            // request keys "updateTime", "docType", "docSuffix", "parentId" and "filePath" must
            // all be present, or ToString on null throws before the try.
            joFileInfo.Add("projectId", projectId); //因为个人网盘没有passObjMap中添加故手动添加
            #region 个人网盘相关的和java端保持一致
            joFileInfo.Add("id", cloud_file_id);//手动添加
            joFileInfo.Add("updateTime", modifyJsonObject.GetValue("updateTime").ToString());
            joFileInfo.Add("docType", modifyJsonObject.GetValue("docType").ToString());
            joFileInfo.Add("docHashcode", hashcode);
            joFileInfo.Add("projectName", "个人网盘");
            joFileInfo.Add("docId", doc_id);
            joFileInfo.Add("sourceName", "个人网盘");
            joFileInfo.Add("paperFlag", "false");
            joFileInfo.Add("docName", docName);
            joFileInfo.Add("docSource", modifyJsonObject.GetValue("docSource").ToString());
            joFileInfo.Add("type", modifyJsonObject.GetValue("docSuffix").ToString());
            joFileInfo.Add("parentId", modifyJsonObject.GetValue("parentId").ToString());
            // The source number is taken from "docSource", not "source". It is stored under both
            // keys here and parsed again below for the DownPath lookup.
            joFileInfo.Add("source", modifyJsonObject.GetValue("docSource").ToString());
            joFileInfo.Add("filePath", modifyJsonObject.GetValue("filePath").ToString());
            joFileInfo.Add("lockType", "0"); //个人网盘文件的lockType为0，即可编辑状态
            joFileInfo.Add("versionNum", docVersionNumber); //个人网盘文件的当前版本号
            #endregion

            #region cefsharp.winform回调中的修改时间等
            // Same key shape as the project flow, with the project id taken from userdata.
            string key = orgId + "-" + projectId + "-" + cloud_file_id + "-" + doc_id;
            #endregion

            bool isItNeedLocalPath = true;
            String tempDir = string.Empty;
            string folder = "";
            string filePath = "";
            string specialModifyFileFolder = string.Empty;
            string _docOrOnlyKeyFileName = string.Empty;
            string contentModifyFlagFold = string.Empty; //包含特殊标记文件的文件夹路径
            try
            {
                String _docRootPath = Global.getBufferPath(ConstOperation.file + "\\" + ConstOperation.content);
                String parentId = modifyJsonObject.GetValue("parentId").ToString(); //父文件夹id
                _docOrOnlyKeyFileName = GetModifyUniqueFolderName(Global.loginout.data.userinfo.crmId, userData.userId, orgId, projectId, doc_id);
                specialModifyFileFolder = _docOrOnlyKeyFileName + spcialmodifyFlag;

                string uniquePathStr = new StringBuilder().Append(_docRootPath).Append("\\").Append(_docOrOnlyKeyFileName).ToString();
                bool isExists = Alphaleonis.Win32.Filesystem.Directory.Exists(uniquePathStr);
                if (!isExists)
                {
                    Alphaleonis.Win32.Filesystem.Directory.CreateDirectory(uniquePathStr);             // 创建单一文件唯一文件夹
                }

                // Includes the version subfolder as in the project opener, for example
                // "7-u1-o2-p3-d4\3" followed by the prefix and the name.
                filePath = parseEditFileName(_docOrOnlyKeyFileName + "\\"+ docVersionNumber, docName);
               
                contentModifyFlagFold = Global.getBufferPath(ConstOperation.file + "\\" + ConstOperation.content + "\\" + ConstOperation.content_modifyFlagFold);

                if (!Alphaleonis.Win32.Filesystem.Directory.Exists(contentModifyFlagFold))
                {
                    Alphaleonis.Win32.Filesystem.Directory.CreateDirectory(contentModifyFlagFold);
                }


                specialModifyFileFolder = Alphaleonis.Win32.Filesystem.Path.Combine(Global.getBufferPath(ConstOperation.file + "\\" + ConstOperation.content + "\\" + ConstOperation.content_modifyFlagFold), specialModifyFileFolder);


                if (ToolUtils.IsPathTooLong(docName))
                {
                    ExAlert.GetInstance().ShowAlert("路径名或文件名长度大于系统限制,请选择其它路径", FrmMain.GetInstance());
                }

                //******存在：存在则不下载，直接打开***********
                if (Alphaleonis.Win32.Filesystem.File.Exists(specialModifyFileFolder))
                {
                    //特殊路径更改成工作路径
                    hasspcialmodifyFlag = true;
                }
                else
                {
                    hasspcialmodifyFlag = false;
                }

                if (!Alphaleonis.Win32.Filesystem.File.Exists(filePath))
                {
                    isItNeedLocalPath = true;
                }

                try
                {
                    //文档保存后文件发生变化，每次保存需要重start一次
                    if (Alphaleonis.Win32.Filesystem.File.Exists(filePath) && !hasspcialmodifyFlag)
                    {
                        Alphaleonis.Win32.Filesystem.FileInfo fi = new Alphaleonis.Win32.Filesystem.FileInfo(filePath);
                        //获取时间
                        String time = fi.LastWriteTime.ToString("yyyyMMddHHmmss");
                        string outputFileName = fi.DirectoryName + "\\副本" + time + "_" + fi.Name;
                        Alphaleonis.Win32.Filesystem.FileInfo outputFile = new Alphaleonis.Win32.Filesystem.FileInfo(outputFileName);
                        if (!outputFile.Exists)
                        {
                            PririVio.SeqNlog.Logger.Default.Info("文件备份：" + outputFileName);
                            fi.CopyTo(outputFileName);
                        }
                    }
                }
                catch (Exception e)
                {
                    PririVio.SeqNlog.Logger.Default.Error("文件备份失败，请修改云端文件名称：", e);
                    ExAlert.GetInstance().ShowAlert("文件备份失败!", FrmMain.GetInstance());
                }

                // The rfsId and the parsed docSource are looked up again to get the DownPath used
                // as the download source path. This lookup runs even when a marker makes the
                // download unnecessary.
                var fileinfoentity = new FileInfoCheck(rfsId, int.Parse(source), userData);
                var fileport = fileinfoentity.DownPath;

                if (isItNeedLocalPath && !hasspcialmodifyFlag)
                {
                    //磁盘空间大小判断
                    if (!checkDiskIsOK(size, filePath, FrmMain.GetInstance()))
                    {
                        PririVio.SeqNlog.Logger.Default.Info("磁盘空间不够 checkDiskIsOK");
                        return;
                    }

                    ShowProcessModel spm = new ShowProcessModel
                    {
                        orgid = orgId,
                        path= fileport,
                        source = source,
                        proj_id = projectId,
                        file_id = cloud_file_id,
                        rev = rev,
                        filePath = filePath,
                        size = size,
                        doc_id = doc_id,
                        doc_name = docName,
                        OperateType = OperateType.OpenFile
                    }; //使用进度条并下载                
                    ShowProcess sp = new ShowProcess(spm);
                    sp.UserData = userData;
                    try
                    {
                        ProgressAsyncToJs progressAsyncToJs = new ProgressAsyncToJs(DateTime.Now);
                        sp.onReportInfo += delegate (ShowProcessResult r)
                        {

                            ProgressAsyncToJsModel progressAsyncToJsModel = new ProgressAsyncToJsModel();
                            progressAsyncToJsModel.orgId = orgId;
                            progressAsyncToJsModel.projectId = projectId;
                            progressAsyncToJsModel.cloud_file_id = cloud_file_id;                          

                            progressAsyncToJsModel.Message = r.Message;
                            progressAsyncToJsModel.Progress = r.Progress;
                            progressAsyncToJsModel.IsCompleted = r.IsCompleted;
                           
                            // Progress in this flow is reported as PersonalPan with
                            // OpenType.updateOpen through ProgressAsyncToJs.
                            progressAsyncToJsModel.ProgressType = (int)DownTransLayerSource.PersonalPan;
                            progressAsyncToJsModel.DateTimeNow = DateTime.Now;
                            progressAsyncToJsModel.IsNetError = r.IsNetError;
                            progressAsyncToJsModel.OpenType = (int)OpenType.updateOpen;
                            progressAsyncToJs.ProgressAsyncSend(progressAsyncToJsModel);
                        };
                        sp.Start();
                    }
                    catch (Exception exc)
                    {
                        PririVio.SeqNlog.Logger.Default.Error("[previewFiles]_openserverFile3 ：" + exc);
                    }

                    if (sp.IsCancel || !string.IsNullOrEmpty(sp.Result.ErrorMessage))
                    {
                        try
                        {
                            Alphaleonis.Win32.Filesystem.File.Delete(filePath);            //被取消时，删除下载的文件
                        }
                        catch (Exception e)
                        {
                            PririVio.SeqNlog.Logger.Default.Error("[previewFiles]_openserverFile4：" + e);
                        }
                        return;
                    }
                }

                //下载文件成功
                if (!Alphaleonis.Win32.Filesystem.File.Exists(filePath))
                {
                    ExAlert.GetInstance().ShowAlert("文件下载失败!", FrmMain.GetInstance());

                    return;
                }

                try
                {

                    if (hasspcialmodifyFlag) //比较少，使用也不频繁
                    {
                        string fileStr = Alphaleonis.Win32.Filesystem.File.ReadAllText(specialModifyFileFolder, Encoding.UTF8);

                        JObject jsonFileInfo = null;
                        string hash = null;
                        string localFirstModifyTime = null;
                        try
                        {
                            jsonFileInfo = ToolUtils.getJsonObj(fileStr);
                            hash = jsonFileInfo["docHashcode"].ToString();
                            localFirstModifyTime = jsonFileInfo["localFirstModifyTime"].ToString();
                        }
                        catch (Exception e)
                        {
                            PririVio.SeqNlog.Logger.Default.Error("获取本地文件参数失败", e);
                            ExAlert.GetInstance().ShowAlert("获取本地文件参数失败!", FrmMain.GetInstance());
                            return;
                        }
                        joFileInfo.Remove("docHashcode");
                        joFileInfo.Add("docHashcode", hash);
                        joFileInfo.Remove("localFirstModifyTime");
                        joFileInfo.Add("localFirstModifyTime", localFirstModifyTime);

                    }
                    else
                    {
                        String hash = HashFileUtil.HashFile(filePath, HashFileUtil.Md5Type);
                        joFileInfo.Remove("docHashcode");
                        joFileInfo.Add("docHashcode", hash);

                        Alphaleonis.Win32.Filesystem.FileInfo _finalFileInfo = new Alphaleonis.Win32.Filesystem.FileInfo(filePath);
                        _finalFileInfo.Refresh();
                        var _st = _finalFileInfo.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
                        joFileInfo.Remove("localFirstModifyTime");
                        joFileInfo.Add("localFirstModifyTime", _st);
                    }
                }
                catch (Exception e)
                {
                    PririVio.SeqNlog.Logger.Default.Error("[OpenFileAndCheckModify HashFile]" + filePath, e);
                    ExAlert.GetInstance().ShowAlert("文件计算失败!", FrmMain.GetInstance());
                    return;
                }




                String extns = "." + Doc.getDocType(filePath); //打开文件的扩展名
                string editfilename = string.Empty;
                var localWinFileObj = new Alphaleonis.Win32.Filesystem.FileInfo(filePath);
                // Text files go to the built-in editor and return before the marker is written, as
                // in the other openers.
                if (extns.Equals(".txt"))
                {
                    FrmMain.GetInstance().Invoke(new MethodInvoker(delegate ()
                    {
                        FrmMain.GetInstance().openTxtFile(localWinFileObj.DirectoryName + "\\" + localWinFileObj.Name, joFileInfo, userData);
                    }));
                    return;
                }

                // OpenFile starts the program and then delays 1500 ms. Wait blocks the calling
                // thread for that time, so the lock check below runs after the editor has had a
                // chance to open the file. An exception from starting the process surfaces from
                // Wait as an AggregateException and is caught by the outer handler.
                var openedtask = OpenFile(localWinFileObj); //启用系统程序打开文件

                openedtask.Wait();
                // Registers a continuation on the finished task that only writes a debug log.
                openedtask.GetAwaiter().OnCompleted(()=> {
                    PririVio.SeqNlog.Logger.Default.Debug("[本地编辑]个人网盘打开文件完成" + localWinFileObj.FullName);
                });

                //特殊文件存在时:工作中文件不刷新（用户可能正在编辑，没有保存，若刷新可能会刷新文档状态，状态也会变化）
                try
                {
                    if (!hasspcialmodifyFlag)
                    {
                        Alphaleonis.Win32.Filesystem.File.WriteAllText(specialModifyFileFolder, joFileInfo.ToString(), Encoding.UTF8);
                    }

                }
                catch (Exception)
                {
                    FrmAlert.ShowWarning(FrmMain.GetInstance(), "内部错误，请重试！");

                    return;
                }

                //执行到这里，文件被打开后，才执行下面的代码
                var isWpsOpened = Doc.localFileIsLocked(filePath, DateTime.Now);
                // Doc.localFileIsLocked reports whether the file is held open. When it is not, the
                // user is told to download and upload by hand, and no session or listener is
                // created. The marker has already been written at this point, so the next open of
                // this document takes the marker branch.
                if (!isWpsOpened)
                {
                    PririVio.SeqNlog.Logger.Default.Info("[previewFiles]_openserverFile NoLock 文件没有被锁定 ：" + filePath);
                    FrmAlert.ShowWarning(FrmMain.GetInstance(), "文件无法锁定，请下载编辑或另存为，手动上传！");
                    return;
                }

                String[] parasJson = new String[5]
                            {
                                projectId, // 平台的projectid  orgId所在的项目
                                cloud_file_id,  // 文件id//文件树时其实是传的docId
                                userData.userId,  // 用户id
                                lockStatus,
                                filePath //本地编辑与相关比较需要使用

                            };

                //添加正在修改的文件
                if (ModifyFileLifeDicToPersion.ContainsKey(key))
                {
                    // Personal sessions go into their own dictionary, with the same
                    // replace-on-reopen behavior as the project sessions.
                    object obj = null;
                    ModifyFileLifeDicToPersion.TryRemove(key, out obj);
                    ModifyFileLifeDicToPersion.TryAdd(key, parasJson);
                }
                else
                {
                    ModifyFileLifeDicToPersion.TryAdd(key, parasJson);
                }

                #region CefSharpWinForm比较

                // Set up like the project listener but with FileListenerPerson, and it is not
                // added to FileListenerManger. StartCheckModifyDoc returns a task, and Wait blocks
                // this thread until that task ends; a second continuation on the open task then
                // logs completion.
                FileListenerPerson fileListener = new FileListenerPerson();
                fileListener.key = key;

                fileListener.joFileInfo = joFileInfo;
                fileListener.filepath = filePath;
                fileListener.UserData = userData;

                localWinFileObj = new Alphaleonis.Win32.Filesystem.FileInfo(filePath);
                var outputFileTime = localWinFileObj.LastWriteTime;
                fileListener.oldModifyTime = outputFileTime;

                fileListener.hasspcialmodifyFlag = hasspcialmodifyFlag;

                var xc = fileListener.StartCheckModifyDoc();

                xc.Wait();

                openedtask.GetAwaiter().OnCompleted(() => {
                    PririVio.SeqNlog.Logger.Default.Debug("[本地编辑]个人网盘编辑完成" + localWinFileObj.FullName);
                });

                #endregion

            }
            catch (Exception exc)
            {
                PririVio.SeqNlog.Logger.Default.Error("[previewFiles]_openserverFile5 ：" + exc);
            }

        }

        /// <summary>
        /// 个人网盘在线编辑（打开WPS）被WPS“安全策略”提示弹窗遮挡，导致FileInfo的Lock始终为false的问题处理措施
        /// ► 启动系统程序打开文件后等待一段缓冲时间，再做验证处理
        /// </summary>
        /// <param name="fi"></param>
        /// <returns></returns>
        private async Task OpenFile(Alphaleonis.Win32.Filesystem.FileInfo fi)
        {

            // Only FileName is set before Start. The returned task finishes 1500 ms after Start
            // returns, and an exception from Start is captured in the task instead of being thrown
            // straight to the caller.
            System.Diagnostics.Process p = new System.Diagnostics.Process();

            p.StartInfo.FileName = fi.FullName;

            p.Start();

            await Task.Delay(1500); //设置缓冲时间，然后做验证处理

        }

        /// <summary>
        /// Checks whether the disk holding diskName can take the download. size is parsed as a
        /// number, and above 4194304 (4 × 1024 × 1024) the requirement is doubled. For "10000000"
        /// free space must reach 20000000; for "1000000" it must reach 1000000. It returns false
        /// only when free space is lower, and any exception, such as an unparsable size, returns
        /// true so the open proceeds.
        /// </summary>
        public bool checkDiskIsOK(String size, String diskName, Form from)
        {
            try
            {
                double freeSpace = ToolUtils.getFreeSpace(diskName);
                double _size = Double.Parse(size);
                if (_size > 4194304.0)//4M
                {
                    _size *= 2;
                }
                if (freeSpace < _size)
                {
                    FrmAlert.ShowWarning(from, "本地存储空间不足，无法打开文件，请清理磁盘空间后再试！");
                    return false;
                }
                return true;
            }
            catch (Exception) { }
            return true;
        }

        /// <summary>
        /// True when Image.FromFile can load the file. A missing file, an unsupported format or any
        /// other exception gives false.
        /// </summary>
        public bool IsImage(String path)
        {
            try
            {
                Image im = Image.FromFile(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


    }


}
