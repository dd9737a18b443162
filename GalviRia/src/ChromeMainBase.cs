/*
 * Bridges calls from the embedded web front end into the desktop client. Each public method takes
 * the page's string argument, usually JSON, and deserializes it into an argument model. It then
 * hands the work to the main form singleton, the transmission service, an OnlineBrowser or an
 * external process. The three upload entry points set their own bool flag before the work and
 * clear it in finally, so a call that arrives while the previous one of the same kind is running
 * is dropped. Drag and paste flows store the parsed drop model in the shared Global.dropModel
 * before acting on it. Many handlers catch and log exceptions, and a few return values to the page
 * as already resolved JsPromise objects.
 */
using CefSharp;
using Dapper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalviRia.Common;
using GalviRia.Common.RequestArgs.outputArgs;
using GalviRia.Extend.CEF;
using GalviRia.Forms;
using GalviRia.Module.fileinfo;
using GalviRia.Module.filetrans;
using GalviRia.Module.filetrans.ActiveUnlock;
using GalviRia.Module.filetrans.FileDowload;
using GalviRia.Module.filetrans.FileDownload;
using GalviRia.Module.login;
using GalviRia.Module.onlinebrowser;
using GalviRia.Properties;
using GalviRia.Util;
using PririVio.Common;
using PririVio.Enums;
using PririVio.Model;
using PririVio.Model.XBRLModel;
using PririVio.SeqNlog;
using PririVio.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using GalviRia.Extend.ClipboardExt;
using GalviRia.model.filetrans;
using GalviRia.UC;
using File = System.IO.File;
using Path = System.IO.Path;

namespace GalviRia
{
    /// <summary>
    /// The only state this class keeps is its three upload guard flags; everything else is read
    /// from or written to Global, ConstOperation or singletons.
    /// </summary>
    public class ChromeMainBase: CEFBase
    {

        #region 批量上传新版本

        /// <summary>
        /// Guard for CS_Main_UploadNewVersionDoc. It is true only while a new-version upload is
        /// being handed to the main form, and as an instance field it only blocks repeat calls on
        /// this object.
        /// </summary>
        private bool CS_Main_batchUploadNewversion = false;

        /// <summary>
        /// 前端上传新版本文件
        /// </summary>
        /// <param name="str"></param>
        public void CS_Main_UploadNewVersionDoc(string str)
        {
            // A call that arrives while the flag is set does nothing at all and sends no message
            // to the page; the request is simply dropped.
            if (CS_Main_batchUploadNewversion)
            {
            }
            else
            {

                try
                {
                    // The flag is set before deserializing, so even a malformed payload passes
                    // through finally, which always clears it.
                    CS_Main_batchUploadNewversion = true;
                    string jsonStr = str;
                    // The payload is not checked for null here; a JSON error lands in the catch
                    // and is only logged.
                    UploadNewVersionFileArgs context = JsonConvert.DeserializeObject<UploadNewVersionFileArgs>(jsonStr);
                    var frm = FrmMain.GetInstance();
                    frm.UploadNewVersionFile(context);
                } catch(Exception ex)
                {
                    Logger.Default.Error(ex.Message, ex);
                }
                finally
                {
                    CS_Main_batchUploadNewversion = false;

                }
            }

        }

        #endregion

        #region 前端批量上传

        //文件刚拖进来前端调用C#上传

        private bool CS_Main_batchUploadRunning = false;

        /// <summary>
        /// 前端批量上传文件
        /// </summary>
        /// <param name="str"></param>
        public void CS_Main_batchUpload(string str)
        {
            // Same drop-while-busy guard as the new-version upload, but with its own flag, so a
            // batch upload and a new-version upload can run at the same time.
            if (CS_Main_batchUploadRunning)
            {
            }
            else
            {
                try
                {
                    CS_Main_batchUploadRunning = true;
                    string jsonStr = str;
                    // Json.NET ignores unknown fields by default, so extra properties from the
                    // page do not cause an error.
                    UploadFrontEndFileArgs context = JsonConvert.DeserializeObject<UploadFrontEndFileArgs>(jsonStr);
                    var frm = FrmMain.GetInstance();
                    frm.UploadFilesOrFloders(context);

                }
                catch (System.Exception ex)
                {
                    // The method name is prefixed to the message so this entry can be told apart
                    // from the other upload handlers' log lines.
                    Logger.Default.Error("Method：CS_Main_batchUpload\r\n" + ex.Message, ex);
                }
                finally
                {
                    CS_Main_batchUploadRunning = false;
                }
            }
        }
        #endregion

        #region 前端单文本上传

        /// <summary>
        /// Guard for single-file uploads, cleared in finally like the other two flags.
        /// </summary>
        private bool CS_Main_UploadDocRunning = false;

        /// <summary>
        /// Single-file counterpart of CS_Main_batchUpload: same argument model and same
        /// drop-while-busy rule, but routed to the main form's UploadFile.
        /// </summary>
        public void CS_Main_UploadDoc(string str)
        {
            if (CS_Main_UploadDocRunning)
            {
            }
            else
            {
                try
                {
                    CS_Main_UploadDocRunning = true;
                    string jsonStr = str;
                    UploadFrontEndFileArgs context = JsonConvert.DeserializeObject<UploadFrontEndFileArgs>(jsonStr);
                    var frm = FrmMain.GetInstance();
                    frm.UploadFile(context);
                }
                catch (Exception ex)
                {
                    Logger.Default.Error(ex.Message, ex);
                }
                finally
                {
                    CS_Main_UploadDocRunning = false;
                }
            }
        }

        #endregion

        #region IM上传文件

        /// <summary>
        /// The chat string is not parsed and has no guard; it goes straight to
        /// UploadGlobalChatFiles, and any exception propagates to the caller.
        /// </summary>
        public void CS_Main_GlobalChatUploadFile(string webstr)
        {
            var frm = FrmMain.GetInstance();
            frm.UploadGlobalChatFiles(webstr);
        }

        #endregion

        #region 处理穿透面板覆盖到上面面板的问题
        /// <summary>
        /// Reacts to a drag entering a drop zone on the page. After a network check, it stores the
        /// drop model globally and shows the native drop panel over the rectangle the page
        /// reported.
        /// </summary>
        public void CS_Main_DragEnter(string obj)
        {
            try
            {
                DropModel ug = JsonConvert.DeserializeObject<DropModel>(obj);
                // A null model ends the call quietly.
                if (ug == null) return;
                Common.Precodition pre = new Common.Precodition();
                // When the local connection check fails, a tip is shown on the form chosen from
                // the org and project ids. The panel is not shown, and Global.dropModel keeps its
                // previous value.
                bool net = pre.LocalConnectionStatus();
                if (net == false)
                {
                    FrmMain.Instance.Value.csToFront_showTips("网络异常，请检查当前设备的网络设置", Global.GetCurrentForm(ug.userdata.orgId, ug.userdata.projectId));
                    return;
                }
                // Replaces any earlier drop model, so CS_Main_PasteUpload and other readers of
                // Global.dropModel see this drag's upload data.
                Global.dropModel = ug;
                // The panel is a WinForms control, so the changes are marshalled with Invoke onto
                // its owning thread; this call blocks until the lambda has run.
                FrmMain.GetInstance().dropPanel.Invoke(new Action(() =>
                {
                    // The rect values arrive as strings. A value that does not parse leaves 0, and
                    // the int casts truncate, so left "10.7" and width "200.9" become x 10 and
                    // width 200.
                    float.TryParse(ug.clientRect.left, out float x);
                    float.TryParse(ug.clientRect.top, out float y);
                    float.TryParse(ug.clientRect.width, out float width);
                    float.TryParse(ug.clientRect.height, out float height);
                    float dpiCoff = (float)FrmMain.GetInstance().GetDpiRatio();

                    FrmMain.GetInstance().dropPanel.Visible = true;
                    FrmMain.GetInstance().dropPanel.Location = new Point((int)x, (int)y);
                    FrmMain.GetInstance().dropPanel.Size = new Size((int)width, (int)height);
                    // Puts the panel above its sibling controls.
                    FrmMain.GetInstance().dropPanel.BringToFront();
                }));
            }
            catch (Exception ex)
            {
                //当前异常无影响，无需处理
            }
        }
        #endregion

        /// <summary>
        /// Handles a paste from the page. It first runs permission checks that depend on
        /// uploadData.docsource, then keeps the pasted paths that still exist on disk and starts an
        /// upload through TransmissionService.
        /// </summary>
        public void CS_Main_PasteUpload(string obj)
        {
            try
            {
                DropModel ug = JsonConvert.DeserializeObject<DropModel>(obj);
                if (ug == null) return;

                Global.dropModel = ug;

                // For docsource "0", uploads are refused on a search-result root or when press is
                // false. bool.Parse throws on any text other than true or false; the outer catch
                // swallows that, so such a paste does nothing.
                if (Global.dropModel.uploadData.docsource == "0")
                {
                    if (!string.IsNullOrEmpty(Global.dropModel.uploadData.isSearchRoot) && bool.Parse(Global.dropModel.uploadData.isSearchRoot))
                    {
                        ExAlert.GetInstance().ShowAlert("搜索结果页不允许上传", FrmMain.GetInstance());
                        return;
                    }
                    if (!Global.dropModel.press)
                    {
                        ExAlert.GetInstance().ShowAlert("当前无权限", FrmMain.GetInstance());
                        return;
                    }
                }

                // For docsource "1", a real parent directory (parentId neither empty nor "0") and
                // permission are both required.
                if (Global.dropModel.uploadData.docsource == "1")
                {
                    if (Global.dropModel.uploadData.parentId == "0" || string.IsNullOrEmpty(Global.dropModel.uploadData.parentId))
                    {
                        ExAlert.GetInstance().ShowAlert("左侧暂无目录，无法进行上传操作", FrmMain.GetInstance());
                        return;
                    }
                    if (!Global.dropModel.press)
                    {
                        ExAlert.GetInstance().ShowAlert("当前无权限", FrmMain.GetInstance());
                        return;
                    }
                    // When the stage is not checked, nothing is uploaded here. The clipboard paths
                    // are serialized to a JSON array such as ["C:\\a.docx"] and sent to the page's
                    // PC.pcDragStage handler, and the call ends.
                    if (!Global.dropModel.isCheckedStage)
                    {
                        List<string> filepath = ClipboardRecord.Instance.GetRecord().files.ToList<string>();

                        string files = JsonConvert.SerializeObject(filepath);
                        FrmMain.GetInstance().cw.addCSharpToJsEventHandler("PC.pcDragStage", new object[] { files });

                        return;
                    }

                }


                // Docsource "2" only needs permission. Any other docsource value skips every check
                // and goes straight to the upload.
                if (Global.dropModel.uploadData.docsource == "2")
                {
                    if (!Global.dropModel.press)
                    {
                        ExAlert.GetInstance().ShowAlert("当前无权限", FrmMain.GetInstance());
                        return;
                    }
                }


                try
                {
                    List<string> filepath = new List<string>();

                    if (!Global.dropModel.isCheckedStage && Global.dropModel.uploadData.docsource == "1")
                    {
                        filepath = Global.dropModel.filepath;
                    }
                    else
                    {
                        // ToList copies the record's files into a new list, so the filtering below
                        // leaves the record itself unchanged.
                        filepath = ClipboardRecord.Instance.GetRecord().files.ToList<string>();
                    }


                    if (filepath != null && filepath.Count() > 0)
                    {
                        // Keeps existing files, and existing directories that
                        // Tools.DirectIsCanRead accepts. If a.docx and a since-deleted gone.txt
                        // were copied, only a.docx remains.
                        filepath = filepath.Where(r => (Directory.Exists(r) && Tools.DirectIsCanRead(r)) || File.Exists(r)).ToList<string>();
                    }

                    // If no usable path is left, the method returns silently with no alert.
                    if (filepath == null || filepath.Count() == 0)
                    {
                        return;
                    }

                    TransmissionService upload = TransmissionService.GetInstance();
                    // The arguments are stored on the service singleton before UploadDragDrop is
                    // called with only the path list. ProjectId and UserId come from userdata when
                    // the page sent it, otherwise from uploadData.projId and the logged-in user's
                    // id.
                    upload.UploadFrontFileArgs = new UploadFrontEndFileArgs
                    {
                        ParentId = Global.dropModel.uploadData.parentId,
                        ProjectId = Global.dropModel.userdata == null ? Global.dropModel.uploadData.projId : Global.dropModel.userdata.projectId,
                        DocSource = Global.dropModel.uploadData.docsource,
                        SourceName = Global.dropModel.uploadData.sourceName,
                        ProjectName = Global.dropModel.uploadData.projectName,
                        PaperFlag = Global.dropModel.uploadData.paperFlag,
                        UserId = Global.dropModel.userdata == null ? Global.loginout.data.userinfo.id : Global.dropModel.userdata.userId,
                        Token = ConstOperation.ParaTokenValue,
                        CrmId = Global.dropModel.uploadData.crmId,
                        CrmType = Global.dropModel.uploadData.crmType,
                        userdata = Global.dropModel.userdata
                    };


                    upload.UploadDragDrop(filepath.ToList<string>(), null);
                }
                catch (Exception ex)
                {
                    // Errors from the upload stage are logged, while errors in the checks above
                    // reach the outer catch and are ignored.
                    Logger.Default.Error(ex.Message, ex);
                }
                finally
                {
                }
            }
            catch (Exception ex)
            {
                //当前异常无影响，无需处理
            }


        }

        #region 从保存精灵中拖拽文件到只读余额
        /// <summary>
        /// Has no try/catch, so a deserialization error propagates to the caller; a null model
        /// returns before the main form is touched.
        /// </summary>
        public void CS_Main_DragEnterStage(string obj)
        {
            DropModel ug = JsonConvert.DeserializeObject<DropModel>(obj);
            if (ug == null) return;
            FrmMain.GetInstance().panel_drop_DragDropStage(ug);
        }
        #endregion

        #region CS_Main_log
        public void CS_Main_log(string msg)
        {
            // Front-end log messages are always written at Error level, whatever their content.
            Logger.Default.Error(msg);
        }
        #endregion

        /// <summary>
        /// 前端点击批量下载文件
        /// </summary>
        /// <param name="jsonStr"></param>
        public void CS_Main_DownloadFile(string jsonStr)
        {
            DownloadFrontEndFile dowloadFrontEndFileArgs = JsonConvert.DeserializeObject<DownloadFrontEndFile>(jsonStr);
            // A null payload, null datas or an empty list each end the call without starting a
            // download.
            if (dowloadFrontEndFileArgs != null && dowloadFrontEndFileArgs.datas != null && dowloadFrontEndFileArgs.datas.Count() > 0)
            {
                // The Select stamps the request-level userdata onto every item in place. ToArray
                // forces the lambda to run before DownLoadFiles receives the array.
                var array = dowloadFrontEndFileArgs.datas.Select(r =>
                {
                    r.userdata = dowloadFrontEndFileArgs.userdata;
                    return r;
                }).ToArray();
                FrmMain.GetInstance().DownLoadFiles(array, true);
            }
        }


        /// <summary>
        /// Chat folder variant. Besides userdata, each item gets the request seqId as both seqId
        /// and floderseqId and the request's projectName as FloderName, so every item carries the
        /// same folder identity.
        /// </summary>
        public void CS_Main_GlobalChatDownloadFolder(string jsonStr)
        {
            DownloadFrontEndFile dowloadFrontEndFileArgs = JsonConvert.DeserializeObject<DownloadFrontEndFile>(jsonStr);
            if (dowloadFrontEndFileArgs != null && dowloadFrontEndFileArgs.datas != null && dowloadFrontEndFileArgs.datas.Count() > 0)
            {
                var array = dowloadFrontEndFileArgs.datas.Select(r =>
                {
                    r.seqId = r.floderseqId = dowloadFrontEndFileArgs.seqId;
                    r.userdata = dowloadFrontEndFileArgs.userdata;
                    r.FloderName = dowloadFrontEndFileArgs.projectName;
                    return r;
                }).ToArray();
                FrmMain.GetInstance().DownLoadFiles(array, true);
            }
        }

        public void CS_Main_GlobalChatDownLoadFile(string jsonstr)
        {
            GlobalChatDownLoadFile downloadData = JsonConvert.DeserializeObject<GlobalChatDownLoadFile>(jsonstr);
            // Builds a single download from the chat message and starts nothing unless rfsId is
            // non-empty; a docType that is not an integer becomes 0.
            if (downloadData != null && downloadData.datas != null && !string.IsNullOrEmpty(downloadData.datas.rfsId))
            {
                DownloadFrontEndFileArgs data = new DownloadFrontEndFileArgs();
                data.rfsId = downloadData.datas.rfsId;
                data.fileversion = downloadData.datas.fileversion; //版本兼容
                int.TryParse(downloadData.datas.docType, out int doc);
                data.DocType = doc;
                data.FileName = downloadData.datas.docName;
                data.seqId = downloadData.datas.seqId;
                data.sessionId = downloadData.datas.sessionId;
                data.isChatPreview = downloadData.datas.isChatPreview;
                List<DownloadFrontEndFileArgs> datas = new List<DownloadFrontEndFileArgs>();
                datas.Add(data);
                FrmMain.GetInstance().DownLoadFiles(datas.ToArray(), true);
            }
        }

        public void CS_Main_GlobalChatDownLoadAllFile(string jsonstr)
        {
            try
            {
                // The raw JSON goes to DownloadMessageFiles, and anything it throws is logged.
                FrmMain.GetInstance().DownloadMessageFiles(jsonstr);
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }

        public void CS_Main_GlobalChatDownLoadFileOpen(string jsonstr)
        {
            StringBuilder sb = new StringBuilder();
            // Normalizes path separators before parsing: the text is split on both slash kinds,
            // empty pieces are dropped, and the pieces are rejoined with an escaped backslash.
            // Sent with single backslashes, {"filePath":"C:\Users\a.txt"} splits into
            // {"filePath":"C:, Users and a.txt"} and then parses to C:\Users\a.txt. Forward
            // slashes and doubled backslashes end up the same way.
            string[] array = jsonstr.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            int count = array.Length;
            for (int i = 0; i < count; i++)
            {
                // The last piece gets no separator, so no dangling escape is left at the end of
                // the text.
                if (i == count - 1)
                {
                    sb.AppendFormat("{0}", array[i]);
                }
                else
                {
                    // The C# literal is two backslash characters, which is one JSON escape for a
                    // single backslash.
                    sb.AppendFormat("{0}", array[i] + "\\\\");
                }
            }

            jsonstr = sb.ToString();
            var jsonObj = JsonConvert.DeserializeObject<GloableChatOpenOrSaveModel>(jsonstr);

            if (jsonObj != null)
            {
                FileInfo file = new FileInfo(jsonObj.filePath);
                // Type "0" needs the file itself, type "1" only its folder. When the required one
                // is missing, the page gets a status object with type forced to "1", and an error
                // alert is shown instead of opening anything.
                if ((jsonObj.type == "0" && !file.Exists) || (jsonObj.type == "1" && !file.Directory.Exists))
                {
                    var downloadStatusinfo = new GloableChatOpenOrSaveModel()
                    {
                        seqId = jsonObj.seqId,
                        fileId = jsonObj.fileId,
                        rfsId = jsonObj.rfsId,
                        filePath = jsonObj.filePath,
                        type = "1",
                        sessionId = jsonObj.sessionId,
                        isChatPreview = jsonObj.isChatPreview
                    };
                    var json = JsonConvert.SerializeObject(downloadStatusinfo);
                    // Backslashes become "//" and single quotes are escaped so the JSON fits
                    // inside the single-quoted JavaScript string literal.
                    FrmMain.GetInstance().cw.getWebBrowser().ExecuteJavaScriptAsync($"PC.pcFileDownloadStatus('{json.Replace("\\", "//").Replace("'", "\\'")}')");

                    // BeginInvoke queues the alert on the UI thread without waiting for it.
                    FrmMain.GetInstance().BeginInvoke(new Action(() =>
                    {
                        FrmAlert.ShowError(FrmMain.GetInstance(), "文件不存在或路径错误！");
                    }));
                }
                else
                    Global.OpenFolder(jsonObj.filePath, jsonObj.type);
            }
        }

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="jsonstr"></param>
        public void CS_Main_ExportFile(string jsonstr)
        {
            // Dispatches an export by the URL it carries: zip-download URLs become per-document
            // downloads, exam exports become a spreadsheet export, and anything else becomes a
            // single file download. Errors are logged.
            try
            {
                ExportFileClass exportfile = JsonConvert.DeserializeObject<ExportFileClass>(jsonstr);
                if (exportfile == null) return;

                string exportDocUrl = exportfile.url;
                string postData = exportfile.obj;
                string fileName = exportfile.fileName;
                // Only an empty URL produces the alert.
                if (exportDocUrl.Length == 0)
                {
                    ExAlert.GetInstance().ShowAlert("请选择文件 !", FrmMain.GetInstance());
                    return;
                }
                #region 导出文件 附件相关
                // IndexOf > 0 requires the path to appear after the first character, as in a full
                // URL with a host in front. Each docId in obj becomes one download with FileId
                // parsed from docId (0 when not numeric), DocType 0 and sourceType "enclosure".
                if (exportDocUrl.IndexOf("/rfs/downloadDocsZip") > 0 || exportDocUrl.IndexOf("/rfs/task/downloadDocsZip") > 0)
                {
                    if (!string.IsNullOrEmpty(exportfile.obj))
                    {
                        var entity = JsonConvert.DeserializeObject<ExportFileOutputArgs>(exportfile.obj);
                        if (entity != null && entity.data != null)
                        {
                            if (entity.data.docIdStr != null && entity.data.docIdStr.Count > 0)
                            {
                                // 压缩包.zip
                                List<DownloadFrontEndFileArgs> downloadFiles = entity.data.docIdStr
                                .Select(r =>
                                {
                                    int.TryParse(r.docId, out int fileid);
                                    return new DownloadFrontEndFileArgs()
                                    {
                                        FileId = fileid,
                                        Source = "0", //IM 新增 传该字段
                                        DocType = 0,
                                        sourceType = "enclosure",
                                        FileName = r.docName,
                                        userdata = exportfile.userdata
                                    };
                                }).ToList();

                                FrmMain.GetInstance().DownLoadFiles(downloadFiles.ToArray(), true);
                            }
                        }
                    }
                }
                else if (exportDocUrl.IndexOf("/rfs/task/downloadDocsZip") > 0)
                {
                    if (!string.IsNullOrEmpty(exportfile.obj))
                    {
                        var entity = JsonConvert.DeserializeObject<ExportFileOutputArgs>(exportfile.obj);
                        if (entity != null && entity.data != null)
                        {
                            if (entity.data.docIdStr != null && entity.data.docIdStr.Count > 0)
                            {
                                // 压缩包.zip
                                List<DownloadFrontEndFileArgs> downloadFiles = entity.data.docIdStr
                                .Select(r =>
                                {
                                    int.TryParse(r.docId, out int fileid);
                                    return new DownloadFrontEndFileArgs()
                                    {
                                        FileId = fileid,
                                        Source = "0", //IM 新增 传该字段
                                        DocType = 0,
                                        FileName = r.docName,
                                        userdata = exportfile.userdata
                                    };
                                }).ToList();

                                FrmMain.GetInstance().DownLoadFiles(downloadFiles.ToArray(), true);
                            }
                        }
                    }
                }
                #endregion
                else if (exportDocUrl.IndexOf("/exam/export/exportExamRecord") > 0)
                {
                    //考试相关
                    FrmMain.GetInstance().ExaminationXlsx(exportDocUrl);
                }
                else
                {
                    // Any other URL is passed to Single_downloadFile together with obj as
                    // postData, the userdata and the file name.
                    FrmMain.GetInstance().Single_downloadFile(exportDocUrl, postData, exportfile.userdata, fileName);
                }
            }
            catch (Exception ex)
            {

                Logger.Default.Error(ex.Message, ex);
            }

        }

        /// <summary>
        /// 全局视图打包下载
        /// </summary>
        /// <param name="strjson"></param>
        public void CS_Main_GlobalViewDownloadZip(string strjson)
        {
            GlobalViewData downloaddata = JsonConvert.DeserializeObject<GlobalViewData>(strjson);

            if (downloaddata != null)
            {
                // The page sends a relative url; DOC_URL is prepended before it goes to the main
                // form along with the file data and userdata.
                string exportDocUrl = ConstOperation.DOC_URL + downloaddata.url;
                if (exportDocUrl.Length == 0)
                {
                    ExAlert.GetInstance().ShowAlert("请选择文件 !", FrmMain.GetInstance());
                }
                else
                    FrmMain.GetInstance().GlobalViewDownloadZip(exportDocUrl, downloaddata.fileData, downloaddata.userdata);
            }
        }


        /// <summary>
        /// 导出历史版本
        /// </summary>
        /// <param name="jsonstr"></param>
        public void CS_Main_ExportHistoricalVersion(string jsonstr)
        {
            try
            {
                ExportlVersionInfo exportFile = JsonConvert.DeserializeObject<ExportlVersionInfo>(jsonstr);
                if (exportFile != null)
                {
                    // Builds one download for a historical version. The id parsed from docId (0
                    // when not numeric) is used as both FileId and Id.
                    List<DownloadFrontEndFileArgs> downloadFiles = new List<DownloadFrontEndFileArgs>();
                    DownloadFrontEndFileArgs downloadargs = new DownloadFrontEndFileArgs();
                    int.TryParse(exportFile.docId, out int fileid);
                    downloadargs.FileId = fileid;
                    downloadargs.Id = fileid;
                    downloadargs.FileName = exportFile.name;
                    downloadargs.Source = exportFile.Source;
                    downloadargs.DocType = 0;
                    // Convert.ToInt32 throws on a projectId that is not a number; the catch logs
                    // that and nothing is downloaded.
                    downloadargs.ProjectId = Convert.ToInt32(exportFile.userdata.projectId);
                    // Source and UploadSource.PERSON_DOC are compared as integers.
                    // Personal-library versions keep the page's rfsId with sourceType
                    // "versionPerson"; all others take rfsId from the record's id with sourceType
                    // "version".
                    if (Convert.ToInt32(exportFile.Source).Equals(Convert.ToInt32(UploadSource.PERSON_DOC)))
                    {
                        downloadargs.sourceType = "versionPerson";
                        downloadargs.rfsId = exportFile.rfsId;
                    }
                    else
                    {
                        downloadargs.rfsId = exportFile.id;
                        downloadargs.sourceType = "version";
                    }



                    downloadargs.userdata = exportFile.userdata;
                    downloadFiles.Add(downloadargs);

                    FrmMain.GetInstance().DownLoadFiles(downloadFiles.ToArray(), true);
                }
            }
            catch (Exception ex)
            {

                Logger.Default.Error(ex.Message, ex);
            }

        }


        #region 下载数据
        /// <summary>
        /// 任务下载文件
        /// </summary>
        /// <param name="filejson"></param>
        public void CS_Main_TaskDownFile(string filejson)
        {
            // Only the empty string is filtered out; any other value is handed to the main form as
            // it is.
            if (filejson != string.Empty)
            {
                FrmMain.GetInstance().TaskDownFile(filejson);
            }
        }

        /// <summary>
        /// 消息中心，审批URL下载文件
        /// </summary>
        /// <param name="filejson"></param>
        public void CS_Main_UrlDownFile(string filejson)
        {
            // Same filter as CS_Main_TaskDownFile.
            if (filejson != string.Empty)
            {
                FrmMain.GetInstance().UrlDownFile(filejson);
            }
        }


        #endregion


        #region 打开文件  文件修改
        /// <summary>
        /// 打开文件
        /// </summary>
        /// <param name="fileStr"></param>
        public void CS_Main_OpenFile(string fileStr)
        {
            try
            {
                // The raw string is forwarded, parsing and opening happen in the main form, and
                // exceptions are logged here.
                FrmMain.GetInstance().modifyProjectPaperFile(fileStr);
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }

        public void CS_Main_OpenFileCrm(string fileStr)
        {
            try
            {
                // CRM counterpart of CS_Main_OpenFile, with the same logging.
                FrmMain.GetInstance().modifyProjectCrmFile(fileStr);
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }


        /// <summary>
        /// 打开个人库文件并修改
        /// </summary>
        /// <param name="fileStr"></param>
        public void CS_Main_OpenFileToPersion(string fileStr)
        {
            try
            {
                JObject jsonObj = ToolUtils.getJsonObj(fileStr);
                FrmMain.GetInstance().openFileToPersion(fileStr);
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }

        #endregion


        #region 版本比较
        /// <summary>
        /// 版本比较
        /// </summary>
        /// <param name="filejson"></param>
        public void CS_Main_DoVersion(string filejson)
        {
            // Both versions come from one payload, and the first and last entries are passed in
            // that order; there is no null check or catch.
            FileVersionDownloadFrontEndArgs file = JsonConvert.DeserializeObject<FileVersionDownloadFrontEndArgs>(filejson);
            FileVersionDownloadFrontEndArg Filefirst = file.FileFirst;
            FileVersionDownloadFrontEndArg Filelast = file.FileLast;
            FrmMain.GetInstance().CompareFiles(Filefirst, Filelast);
        }

        /// <summary>
        /// 个人库版本比较
        /// </summary>
        /// <param name="filejson"></param>
        public void CS_Main_PersonDoVersion(string filejson)
        {
            // Personal-library counterpart, using the per-person argument types and
            // CompareFilesPer.
            FileVersionPerDownloadFrontEndArgs file = JsonConvert.DeserializeObject<FileVersionPerDownloadFrontEndArgs>(filejson);
            FileVersionPerchildDownloadFrontEndArgs Filefirst = file.FileFirst;
            FileVersionPerchildDownloadFrontEndArgs Filelast = file.FileLast;
            FrmMain.GetInstance().CompareFilesPer(Filefirst, Filelast);
        }
        #endregion

        /// <summary>
        /// 附件即时编辑
        /// </summary>
        /// <param name="Url"></param>
        public void OnlineEditing(string Url)
        {
            // Url is relative to DOC_URL, and a new OnlineBrowser is created for each call.
            OnlineBrowser online = new OnlineBrowser();
            online.StartBroswerOne(ConstOperation.DOC_URL + Url);
        }



        /// <summary>
        /// 打开报文附件文档
        /// </summary>
        /// <param name="str"></param>
        public void CS_Main_ShowFileToWPS(string str)
        {
            ShowFileToWpsModel inputData = JsonConvert.DeserializeObject<ShowFileToWpsModel>(str);
            string terminalWordPath = ConstOperation.DOC_URL + ConstOperation.SHOW_FILE_TOWPS;
            // Session values replace whatever the page sent for token, crmId and userId; crmId
            // becomes "0" when the session has none.
            inputData.token = Global.loginout.data.token;
            inputData.crmId = Global.loginout.data.userinfo.crmId == null ? "0" : Global.loginout.data.userinfo.crmId;
            inputData.userId = Global.loginout.data.userinfo.id;
            //从web接收没有orgId  模组代码替换orgId公共对象会造成包内和包外orgId矛盾的问题
            inputData.orgId = inputData.orgId;
            string json = JsonConvert.SerializeObject(inputData);
            // The whole model is serialized, AES-encrypted and appended as-is after the base URL
            // and SHOW_FILE_TOWPS.
            string paras = ParameterEncrypt.EncryptByAES(json);
            terminalWordPath += paras;
            OnlineBrowser online = new OnlineBrowser();
            online.StartBroswerOne(terminalWordPath);
        }

        /// <summary>
        /// 打开IM附件预览
        /// </summary>
        public void CS_Main_GlobalChatFilePreview(string str)
        {
            string terminalWordPath = ConstOperation.DOC_URL + ConstOperation.SHOW_FILE_TOWPS;
            // Unlike CS_Main_ShowFileToWPS, the page's string is encrypted unchanged, with no
            // session fields added.
            string paras = ParameterEncrypt.EncryptByAES(str);
            terminalWordPath += paras;
            OnlineBrowser online = new OnlineBrowser();
            online.StartBroswerOne(terminalWordPath);
        }


        #region 原生本地打开URL
        /// <summary>
        /// 打开链接
        /// </summary>
        /// <param name="url"></param>
        public void CS_Main_OpenUrl(string url)
        {
            OnlineBrowser online = new OnlineBrowser();
            // The URL is opened exactly as received, with no DOC_URL prefix.
            online.StartBroswerOne(url);
        }
        #endregion



        public void CS_Main_UnLockCheck(string fileStr)
        {
            // Delegated without try/catch, so errors reach the caller.
            FrmMain.GetInstance().FileUnLockCheck(fileStr);
        }

        #region 打开文件（只读）
        public void CS_Main_OpenFileReadOnly(string fileStr)
        {
            try
            {
                // The read-only variants mirror the edit methods: the raw string is forwarded and
                // exceptions are logged.
                FrmMain.GetInstance().ReadOnlyProjectPaperFile(fileStr);
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// 个人库打开文件（只读）
        /// </summary>
        /// <param name="fileStr"></param>
        public void CS_Main_OpenFileToPersionReadOnly(string fileStr)
        {
            try
            {
                JObject jsonObj = ToolUtils.getJsonObj(fileStr);
                FrmMain.GetInstance().ReadOnlyToPersionFile(fileStr);
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// 历史版本打开文件（只读）
        /// </summary>
        /// <param name="fileStr"></param>
        public void CS_Main_OpenFileReadOnlyHistoricalVersion(string fileStr)
        {
            try
            {
                FrmMain.GetInstance().DownloadReadOnlyHistoricalVersion(fileStr);
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }
        #endregion

        /// <summary>
        /// 取消报文编辑
        /// </summary>
        /// <param name="FileType"></param>
        /// <param name="orgid"></param>
        /// <param name="projectid"></param>
        /// <param name="fileid"></param>
        /// <param name="crmid"></param>
        /// <param name="crmType"></param>
        /// <param name="docId"></param>
        public void CancelFile(string FileType, string orgid, string projectid, string fileid, string crmid, string crmType, string docId)
        {
            // All seven strings are passed through unchanged and in the same order.
            FrmMain.GetInstance().CancelFilePreview(FileType, orgid, projectid, fileid, crmid, crmType, docId);
        }

        /// <summary>
        /// 主动解锁 临近到期和已过期使用
        /// </summary>
        /// <param name="fileStr"></param>
        public void ActiveUnlocking(string fileStr)
        {
            try
            {
                FrmMain.GetInstance().ActiveUnlocking(fileStr);
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }


        /// <summary>
        /// 加载临近到期表格数据
        /// </summary>
        /// <returns></returns>
        public JsPromise<List<ActiveUnlockData>> CS_Main_LoadFileExpationTable()
        {
            // The table is loaded synchronously and returned as an already resolved promise.
            var data = FrmMain.GetInstance().LoadFileExpationTable();
            return JsPromiseFactory.Success(data);
        }

        /// <summary>
        /// 删除本地消息记录
        /// </summary>
        /// <returns></returns>
        public JsPromise<bool> DeleteFileMessage(string Filejson)
        {
            FrmMain.GetInstance().DeleteFileMessage(Filejson);
            // Resolves with true whenever DeleteFileMessage returns; an exception propagates out
            // of this method instead.
            return JsPromiseFactory.Success(true);
        }

        /// <summary>
        /// 打开消息立即备份
        /// </summary>
        /// <returns></returns>
        public void BackupExpationFile(string Filejson)
        {
            FrmMain.Instance.Value.BackupExpationFile(Filejson);
        }

        public JsPromise<ClipboardRecordModel> CS_Main_ClipboardRecord()
        {
            // Gives the page the same clipboard record that CS_Main_PasteUpload reads its paths
            // from.
            return JsPromiseFactory.Success(ClipboardRecord.Instance.GetRecord());
        }

        public void CS_Main_OpenXBRL(string json)
        {
            // Usage reporting runs on the thread pool and is not awaited, so it does not delay the
            // launch.
            Task.Run(() =>
            {
                ServerOperation.BuryingPoint(25, 2, 2, 6);
            });
            string strPath = WordInstallInfoHelper.GetNewWordInstallPath();
            // An empty install path only produces a notice; execution carries on to the install
            // check.
            if (strPath == string.Empty)
            {
                MessageBox.Show("安装XB程序前需要安装 Office Word(2010及以上版本)，请先安装并确认Word版本后继续？", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            // When XbrlInstall finds no install, the updater is started with
            // "crmId,orgid,projectId," (trailing comma included), and the method returns without
            // launching the client.
            if (!XbrlInstall.CheckExistXbrlInstall())
            {
                MessageBox.Show("系统将为您检测是否安装过荣大XB插件，如果您没有安装过XB插件将为您自动安装，待安装后需您继续点击对应项目“数据中心”进行选择业务类型操作。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                StringBuilder sbArg = new StringBuilder();
                sbArg.Append(Global.loginout.data.userinfo.crmId + ",");
                sbArg.Append(Global.orgid + ",");
                sbArg.Append(Global.loginout.data.projectId + ",");

                StartInfoHelper.StartHelperVr(AppDomain.CurrentDomain.BaseDirectory + "XbrlUpdate.exe", sbArg.ToString(), false);

                return;
            }
            try
            {
                // Upgrades only when the server reports a version with a non-null HashCode. Any
                // failure is logged, and the launch continues.
                SelectVersionOutputArgs result = ServerOperation.GetSystemXBUpdateVersion();
                if (result != null && result.data != null && result.data.HashCode != null)
                {
                    new XbrlInstall().UpgradeLocalXbrlProgram(result.data.version, result.data.url);
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error("方法XbrlInstall.UpgradeLocalXbrlProgram执行报错", ex);
            }
            //XBEve传参去掉了多余的空格
            string jsonstr = json.Replace("\\", "");
            jsonstr = jsonstr.Substring(1, jsonstr.Length - 2);
            var jsonObj = JsonConvert.DeserializeObject<OpenXBRLModel>(jsonstr);
            // Joins org and project ids with an underscore; orgId 12 and projectId 34 give 12_34.
            string projectIdPam = jsonObj.orgId.ToString() + "_" + jsonObj.projectId.ToString();
            string param = string.Empty;
            // projTempType carries data.dbtId when data is present, otherwise an empty quoted
            // value. Every value goes through EscapeArgValue because it sits between double quotes
            // on the command line.
            if (jsonObj.data != null)
            {
                param = string.Format(" projectId=\"{0}\" projectName=\"{1}\" userId=\"{2}\" userName=\"{3}\" projTempType=\"{4}\" crmId=\"{5}\"",
              EscapeArgValue(projectIdPam), EscapeArgValue(jsonObj.projectName), EscapeArgValue(Global.loginout.data.userinfo.id), EscapeArgValue(Global.loginout.data.userinfo.name), EscapeArgValue(jsonObj.data.dbtId), EscapeArgValue(Global.loginout.data.userinfo.crmId));

            }
            else
            {
                param = string.Format(" projectId=\"{0}\" projectName=\"{1}\" userId=\"{2}\" userName=\"{3}\" projTempType=\"{4}\" crmId=\"{5}\"",
                EscapeArgValue(projectIdPam), EscapeArgValue(jsonObj.projectName), EscapeArgValue(Global.loginout.data.userinfo.id), EscapeArgValue(Global.loginout.data.userinfo.name), String.Empty, EscapeArgValue(Global.loginout.data.userinfo.crmId));
            }
            Logger.Default.Info("XB传参" + param);
            string ParentDir = "WordAddin";
            string XbrlFilePath = "RdDmsDataCenterClient.exe";
            // The executable path is fixed relative to the application base directory, and nothing
            // here catches a failing Process.Start.
            string fileFullName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ParentDir, XbrlFilePath);
            Process.Start(fileFullName, param);
        }

        /// <summary>
        /// Escapes a value for use between double quotes on a Windows command line, using the usual
        /// rule for backslashes before quotes. Null and empty values give an empty string.
        /// </summary>
        private static string EscapeArgValue(object value)
        {
            string text = Convert.ToString(value);
            if (string.IsNullOrEmpty(text)) return string.Empty;
            StringBuilder sb = new StringBuilder();
            // Backslashes are counted rather than written until the next character shows whether
            // they come before a quote.
            int backslashes = 0;
            foreach (char c in text)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (c == '"')
                {
                    // Before a quote, n backslashes become 2n+1 so they stay literal and the quote
                    // is escaped. a\"b (a, one backslash, quote, b) becomes a\\\"b.
                    sb.Append('\\', backslashes * 2 + 1);
                    sb.Append('"');
                }
                else
                {
                    // Before any other character, the counted backslashes are literal and are
                    // written unchanged.
                    sb.Append('\\', backslashes);
                    sb.Append(c);
                }
                backslashes = 0;
            }
            // Trailing backslashes are doubled so the closing quote the caller adds is not
            // escaped; C:\dir\ becomes C:\dir\\.
            sb.Append('\\', backslashes * 2);
            return sb.ToString();
        }
    }

}
