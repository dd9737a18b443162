/*
 * Drives the client's document transfers: dialog, drag-and-drop, plain-file and group-chat
 * uploads, uploads of a new version of one document, and side-by-side comparison of two document
 * versions. The dialog and drag-and-drop flows first check server quota and ask the server about
 * clashing names. They then turn the user's clash choices into UploadFrontEndFileArgs items, send
 * any empty folders in one batch request and hand the items to FrmNewTransForm's queue.
 * Comparisons and new-version uploads run on BackgroundWorkers whose handlers marshal progress
 * onto the main form's FrmProgress. One shared instance comes from GetInstance, and callers set
 * UploadFrontFileArgs or UploadNewVersionFileArgs before starting a flow, because its steps read
 * them throughout. The DEBUG symbol keeps the Debug.WriteLine call in the build.
 */
#define DEBUG

using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalviRia;
using GalviRia.Common;
using GalviRia.Common.RequestArgs.inputArgs;
using GalviRia.Extend.CEF;
using GalviRia.Forms;
using GalviRia.model.fileinfo;
using GalviRia.Module.filetrans;
using GalviRia.Module.filetrans.FileDowload;
using GalviRia.Module.filetrans.FileDownload;
using GalviRia.Module.filetrans.FileUpload;
using GalviRia.Module.fileinfo;
using GalviRia.UC;
using GalviRia.Util;
using Alphaleonis.Win32.Filesystem;
using PririVio.Common;
using PririVio.Dapper;
using PririVio.Enums;
using PririVio.Model.DBModels;
using PririVio.Model.Emun;
using PririVio.Repository;
using PririVio.SeqNlog;
using PririVio.TransferBoard;
using PririVio.WPF.Common;
using PririVio.WPF.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace GalviRia.model.filetrans
{
    internal class TransmissionService
    {
        private DbBase PersonalDB;

        /// <summary>
        /// Shared database backed by DmsDataBase.db in the startup folder. If the health check
        /// fails at startup, this field ends up holding a new instance opened on the file restored
        /// from DmsDataBase.db.bak, not the one first created.
        /// </summary>
        public DbBase CommonDB;

        /// <summary>
        /// Context for the folder-aware upload flows. DocSource, ParentId, ProjectId, Token and
        /// userdata are copied into each queued item and used to build request bodies. DocSource is
        /// read with int.Parse and Convert.ToInt32 in many places, so it has to hold numeric text,
        /// and userdata has to be set, before UploadFilesOrFloders, UploadDragDrop or UploadFiles
        /// runs.
        /// </summary>
        public UploadFrontEndFileArgs UploadFrontFileArgs;
        /// <summary>
        /// Read only by InitDataBase, where it names both the per-user folder and the per-user
        /// database file.
        /// </summary>
        public string upload_user_id = string.Empty;
        /// <summary>
        /// Runs BackGroundWorkerUploadNewVersonFileDoWork. BackgroundWorker.RunWorkerAsync throws
        /// InvalidOperationException while a run is still busy, so a second new-version upload
        /// cannot start until the first has completed.
        /// </summary>
        private readonly BackgroundWorker uploadNewVersionFileWorker = new BackgroundWorker();
        /// <summary>
        /// The caller fills userdata and UploadData before UploadNewVersionFile. The worker then
        /// writes FilePath and xbType into this same object and hands the whole object to
        /// UploadFileInfoManager, so it is shared between the UI thread and the worker for the
        /// length of one upload.
        /// </summary>
        public UploadNewVersionFileArgs UploadNewVersionFileArgs = new UploadNewVersionFileArgs();
        /// <summary>
        /// Runs the project-version comparison through backGroundWorkerDownloadFileDoWork.
        /// cancelDownloadFile cancels it, and setDownloadFileProcess reports download progress
        /// through it.
        /// </summary>
        private readonly BackgroundWorker downloadFileWorker = new BackgroundWorker();
        /// <summary>
        /// Runs the personal-document comparison through backGroundWorkerDownloadFileProDoWork.
        /// cancelDownloadFileToPerson is the handler that cancels it.
        /// </summary>
        private readonly BackgroundWorker downloadFileProsonWorker = new BackgroundWorker();
        /// <summary>
        /// 记录上一次文件上传的进度情况
        /// 用于限制重复进度的更新
        /// </summary>
        private int lastPercent = 0;

        /// <summary>
        /// Holds the empty folders gathered during a single upload pass. createEmptyDir adds to it,
        /// and BatchCreateEmptyDir sends all of it in one request. It is cleared at the start of
        /// each upload, so folders from an earlier selection are never sent again.
        /// </summary>
        private readonly List<string[]> folderList = new List<string[]>();//存放批量创建的空文件夹（string[0]文件夹名称，string[1]文件夹要生成的服务器地址，string[2]所选文件夹名称）
        /// <summary>
        /// Taken from FrmMain.Instance.Value when the service is built. Most dialogs, Invoke and
        /// BeginInvoke hops and FrmProgress updates in this class go through this one form.
        /// </summary>
        private readonly FrmMain main = FrmMain.Instance.Value;

        /// <summary>
        /// Static cache that maps a server id to its JSON record. It is filled by
        /// GetUploadDirAllFIleInfo and initCurrentDirChildFileInfos, and read by getParentPath.
        /// Entries are only added, never removed, and the first record seen for an id is kept.
        /// </summary>
        private static readonly Dictionary<string, object> projFileList = new Dictionary<string, object>();
        /// <summary>
        /// Private, so instances come only from GetInstance. The subscription to
        /// FileCheckedDialog's static event is made once per instance, which keeps each error
        /// message from being shown more than once.
        /// </summary>
        private TransmissionService()
        {
            FileCheckedDialog.changeBoxTextEvent += FileCheckedDialog_changeBoxTextEvent;
            InitDataBase();
            // InitDataBase catches its own exceptions, so the three workers are wired even when
            // neither database could be opened.
            InitBackGroundWorker();
        }

        /// <summary>
        /// Handles error text raised by FileCheckedDialog. ExecuteJavaScriptAsync does not wait for
        /// the page to run the script, so this returns at once on whichever thread raised the
        /// event.
        /// </summary>
        private void FileCheckedDialog_changeBoxTextEvent(string Message)
        {
            // The message is passed as a JSON-encoded JavaScript string literal, so quotes in it
            // stay part of the text.
            main.cw.getWebBrowser().ExecuteJavaScriptAsync($"PC.$message.error({JsonConvert.SerializeObject(Message)});");
        }

        /// <summary>
        /// Backing field for GetInstance. Nothing in this class clears it, so the constructor's
        /// database setup and event subscription happen once for the instance it holds.
        /// </summary>
        private static TransmissionService _instance;


        /// <summary>
        /// Lazy creation with no lock. Two threads calling this for the first time at the same
        /// moment could each build an instance.
        /// </summary>
        public static TransmissionService GetInstance()
        {
            if (_instance == null)
                _instance = new TransmissionService();

            return _instance;
        }

        /// <summary>
        /// Each database gets the same treatment: open it, and if the health check passes, refresh
        /// the .bak copy from it; if it fails, restore the .db from the .bak and open it again. The
        /// table initialisation then runs on whichever database is in place. Any exception is
        /// logged, and the fields may be left unset.
        /// </summary>
        private void InitDataBase()
        {
            // A single try covers both databases, so an exception while setting up CommonDB skips
            // the personal database entirely.
            try
            {
                CommonDB = new DbBase(DataOperation.ConnectionString);
                if (DataOperation.DataBaseIsOK(CommonDB))
                {
                    // The backup is overwritten each time the check passes, so the .bak holds the
                    // copy last seen healthy at startup.
                    Alphaleonis.Win32.Filesystem.File.Copy($"{System.Windows.Forms.Application.StartupPath}\\DmsDataBase.db", $"{System.Windows.Forms.Application.StartupPath}\\DmsDataBase.db.bak", true);
                }
                else
                {
                    // The failed instance is disposed first, and only then is its file overwritten
                    // from the backup and opened again.
                    CommonDB.Dispose();
                    // Unlike the personal restore below, this copy has no try of its own. A
                    // missing or locked .bak sends control straight to the outer catch, so the
                    // personal database is then not opened either.
                    Alphaleonis.Win32.Filesystem.File.Copy($"{System.Windows.Forms.Application.StartupPath}\\DmsDataBase.db.bak", $"{System.Windows.Forms.Application.StartupPath}\\DmsDataBase.db", true);
                    CommonDB = new DbBase(DataOperation.ConnectionString);
                }
                // Table initialisation runs on whichever file is now in place, the original one or
                // the one restored from the backup.
                DataOperation.InitCommonDataTable(CommonDB);


                // upload_user_id is still empty at this point, since the constructor calls this
                // before anyone can set the field. The path therefore falls back to the userInfos
                // folder itself, and the file name becomes just ".db".
                string user_data_dir = Alphaleonis.Win32.Filesystem.Path.Combine(System.Windows.Forms.Application.StartupPath, ConstOperation.config, "userInfos", upload_user_id);
                // The per-user folder is created on first use so the database file below has a
                // folder to be created in.
                if (!Alphaleonis.Win32.Filesystem.Directory.Exists(user_data_dir))
                {
                    Alphaleonis.Win32.Filesystem.Directory.CreateDirectory(user_data_dir);
                }

                string sFileName1 = Alphaleonis.Win32.Filesystem.Path.Combine(user_data_dir, upload_user_id);

                // Max Pool Size=10 caps the pooled connections to this file. The same string is
                // reused if the file has to be opened again after a restore.
                string path = $"Data Source={sFileName1}.db;Initial Catalog=main;Integrated Security=True;Max Pool Size=10";

                PersonalDB = new DbBase(path);



                if (DataOperation.DataBaseIsOK(PersonalDB))
                {
                    // A failure to copy the personal backup is ignored, so startup can go on even
                    // when the file is locked.
                    try
                    {
                        Alphaleonis.Win32.Filesystem.File.Copy(sFileName1 + ".db", sFileName1 + ".db.bak", true);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // As with CommonDB, the failed instance is disposed before the backup is
                    // copied over its data file.
                    PersonalDB.Dispose();
                    try
                    {
                        // A missing or locked backup is ignored here, so the same file that just
                        // failed the check is opened again below.
                        Alphaleonis.Win32.Filesystem.File.Copy(sFileName1 + ".db.bak", sFileName1 + ".db", true);
                    }
                    catch
                    {
                    }
                    PersonalDB = new DbBase(path);
                }
                // Runs whether or not the restore copy succeeded.
                DataOperation.InitPersonalDataTable(PersonalDB);
            }
            catch (Exception e)
            {

                // Only the message and exception are logged. Depending on where the failure
                // happened, CommonDB or PersonalDB may be left unset or holding a disposed
                // instance.
                Logger.Default.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Each worker has its own progress and completion handlers. Those handlers marshal onto
        /// the main form, because the FrmProgress controls may only be touched on the UI thread.
        /// </summary>
        private void InitBackGroundWorker()
        {
            // WorkerReportsProgress must be true, or ReportProgress throws
            // InvalidOperationException. WorkerSupportsCancellation must be true, or CancelAsync
            // throws. All three workers set both.
            uploadNewVersionFileWorker.WorkerReportsProgress = true;
            uploadNewVersionFileWorker.WorkerSupportsCancellation = true;
            uploadNewVersionFileWorker.DoWork += BackGroundWorkerUploadNewVersonFileDoWork;
            uploadNewVersionFileWorker.ProgressChanged += ReportNewVersionFileUploadProgress;
            // RunWorkerCompleted fires after DoWork ends, whether it returned normally, threw or
            // was cancelled, so this handler hides the progress form at the end of every
            // new-version upload.
            uploadNewVersionFileWorker.RunWorkerCompleted += RunWorkerCompleted;


            // The project-comparison worker. Its DoWork downloads any version not yet cached and
            // then starts the comparison script.
            downloadFileWorker.WorkerReportsProgress = true;
            downloadFileWorker.WorkerSupportsCancellation = true;
            downloadFileWorker.DoWork += backGroundWorkerDownloadFileDoWork;
            downloadFileWorker.ProgressChanged += reportDownloadFileUploadProgress;
            downloadFileWorker.RunWorkerCompleted += downloadFileWorkerCompleted;

            // The personal-comparison worker is wired the same way with its own three handlers, so
            // it can run beside the project one.
            downloadFileProsonWorker.WorkerReportsProgress = true;
            downloadFileProsonWorker.WorkerSupportsCancellation = true;
            downloadFileProsonWorker.DoWork += backGroundWorkerDownloadFileProDoWork;
            downloadFileProsonWorker.ProgressChanged += reportDownloadFileUploadPerProgress;
            downloadFileProsonWorker.RunWorkerCompleted += downloadFileWorkerPerCompleted;
        }

        /// <summary>
        /// The dialog has to run on the UI thread, so the whole selection happens inside
        /// main.Invoke. The upload itself is passed to the worker so that it runs off that thread.
        /// </summary>
        public void UploadNewVersionFile()
        {
            // The owner form is looked up from the organisation and project ids before the hop to
            // the UI thread. It then parents the file dialog, which keeps the dialog above the
            // view that asked for a new version.
            var frm = Global.GetCurrentForm(UploadNewVersionFileArgs.userdata.orgId, UploadNewVersionFileArgs.userdata.projectId);
            main.Invoke(new Action(() =>
            {
                try
                {
                    // The shared file_upload dialog is set up again on each use, because other
                    // flows leave Multiselect, Filter and FileName at their own values.
                    main.file_upload.Multiselect = false;
                    // With AutoUpgradeEnabled false the dialog keeps the older Windows style
                    // instead of the Vista-style dialog.
                    main.file_upload.AutoUpgradeEnabled = false;
                    main.file_upload.FileName = "";
                    string filetype = UploadNewVersionFileArgs.UploadData.FileType;
                    // The fallback filter shows the version's own extension. For example, FileType
                    // "pdf" gives "pdf|*.pdf".
                    string allstr = string.Format(filetype + "|*." + (filetype), filetype);
                    string excelstr = "xls or xlsx files|*.xls;*.xlsx";
                    string wordstr = "doc or docx files|*.doc;*.docx";
                    string pptstr = "ppt or pptx files|*.ppt;*.pptx";
                    string otherstr = "doc , docx or rtf files|*.doc;*.docx;*.rtf";
                    // Edge cases of the tests below: an empty FileType matches the first test,
                    // since every string contains the empty string, so it gets the Excel filter. A
                    // null FileType makes Contains throw, and the catch at the end only logs it,
                    // so no dialog opens.
                    string selectstr = string.Empty;

                    // A substring test against the filter text. Any FileType found anywhere inside
                    // it counts as a match, so "doc" matches the Word filter and "xls" matches the
                    // Excel one.
                    if (excelstr.Contains(filetype))
                        selectstr = excelstr;
                    else if (wordstr.Contains(filetype))
                        selectstr = wordstr;
                    else if (pptstr.Contains(filetype))
                        selectstr = pptstr;
                    else if (otherstr.Contains(filetype))
                        selectstr = otherstr;
                    else
                        selectstr = allstr;

                    // FileName is cleared again just before showing, so the dialog opens with no
                    // name filled in.
                    main.file_upload.FileName = string.Empty;
                    main.file_upload.Filter = selectstr;
                    // ShowDialog blocks inside the Invoke, which in turn blocks the calling thread
                    // until the user closes the dialog.
                    DialogResult result = main.file_upload.ShowDialog(frm);
                    if (result == DialogResult.OK)
                    {
                        string filepath = main.file_upload.FileName;
                        // The chosen path becomes the worker's argument. If the worker is still
                        // busy with an earlier upload, RunWorkerAsync throws, the catch below logs
                        // it, and the chosen file is not uploaded.
                        uploadNewVersionFileWorker.RunWorkerAsync(filepath);
                    }
                }
                catch (Exception e)
                {
                    Logger.Default.Error(e.Message, e);
                }
            }));
        }

        /// <summary>
        /// Gives the new-version upload worker one progress report per percent change. A repeated
        /// percent is dropped, and values above 100 are reported as 100.
        /// </summary>
        private void setProgress(object sender, UploadFileProgressEventArgs uploadFileProgressEventArgs)
        {
            // The percent comes from UploadFileInfoManager's UploadProgressHandler and is filtered
            // here before it reaches the worker.
            int curPersent = uploadFileProgressEventArgs.percent;

            if (curPersent == lastPercent) //如果已经是当前进度，则不进行重复调用  
                return;

            // The raw percent is stored before it is clamped. A run of values above 100 therefore
            // still counts as repeats of one another, and only the first of them is reported.
            lastPercent = curPersent;
            if (curPersent > 100)  //超过100按100上报  
                curPersent = 100;

            // ReportProgress raises ProgressChanged through the context captured when
            // RunWorkerAsync ran. RunWorkerAsync was called inside main.Invoke, and
            // ReportNewVersionFileUploadProgress still posts to the main form itself.
            uploadNewVersionFileWorker.ReportProgress(curPersent);
        }

        /// <summary>
        /// Runs on the worker thread. For .docx files outside the personal and Crm sources, it
        /// checks the document type before uploading and records the result in xbType. Any other
        /// file keeps whatever xbType it already had.
        /// </summary>
        public void BackGroundWorkerUploadNewVersonFileDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The argument is the path chosen in the dialog by UploadNewVersionFile.
                string filepath = e.Argument.ToString();
                // GetExtension keeps the leading dot, for example ".docx". The Contains test on
                // the lower-cased value also accepts ".DOCX".
                string extension = Alphaleonis.Win32.Filesystem.Path.GetExtension(filepath);
                // Here DocSource is an int compared with the PERSON_DOC and Crm_DOC values, unlike
                // the string DocSource of UploadFrontFileArgs.
                if (extension.ToLower().Contains("docx") && UploadNewVersionFileArgs.UploadData.DocSource != Convert.ToInt32(UploadSource.PERSON_DOC) && UploadNewVersionFileArgs.UploadData.DocSource != Convert.ToInt32(UploadSource.Crm_DOC))
                {
                    EldeToXbrlDocumentType result = EldeToXbrlDocumentType.Unknown;
                    // xbType is reset first. A .docx that passes none of the checks below
                    // therefore uploads as NO_XbrlType, even if the args held another value from
                    // an earlier upload.
                    UploadNewVersionFileArgs.UploadData.xbType = Convert.ToInt32(XbrlType.NO_XbrlType);

                    // The type check runs only while the server switch allows it. If the check
                    // itself throws, xbType stays NO_XbrlType and the upload still goes ahead.
                    if (this.GetOpenXbrlValidatePriviledge())
                    {
                        try
                        {
                            // Any recognised result, meaning anything other than Unknown, records
                            // RD_XBRL and skips the second check. Only Unknown falls through to
                            // CheckBseXbDocument, which can record XBRL.
                            result = XbrlDocumentValidate.CheckEldeToXbDocument(filepath);
                            if (result == EldeToXbrlDocumentType.Unknown)
                            {
                                // 文档类型无法匹配则继续校验是否为普通xbrl文档
                                XbrlType xbrltype = XbrlDocumentValidate.CheckBseXbDocument(filepath);
                                if (xbrltype == XbrlType.XBRL)
                                {
                                    UploadNewVersionFileArgs.UploadData.xbType = Convert.ToInt32(XbrlType.XBRL);
                                }
                            }
                            else
                            {
                                UploadNewVersionFileArgs.UploadData.xbType = Convert.ToInt32(XbrlType.RD_XBRL);
                            }
                        }
                        catch
                        {
                            UploadNewVersionFileArgs.UploadData.xbType = Convert.ToInt32(XbrlType.NO_XbrlType);
                        }
                    }
                }
                // FilePath is written before the manager is built, because the manager receives
                // the whole args object.
                UploadNewVersionFileArgs.FilePath = filepath;
                var uploadNewVersionFileManager = new UploadFileInfoManager(UploadNewVersionFileArgs);


                // Each upload builds a new manager, so this subscription belongs to that instance.
                // setProgress filters repeated values before the worker reports.
                uploadNewVersionFileManager.UploadProgressHandler += setProgress;
                // The progress form keeps this upload's MultiPartUpload. CancelUpload, subscribed
                // next, receives a MultiPartUpload from that form's CancelUpload event and sets
                // its IsCancel.
                main.FrmProgress.MultiPartUpload = uploadNewVersionFileManager.MutiPartUpload;
                // A handler is added every time this runs, and none is ever removed. After n
                // uploads, a cancel reaches n handlers.
                main.FrmProgress.CancelUpload += CancelUpload;
                // BeginInvoke does not wait, so the upload below can begin before the form is
                // visible.
                main.BeginInvoke(new Action(() =>
                {
                    main.FrmProgress.Show();
                    main.FrmProgress.Lbl1Text = "正在上传新版本，请稍后...";
                }));
                // Blocks this worker thread until the upload ends. The completed handler then
                // hides the progress form.
                uploadNewVersionFileManager.UploadNewVersionFile();

            }
            catch (Exception ex)
            {

                // The exception is swallowed, so the worker finishes normally and
                // RunWorkerCompleted still hides the progress form.
                Logger.Default.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Posts the percent to FrmProgress on the UI thread. BeginInvoke lets the caller carry on
        /// without waiting for the form to repaint.
        /// </summary>
        public void ReportNewVersionFileUploadProgress(object sender, ProgressChangedEventArgs e)
        {
            main.BeginInvoke(new Action(() =>
            {
                main.FrmProgress.Progress = e.ProgressPercentage;
            }));
        }

        /// <summary>
        /// Hides the form and puts its bar back to 0, so the next transfer starts from an empty
        /// bar.
        /// </summary>
        public void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            main.BeginInvoke(new Action(() =>
            {
                main.FrmProgress.Hide();
                main.FrmProgress.Progress = 0;

            }));
        }

        /// <summary>
        /// Marks the multipart upload as cancelled and asks the worker to stop. The worker's DoWork
        /// never reads CancellationPending, so the stop happens through the IsCancel flag.
        /// </summary>
        public void CancelUpload(MultiPartUpload multiPartUpload)
        {
            multiPartUpload.IsCancel = true;
            uploadNewVersionFileWorker.CancelAsync();
        }



        /// <summary>
        /// 比较两份文件差异
        /// </summary>
        private void compareTwoFiles(string fileName, string docId, string firstRfsId, string lastRfsId, string v1, string v2, int firstFileSize, int secondFileSize)
        {
            // ext comes from the document's own name. It is used in both cached file names and,
            // through getJsByDocType, to pick the comparison script.
            string ext = Doc.getDocType(fileName);

            // 设置第一个文件路径
            string fileName1 = string.Empty;
            // An example of the cached copy: name "Report", v1 "v3" and ext "docx" give
            // ...\{docId}_{firstRfsId}\Report_v3.docx. A copy found there is reused and never
            // downloaded again.
            string baseDir = Global.getBufferPath(ConstOperation.version + "\\" + docId + "_" + firstRfsId);
            fileName1 = fileName + "_" + v1 + "." + ext;

            // 检查文件目录是否存在 
            Doc.createDirs(baseDir);
            // absolutePath is the cache location of the older version. If a file is already there,
            // its disk check and download are skipped.
            string absolutePath = Alphaleonis.Win32.Filesystem.Path.Combine(new string[] { baseDir, fileName1 });
            string rfsId = string.Empty;
            // One FilePreview serves both disk checks and the script lookup.
            FilePreview filePreviewClient = new FilePreview();

            if (!Doc.existPath(absolutePath))
            {
                // The first three characters are the drive root, such as "C:\", used for the
                // free-space check. This assumes a local drive-letter path.
                string diskCharacter = absolutePath.Substring(0, 3);
                // checkDiskIsOK receives the expected size as text together with the drive root. A
                // false result ends the comparison with nothing launched, and the worker then
                // completes and hides the progress form.
                if (!filePreviewClient.checkDiskIsOK(firstFileSize.ToString(), diskCharacter, FrmMain.GetInstance()))
                {
                    return;
                }

                // The manager works in this version's own cache folder.
                var fvd = new DownloadFileInfoManager(baseDir);
                // Download progress goes to setDownloadFileProcess, which reports it through
                // downloadFileWorker.
                fvd.DownloadFileProgressSpeedHandler += setDownloadFileProcess;
                main.FrmProgress.CancelDownload += cancelDownloadFile;

                //获取下载url
                string destination = fvd.GetOssFileUrl(int.Parse(docId), firstRfsId);

                //如果获取url失败则返回
                if (string.IsNullOrEmpty(destination))
                {
                    return;
                }

                // Invoke waits until the label and form are updated on the UI thread, and only
                // then does the download start.
                main.Invoke(new Action(() =>
                {
                    main.FrmProgress.Lbl1Text = string.Format("正在下载" + fileName1);
                    main.FrmProgress.Show();
                }));
                //下载文档
                String downLoadResult = fvd.DownloadHistoricalVersion
                    (baseDir, destination, fileName1, firstFileSize);
            }

            // 设置第二个文件路径
            string fileName2 = fileName + "_" + v2 + "." + ext;
            string lastDocDir = string.Format(docId + "_" + lastRfsId);
            baseDir = Global.getBufferPath(ConstOperation.version + "\\" + lastDocDir);
            string absolutePath1 = Alphaleonis.Win32.Filesystem.Path.Combine(new string[] { baseDir, fileName2 });
            // The newer version goes through the same cache-or-download steps, using the second
            // size and rfs id.
            if (!Doc.existPath(absolutePath1))
            {
                string diskCharacter = absolutePath1.Substring(0, 3);
                if (!filePreviewClient.checkDiskIsOK(secondFileSize.ToString(), diskCharacter, FrmMain.GetInstance()))
                {
                    return;
                }

                var m = new DownloadFileInfoManager(baseDir);
                m.DownloadFileProgressSpeedHandler += setDownloadFileProcess;
                main.FrmProgress.CancelDownload += cancelDownloadFile;

                //获取下载url
                string destination1 = m.GetOssFileUrl(int.Parse(docId), lastRfsId);

                //如果获取url失败则返回
                if (string.IsNullOrEmpty(destination1))
                {
                    return;
                }

                main.Invoke(new Action(() =>
                {
                    main.FrmProgress.Lbl1Text = string.Format("正在下载" + fileName2);
                    main.FrmProgress.Show();
                }));
                //下载文档
                String downLoadResult = m.DownloadHistoricalVersion
                    (baseDir, destination1, fileName2, secondFileSize);
            }

            // 开始文档比较
            if (Doc.existPath(absolutePath) && Doc.existPath(absolutePath1))
            {
                // 添加只读权限
                System.IO.File.SetAttributes(absolutePath, System.IO.File.GetAttributes(absolutePath) | System.IO.FileAttributes.ReadOnly);
                // ReadOnly is added with a bitwise OR, so the copies' other attributes stay as
                // they were. Later comparisons reuse these same read-only cached files.
                System.IO.File.SetAttributes(absolutePath1, System.IO.File.GetAttributes(absolutePath1) | System.IO.FileAttributes.ReadOnly);
            }
            else
            {
                // If either file is still missing, for example after a failed download or an empty
                // URL, the method returns without launching a comparison.
                return;
            }
            try
            {
                // Writing the ".js" default under HKEY_CLASSES_ROOT makes wscript handle the
                // comparison script as JScript. If the write fails, for example because the user
                // lacks the rights, it is only logged and the launch still goes ahead.
                RegistryKey rgk = Registry.ClassesRoot;

                //防止用户电脑进行配置，先将js文件的运行方式归类
                try
                {
                    // CreateSubKey opens the key when it already exists, so repeated comparisons
                    // only rewrite its default value.
                    RegistryKey key = rgk.CreateSubKey(".js");
                    key.SetValue("", "JSFile");
                }
                catch (Exception e)
                {

                    Logger.Default.Error(e.Message, e);
                }

                // Every path is wrapped in quotes so that spaces survive. The order is script,
                // older version, newer version.
                string args = "\"" + Global.getPath("Tools\\JS") + "\\" + filePreviewClient.getJsByDocType(ext) + "\" \"" + absolutePath + "\" \"" + absolutePath1 + "\"";

                // The process is started and not waited on. The worker therefore completes, and
                // the progress form hides, while the comparison is still open.
                var p = new Process();
                p.StartInfo.FileName = "wscript";
                p.StartInfo.Arguments = args;
                // With UseShellExecute false, wscript is found through the normal executable
                // search rather than through file associations.
                p.StartInfo.UseShellExecute = false;
                p.Start();
            }

            catch (Exception e)
            {

                Logger.Default.Error(e.Message, e);
                // After logging, the error is also shown to the user in a message box with no
                // owner form.
                MessageBox.Show("error = " + e.Message);
            }
        }

        /// <summary>
        /// Requests cancellation of the project-comparison worker only. compareTwoFiles does not
        /// read CancellationPending, so a download already under way continues.
        /// </summary>
        private void cancelDownloadFile()
        {
            downloadFileWorker.CancelAsync();
        }


        /// <summary>
        /// Both version descriptions travel to the worker as one list argument, and the DoWork
        /// handler reads its entries 0 and 1. A second call while a comparison is still running
        /// makes RunWorkerAsync throw InvalidOperationException.
        /// </summary>
        public void CompareFiles(FileVersionDownloadFrontEndArg firstFileArg, FileVersionDownloadFrontEndArg lastFileArg)
        {
            List<FileVersionDownloadFrontEndArg> argList = new List<FileVersionDownloadFrontEndArg>
            {
                firstFileArg,
                lastFileArg
            };
            downloadFileWorker.RunWorkerAsync(argList);
        }

        #region 工作线程操作函数

        /// <summary>
        /// Makes the lower version number the first file, so the comparison always shows older
        /// against newer. Equal numbers take the else branch, which simply swaps the two.
        /// </summary>
        private void backGroundWorkerDownloadFileDoWork(object sender, DoWorkEventArgs eventArgs)
        {
            // The list built by CompareFiles, which always holds exactly two entries.
            List<FileVersionDownloadFrontEndArg> argList = (List<FileVersionDownloadFrontEndArg>)eventArgs.Argument;
            var firstFileArg = argList[0];
            var lastFileArg = argList[1];
            // Example: versions 5 and 2 take the else branch. v1 becomes "v2" and v2 becomes "v5",
            // and the first rfs id and size come from the second argument.
            if (firstFileArg.DocVersionNumber < lastFileArg.DocVersionNumber)
            {
                // Interpolation builds the label, so 3 becomes "v3". String.Format then finds no
                // placeholders and returns that text unchanged.
                var v1 = String.Format($"v{firstFileArg.DocVersionNumber}");
                var v2 = String.Format($"v{lastFileArg.DocVersionNumber}");
                var filename = firstFileArg.FileName;
                var docId = firstFileArg.DocId;
                var firstFileSize = firstFileArg.FileSize;
                var secondFileSize = lastFileArg.FileSize;

                var firstRfsId = firstFileArg.DocRfs;
                var lastRfsId = lastFileArg.DocRfs;
                compareTwoFiles(filename, docId.ToString(), firstRfsId, lastRfsId, v1, v2, firstFileSize, secondFileSize);

            }
            else
            {
                var v1 = String.Format($"v{lastFileArg.DocVersionNumber}");
                var v2 = String.Format($"v{firstFileArg.DocVersionNumber}");

                // Even after the swap, the name and docId still come from firstFileArg, so both
                // versions are treated as belonging to that one document.
                var filename = firstFileArg.FileName;
                var docId = firstFileArg.DocId;
                var firstFileSize = lastFileArg.FileSize;
                var secondFileSize = firstFileArg.FileSize;

                var firstRfsId = lastFileArg.DocRfs;
                var lastRfsId = firstFileArg.DocRfs;
                compareTwoFiles(filename, docId.ToString(), firstRfsId, lastRfsId, v1, v2, firstFileSize, secondFileSize);
            }
        }

        /// <summary>
        /// Same marshalling as the new-version progress handler, for the project-comparison worker.
        /// </summary>
        private void reportDownloadFileUploadProgress(object sender, ProgressChangedEventArgs eventArgs)
        {
            main.BeginInvoke(new Action(() =>
            {
                main.FrmProgress.Progress = eventArgs.ProgressPercentage;
            }));
        }

        /// <summary>
        /// Runs after compareTwoFiles returns or throws, including its early returns on a failed
        /// disk check or an empty download URL.
        /// </summary>
        private void downloadFileWorkerCompleted(object sender, RunWorkerCompletedEventArgs eventArgs)
        {
            main.BeginInvoke(new Action(() =>
            {
                main.FrmProgress.Hide();
                main.FrmProgress.Progress = 0;

            }));
        }

        #endregion

        /// <summary>
        /// Same flow as CompareFiles, but for personal documents. It runs on its own worker, so
        /// both kinds of comparison can run at once.
        /// </summary>
        public void CompareFilesPer(FileVersionPerchildDownloadFrontEndArgs firstFileArg, FileVersionPerchildDownloadFrontEndArgs lastFileArg)
        {
            // Packs the two arguments into one list, as CompareFiles does, and starts
            // downloadFileProsonWorker. A second call while it is busy makes RunWorkerAsync throw.
            List<FileVersionPerchildDownloadFrontEndArgs> argList = new List<FileVersionPerchildDownloadFrontEndArgs>
            {
                firstFileArg,
                lastFileArg
            };
            downloadFileProsonWorker.RunWorkerAsync(argList);
        }

        private void backGroundWorkerDownloadFileProDoWork(object sender, DoWorkEventArgs eventArgs)
        {
            List<FileVersionPerchildDownloadFrontEndArgs> argList = (List<FileVersionPerchildDownloadFrontEndArgs>)eventArgs.Argument;
            var firstFileArg = argList[0];
            // A non-numeric versionNum makes Convert.ToInt32 throw inside DoWork. BackgroundWorker
            // passes that exception to RunWorkerCompleted, whose handler still hides the progress
            // form.
            var lastFileArg = argList[1];
            // versionNum arrives as text, so it is parsed first. Comparing the strings directly
            // would put "10" before "9".
            if (Convert.ToInt32(firstFileArg.versionNum) < Convert.ToInt32(lastFileArg.versionNum))
            {
                // Labels use the version text exactly as given. "12" gives "v12", while "07"
                // compares as 7 but is labelled "v07".
                var v1 = String.Format("v" + firstFileArg.versionNum);

                var v2 = String.Format("v" + lastFileArg.versionNum);

                var filename = firstFileArg.docName;

                var docId = firstFileArg.docId;
                var firstFileSize = firstFileArg.docSize;
                var secondFileSize = lastFileArg.docSize;
                var firstRfsId = firstFileArg.rfsId;
                var lastRfsId = lastFileArg.rfsId;
                compareTwoFilesPerson(filename, docId.ToString(), firstRfsId, lastRfsId, v1, v2, firstFileSize, secondFileSize);
            }
            else
            {
                var v1 = String.Format("v" + lastFileArg.versionNum);

                var v2 = String.Format("v" + firstFileArg.versionNum);
                // As in the project flow, the name and id come from firstFileArg on both branches.
                var filename = firstFileArg.docName;

                var docId = firstFileArg.docId;
                var firstFileSize = lastFileArg.docSize;
                var secondFileSize = firstFileArg.docSize;
                var firstRfsId = lastFileArg.rfsId;
                var lastRfsId = firstFileArg.rfsId;
                compareTwoFilesPerson(filename, docId.ToString(), firstRfsId, lastRfsId, v1, v2, firstFileSize, secondFileSize);
            }
        }
        /// <summary>
        /// 个人文档比较两份文件差异
        /// </summary>
        private void compareTwoFilesPerson(string fileName, string docId, string firstRfsId, string lastRfsId, string v1, string v2, int firstFileSize, int secondFileSize)
        {

            // Follows compareTwoFiles step for step. The only difference is the cancel handler,
            // which targets downloadFileProsonWorker.
            string ext = Doc.getDocType(fileName);

            // 设置第一个文件路径
            string fileName1 = string.Empty;
            // Uses the same version cache root as project comparisons, with one folder per docId
            // and rfs id pair. A copy found there is reused and not downloaded again.
            string baseDir = Global.getBufferPath(ConstOperation.version + "\\" + docId + "_" + firstRfsId);
            fileName1 = fileName + "_" + v1 + "." + ext;

            // 检查文件目录是否存在 
            Doc.createDirs(baseDir);
            string absolutePath = Alphaleonis.Win32.Filesystem.Path.Combine(new string[] { baseDir, fileName1 });
            string rfsId = string.Empty;
            FilePreview filePreviewClient = new FilePreview();

            if (!Doc.existPath(absolutePath))
            {
                string diskCharacter = absolutePath.Substring(0, 3);
                if (!filePreviewClient.checkDiskIsOK(firstFileSize.ToString(), diskCharacter, FrmMain.GetInstance()))
                {
                    return;
                }

                var fvd = new DownloadFileInfoManager(baseDir);
                fvd.DownloadFileProgressSpeedHandler += setDownloadFileProcess;
                // Cancelling from the progress form here targets the personal worker, while
                // progress still goes through setDownloadFileProcess.
                main.FrmProgress.CancelDownload += cancelDownloadFileToPerson;

                //获取下载url
                string destination = fvd.GetOssFileUrl(int.Parse(docId), firstRfsId);

                //如果获取url失败则返回
                if (string.IsNullOrEmpty(destination))
                {
                    return;
                }

                main.Invoke(new Action(() =>
                {
                    main.FrmProgress.Lbl1Text = string.Format("正在下载" + fileName1);
                    main.FrmProgress.Show();
                }));
                //下载文档
                String downLoadResult = fvd.DownloadHistoricalVersion
                    (baseDir, destination, fileName1, firstFileSize);
            }

            // 设置第二个文件路径
            string fileName2 = fileName + "_" + v2 + "." + ext;
            string lastDocDir = string.Format(docId + "_" + lastRfsId);
            baseDir = Global.getBufferPath(ConstOperation.version + "\\" + lastDocDir);
            string absolutePath1 = Alphaleonis.Win32.Filesystem.Path.Combine(new string[] { baseDir, fileName2 });
            if (!Doc.existPath(absolutePath1))
            {
                string diskCharacter = absolutePath1.Substring(0, 3);
                if (!filePreviewClient.checkDiskIsOK(secondFileSize.ToString(), diskCharacter, FrmMain.GetInstance()))
                {
                    return;
                }

                var m = new DownloadFileInfoManager(baseDir);
                m.DownloadFileProgressSpeedHandler += setDownloadFileProcess;
                main.FrmProgress.CancelDownload += cancelDownloadFileToPerson;

                //获取下载url
                string destination1 = m.GetOssFileUrl(int.Parse(docId), lastRfsId);

                //如果获取url失败则返回
                if (string.IsNullOrEmpty(destination1))
                {
                    return;
                }

                main.Invoke(new Action(() =>
                {
                    main.FrmProgress.Lbl1Text = string.Format("正在下载" + fileName2);
                    main.FrmProgress.Show();
                }));
                //下载文档
                String downLoadResult = m.DownloadHistoricalVersion
                    (baseDir, destination1, fileName2, secondFileSize);
            }

            // 开始文档比较
            if (Doc.existPath(absolutePath) && Doc.existPath(absolutePath1))
            {
                // 添加只读权限
                System.IO.File.SetAttributes(absolutePath, System.IO.File.GetAttributes(absolutePath) | System.IO.FileAttributes.ReadOnly);
                System.IO.File.SetAttributes(absolutePath1, System.IO.File.GetAttributes(absolutePath1) | System.IO.FileAttributes.ReadOnly);
            }
            else
            {
                // A file that is still missing after the download steps ends the comparison with
                // no script launched.
                return;
            }
            try
            {
                RegistryKey rgk = Registry.ClassesRoot;

                //防止用户电脑进行配置，先将js文件的运行方式归类
                try
                {
                    RegistryKey key = rgk.CreateSubKey(".js");
                    key.SetValue("", "JSFile");
                }
                catch (Exception e)
                {

                    Logger.Default.Error(e.Message, e);
                }

                // Same argument order as the project comparison: quoted script path, older copy,
                // newer copy.
                string args = "\"" + Global.getPath("Tools\\JS") + "\\" + filePreviewClient.getJsByDocType(ext) + "\" \"" + absolutePath + "\" \"" + absolutePath1 + "\"";

                var p = new Process();
                p.StartInfo.FileName = "wscript";
                p.StartInfo.Arguments = args;
                p.StartInfo.UseShellExecute = false;
                // Started and left running, as in compareTwoFiles, so the worker ends while the
                // comparison is still open.
                p.Start();
            }

            catch (Exception e)
            {

                Logger.Default.Error(e.Message, e);
                MessageBox.Show("error = " + e.Message);
            }
        }
        /// <summary>
        /// Requests cancellation of the personal-comparison worker only.
        /// </summary>
        private void cancelDownloadFileToPerson()
        {
            downloadFileProsonWorker.CancelAsync();
        }
        /// <summary>
        /// Progress handler of downloadFileProsonWorker, posted to FrmProgress on the UI thread.
        /// </summary>
        private void reportDownloadFileUploadPerProgress(object sender, ProgressChangedEventArgs eventArgs)
        {
            main.BeginInvoke(new Action(() =>
            {
                main.FrmProgress.Progress = eventArgs.ProgressPercentage;
            }));
        }

        /// <summary>
        /// Hides the shared progress form and resets its bar when the personal comparison ends,
        /// however DoWork finished.
        /// </summary>
        private void downloadFileWorkerPerCompleted(object sender, RunWorkerCompletedEventArgs eventArgs)
        {
            main.BeginInvoke(new Action(() =>
            {
                main.FrmProgress.Hide();
                main.FrmProgress.Progress = 0;

            }));
        }
        #region 文档上传

        /// <summary>
        /// The upload entry point. Steps: choose files; check quota; ask the server about duplicate
        /// names; let the user settle each clash; build the upload items; create empty folders;
        /// remember the source folder; queue the items. UploadFileReading stays true from the quota
        /// check until the item is queued or the upload stops early.
        /// </summary>
        public void UploadFilesOrFloders()
        {

            #region 开关控制
            // Fetched once on the calling thread and copied into every queued item.
            // GetOpenXbrlValidatePriviledge returns true when its request fails.
            var isOpenXbrlValidatePriviledge = this.GetOpenXbrlValidatePriviledge();
            #endregion

            #region 文档上传前重名校验
            FileverifyData fileverifyData = new FileverifyData();
            FileverifyFileNames fileverifyFileNames = new FileverifyFileNames();
            // Convert.ToInt32 turns a null id into 0 but throws on non-numeric text, and that
            // would happen before any dialog is shown.
            fileverifyFileNames.parentId = Convert.ToInt32(UploadFrontFileArgs.ParentId);
            fileverifyFileNames.projectId = Convert.ToInt32(UploadFrontFileArgs.ProjectId);
            var uploadPathCache = new UploadPathCache();
            // DirectoryList and filelist are filled only for personal uploads. Project and paper
            // uploads fill docInfos instead.
            List<string> DirectoryList = new List<string>(); //文件夹列表
            List<string> filelist = new List<string>(); //文件列表
            string url = string.Empty;
            #endregion

            //文件选择控件
            List<string> files = new List<string>();

            // the picker starts at the last path stored for this source, under the type the switch below stores it
            uploadPathCache.Type = UploadFrontFileArgs.DocSource == "8" ? UploadPathType.PERSON : UploadFrontFileArgs.DocSource == "1" ? UploadPathType.PAPERDOC : UploadFrontFileArgs.DocSource == "0" ? UploadPathType.PROJECT : (UploadPathType?)null;
            // The last path stored for this upload type, used as the picker's start folder.
            string path = uploadPathCache.SelectTopOnePath();
            FileAndFolderSelectedMain filedia = new FileAndFolderSelectedMain(path); //选择文件/文件夹窗体实例化


            Form frm = Global.GetCurrentForm(UploadFrontFileArgs.userdata.orgId, UploadFrontFileArgs.userdata.projectId);//上传视图
            // Only project ("0") and working-paper ("1") uploads own their dialog from the current
            // view. Any other source uses the main form. This is a substring test on "1,0", so ","
            // or "1,0" would also match.
            if (!"1,0".Contains(UploadFrontFileArgs.DocSource)) frm = main;

            // The dialog only opens when this is called off the UI thread. Called on the UI
            // thread, files stays empty and the method returns.
            if (main.InvokeRequired)
            {
                main.Invoke(new MethodInvoker(() =>
                {
                    if (filedia.ShowDialogEx(frm) == DialogResult.OK)
                    {
                        // files is replaced by the picker's list only when the user confirms.
                        files = filedia.SelectedFiles;
                    }
                }));
            }


            // Nothing was chosen, or the picker never opened. UploadFileReading has not been set
            // yet, so there is nothing to undo.
            if (files.Count == 0)
            {
                return;
            }
            // Set before the background task starts. Each early return inside the task clears the
            // flag again, and so does the final queueing step on the UI thread.
            main.UploadFileReading = true;
            folderList.Clear();
            // The quota check, the server requests and the list building run on a pool thread.
            // Only the clash dialog and the queueing hop back to the UI thread, through Invoke or
            // BeginInvoke.
            Task.Run(() =>
            {
                List<string> overFileUploadInfos = new List<string>();
                // overFileUploadInfos collects the expanded file and folder list for the quota
                // check only. The duplicate check and the upload list are built from the original
                // selection.
                if (!checkFlodersFilesSize(files, ref overFileUploadInfos))
                {
                    main.UploadFileReading = false;
                    return;
                }

                #region 上传权限判断

                // Each selected item gets an OperationFile. Its operation flag records whether a
                // clash choice has already produced that item's upload entries.
                List<OperationFile> inlist = new List<OperationFile>();
                foreach (string str in files)
                {
                    OperationFile operationFile = new OperationFile();
                    operationFile.operation = false;
                    operationFile.filepath = str;
                    inlist.Add(operationFile);
                }
                List<DocInfos> docInfos = new List<DocInfos>();

                switch (UploadFrontFileArgs.DocSource)
                {
                    // Personal uploads send plain lists of names, split into folders and files.
                    // Project and paper uploads send DocInfos items instead, with docType 1 for a
                    // folder and 0 for a file.
                    case "8"://个人文档上传重名验证
                        fileverifyFileNames.crmId = Global.loginout.data.userinfo.crmId;
                        url = ConstOperation.DOC_URL + ConstOperation.PerverifyFileNames;
                        // The cache type is set again with the same mapping used before the
                        // picker, so AddPath later stores the start path under it.
                        uploadPathCache.Type = UploadPathType.PERSON;
                        foreach (string item in files)
                        {
                            if (Alphaleonis.Win32.Filesystem.Directory.Exists(item))
                            {
                                // The name after the last backslash, so C:\data\proj gives proj. A
                                // drive root such as D:\ gives an empty name.
                                int numY = item.LastIndexOf("\\");
                                string pathY = item.Substring(numY + 1);
                                DirectoryList.Add(pathY);
                            }
                            else if (Alphaleonis.Win32.Filesystem.File.Exists(item))
                            {
                                int num = item.LastIndexOf("\\");
                                string path1 = item.Substring(num + 1);
                                filelist.Add(path1);
                            }
                        }
                        break;
                    case "0"://项目文档上传重名文档校验
                        url = ConstOperation.DOC_URL + ConstOperation.projectCheckSameNameDoc;
                        uploadPathCache.Type = UploadPathType.PROJECT;

                        foreach (string item in files)
                        {
                            DocInfos docInfo = new DocInfos();

                            if (Alphaleonis.Win32.Filesystem.Directory.Exists(item))
                            {
                                int num = item.LastIndexOf("\\");
                                docInfo.docName = item.Substring(num + 1);
                                docInfo.docType = 1; //文件夹
                                docInfos.Add(docInfo);
                            }
                            else if (Alphaleonis.Win32.Filesystem.File.Exists(item))
                            {
                                int num = item.LastIndexOf("\\");
                                docInfo.docName = item.Substring(num + 1);
                                docInfo.docType = 0; //文件
                                docInfos.Add(docInfo);
                            }
                        }
                        break;
                    case "1"://底稿上传重名文档校验
                        url = ConstOperation.DOC_URL + ConstOperation.paperCheckSameNameDoc;
                        uploadPathCache.Type = UploadPathType.PAPERDOC;

                        foreach (string item in files)
                        {
                            DocInfos docInfo = new DocInfos();
                            if (Alphaleonis.Win32.Filesystem.Directory.Exists(item))
                            {

                                int num = item.LastIndexOf("\\");
                                docInfo.docName = item.Substring(num + 1);
                                docInfo.docType = 1; //文件夹
                                docInfos.Add(docInfo);
                            }
                            else if (Alphaleonis.Win32.Filesystem.File.Exists(item))
                            {

                                int num = item.LastIndexOf("\\");
                                docInfo.docName = item.Substring(num + 1);
                                docInfo.docType = 0; //文件
                                docInfos.Add(docInfo);
                            }
                        }
                        break;
                    default:
                        break;
                }

                // One request object carries both shapes, the personal name lists and the DocInfos
                // list. For any one source, only the part its case filled holds entries.
                fileverifyFileNames.docNames = filelist;
                fileverifyFileNames.dirNames = DirectoryList;
                fileverifyData.data = fileverifyFileNames;

                GalviRia.Common.Request requestClient = new GalviRia.Common.Request();
                fileverifyFileNames.docInfos = docInfos;

                // A blocking request on the pool thread. Its reply decides whether the upload goes
                // on and which names clash.
                string result = requestClient.submitRequest(url, fileverifyData);
                List<FileCheckedViewModel> fileCheckedViewList = null;

                // A code other than "0" ends the upload after the server's own message is shown in
                // front of frm.
                string resultcode = ToolUtils.getJson(result, ConstOperation.KeyOfCode);
                if (resultcode.Equals("0") == false)
                {
                    string resultmsg = ToolUtils.getJson(result, ConstOperation.KeyOfMsg);
                    FrmMain.Instance.Value.csToFront_showTips(resultmsg, frm);
                    main.UploadFileReading = false;
                    return;
                }

                //必须在这里进行判断,因为错误很有可能不一定是json类型，这样会报错
                if (UploadFrontFileArgs.DocSource.Equals("2") == false && UploadFrontFileArgs.DocSource.Equals("8") == false)
                {
                    // For project and paper sources, datas lists the clashing names. An empty
                    // array means no clash and leaves fileCheckedViewList null.
                    string messages = ToolUtils.getJson(result, ConstOperation.KeyOfDatas);

                    List<DataItemViewModel> messageList = JsonConvert.DeserializeObject<List<DataItemViewModel>>(messages);

                    if (messageList.Count > 0)
                    {
                        try
                        {

                            // Invoke blocks this task until the user has answered the clash
                            // dialog, so fileCheckedViewList is set before it is read below.
                            main.Invoke(new Action(() =>
                            {
                                try
                                {
                                    string IsTips = ToolUtils.GetLoginConfig("IsShowTips");
                                    // The user's choices come back as FileCheckedViewModel items,
                                    // each carrying a FileName and the chosen selectType.
                                    fileCheckedViewList = FileCheckedDialog.FileCheckedConfrimDialog(messageList, IsTips);
                                    // After the first clash dialog, the tips setting is stored as
                                    // "false", so later dialogs are shown without the tip.
                                    ToolUtils.SaveLoginConfig("IsShowTips", "false");

                                }
                                catch (Exception ex)
                                {

                                    Logger.Default.Error(ex.Message, ex);
                                }
                            }));

                        }
                        catch (Exception ex)
                        {
                            Logger.Default.Error(ex.Message, ex);
                        }


                    }
                }


                #endregion
                // Both dictionaries stay empty in this flow, because nothing below adds to them.
                // addFileUploadInfoToList therefore finds no existing entry for any file and marks
                // each one new with opationType 2, so the user's clash choice reaches the queue
                // only through uploadWay.
                Dictionary<string, object> pathToList = new Dictionary<string, object>();

                Dictionary<string, object> lockList = new Dictionary<string, object>();
                List<UploadFrontEndFileArgs> UploadfileList = new List<UploadFrontEndFileArgs>();
                // An empty list means the user dismissed every clash, so nothing is uploaded. A
                // null list, meaning no clashes or no dialog, goes on to upload everything.
                if (fileCheckedViewList?.Count == 0)
                {
                    main.UploadFileReading = false;
                    return;
                }
                else
                {

                    if (fileCheckedViewList?.Count > 0)
                    {

                        // Choices are applied first. The items they cover are marked, and the pass
                        // over unhandled items below then skips them.
                        foreach (FileCheckedViewModel view in fileCheckedViewList)
                        {
                            foreach (OperationFile file in inlist)
                            {
                                // The last backslash segment, so C:\data\a.txt gives a.txt, which
                                // must equal the dialog's FileName exactly.
                                string[] files1 = file.filepath.Split('\\');
                                string path2 = files1[files1.Length - 1];
                                // The user's choice is matched by the last path segment. Each
                                // selected item is used at most once, so two entries with the same
                                // name take their choices in order.
                                if (path2.Equals(view.FileName) && file.operation == false)
                                {
                                    List<string> filepath = new List<string>();
                                    filepath.Add(file.filepath);
                                    // One item at a time, so each result list can be tagged with
                                    // that item's own choice.
                                    List<UploadFrontEndFileArgs> list = this.AddFileOrFileFlodersToList(filepath, pathToList, lockList, Convert.ToInt32(view.selectType));
                                    if (list != null)
                                    {
                                        foreach (UploadFrontEndFileArgs e2 in list)
                                        {
                                            // selectType is 0-based and uploadWay is 1-based.
                                            // Items with no clash get uploadWay "1", the same as
                                            // selectType 0.
                                            e2.uploadWay = (Convert.ToInt32(view.selectType) + 1).ToString();
                                            e2.IsOpenXbrlValidatePriviledge = isOpenXbrlValidatePriviledge;
                                            UploadfileList.Add(e2);
                                        }
                                        // AddFileOrFileFlodersToList always returns a list,
                                        // possibly empty, so the item is marked handled even when
                                        // every file inside it was filtered out.
                                        file.operation = true;
                                    }

                                    break;
                                }

                            }
                        }
                    }

                    // Items with no clash choice go through with operateType 0 and uploadWay "1".
                    foreach (OperationFile file in inlist)
                    {
                        if (file.operation == false)
                        {
                            List<string> filepath = new List<string>();
                            filepath.Add(file.filepath);
                            List<UploadFrontEndFileArgs> list = this.AddFileOrFileFlodersToList(filepath, pathToList, lockList, 0);
                            if (list != null)
                            {
                                foreach (UploadFrontEndFileArgs e2 in list)
                                {
                                    e2.uploadWay = (1).ToString();
                                    e2.IsOpenXbrlValidatePriviledge = isOpenXbrlValidatePriviledge;
                                    UploadfileList.Add(e2);
                                }

                            }
                        }
                    }


                    // Sends the empty folders that AddFileOrFileFlodersToList queued in
                    // folderList, before the files are queued. Its return value is not checked.
                    BatchCreateEmptyDir();
                    // The folder of the first selected item is saved as the start path for the
                    // next selection dialog. For example, "C:\a\b.txt" saves "C:\a\".
                    var file0 = files[0];
                    var num = file0.LastIndexOf("\\");
                    var result2 = file0.Substring(0, num + 1);
                    //插入上传路径选择数据
                    uploadPathCache.Path = result2;
                    uploadPathCache.AddPath();
                    // The transfer form instance is fetched here. The older transfer path queues
                    // into it from this pool thread, before the UI hop.
                    var trans = FrmNewTransForm.GetInstance_Trans();

                    if (ConstOperation.NewTransform == false) trans.AddFileToQueue(UploadfileList);
                    // An async lambda passed as an Action runs as async void on the UI thread. The
                    // reading flag is cleared only after queueing and showing are done.
                    main.BeginInvoke(new Action(async () =>
                    {
                        if (ConstOperation.NewTransform == true)
                        {
                            // The new transfer form queues asynchronously, and ShowTransferWindow
                            // is then called with 0.
                            await FrmNewTransForm.GetInstance_Trans().AddFileToQueueAsync(UploadfileList);
                            FrmMain.ShowTransferWindow(0);
                        }
                        else
                        {
                            // lb_upload_Click is called directly with a null sender and args, and
                            // then the form is shown and brought to the front.
                            trans.lb_upload_Click(null, null);
                            trans.glo_user_id = main.main_userId;
                            trans.Show();
                            trans.BringToFront();
                        }
                        main.UploadFileReading = false;
                    }));

                }
            });
        }
        #endregion

        #region 群聊文档上传
        /// <summary>
        /// 上传附件或文件夹到跨端文档进群
        /// </summary>
        public void UploadGlobalChatFiles(bool isSingleFloder = false, string webstr = "")
        {
            // isSingleFloder true uses the plain multi-select file dialog, which can pick files
            // only. false uses the file-and-folder picker.
            List<string> files = new List<string>();

            if (isSingleFloder)
            {
                main.Invoke(new Action(() =>
                {
                    // Multiselect is turned on here, unlike in the new-version dialog, and the
                    // filter shows every file.
                    main.file_upload.Multiselect = true;
                    main.file_upload.AutoUpgradeEnabled = false;
                    main.file_upload.Filter = "所有文件 (*.*)|*.*";
                    main.file_upload.FileName = "";
                    var result = main.file_upload.ShowDialog(main);
                    if (result == DialogResult.OK)
                    {
                        files = main.file_upload.FileNames.ToList();
                    }
                }));
            }
            else
            {
                // A null start path: group-chat uploads do not read the path cache before opening
                // the picker.
                FileAndFolderSelectedMain filedia = new FileAndFolderSelectedMain(null); //选择文件/文件夹窗体实例化

                // The picker becomes an owned form of main, so it stays above the main window.
                main.AddOwnedForm(filedia);

                // As with UploadFilesOrFloders, the picker only opens when this is called off the
                // UI thread.
                if (main.InvokeRequired)
                {
                    main.Invoke(new MethodInvoker(() =>
                    {
                        if (filedia.ShowDialogEx(main) == DialogResult.OK)
                        {
                            files = filedia.SelectedFiles;
                        }
                    }));
                }

            }

            // A cancelled or unopened picker ends here with nothing queued and no path stored.
            if (files.Count == 0)
            {
                return;
            }
            var uploadPathCache = new UploadPathCache();
            // The chosen folder is stored under the GroupChat type, separate from the project,
            // paper and personal start paths.
            uploadPathCache.Type = UploadPathType.GroupChat;
            var file0 = files[0];
            var num = file0.LastIndexOf("\\");
            var result2 = file0.Substring(0, num + 1);
            uploadPathCache.Path = result2;
            uploadPathCache.AddPath();

            // No quota or clash checks run for group-chat uploads. The paths go straight to the
            // queue together with webstr.
            AddFileToUploadQueue(webstr, files);
        }
        #endregion
        /// <summary>
        /// 添加文件到上传队列
        /// </summary>
        /// <param name="webstr"></param>
        /// <param name="files"></param>
        /// <param name="showForm"></param>
        public void AddFileToUploadQueue(string webstr, List<string> files, bool showForm = true)
        {
            // The list is built on a pool thread and handed to the UI thread with BeginInvoke, so
            // the caller returns at once.
            Task.Factory.StartNew(() =>
            {

                // Each path becomes an item carrying only FilePath. Context fields such as
                // DocSource, ParentId and userdata stay unset.
                var allFileUploadInfos = files.Select(fl => new UploadFrontEndFileArgs
                {
                    FilePath = fl

                }).ToList();
                // Every item is tagged with the "GlobalChat" marker and the caller's webstr. The
                // Select changes and returns the same objects, so no copies are made.
                allFileUploadInfos = allFileUploadInfos.Select(r =>
                {
                    r.GlobalChat = "GlobalChat";
                    r.webstr = webstr;
                    return r;
                }).ToList();
                main.BeginInvoke(new Action(async () =>
                {
                    // On this path showForm has no effect. ShowTransferWindow is called after
                    // queueing whatever showForm says.
                    if (ConstOperation.NewTransform == true)
                    {
                        await FrmNewTransForm.GetInstance_Trans().AddFileToQueueAsync(allFileUploadInfos);
                        FrmMain.ShowTransferWindow(0);
                        main.UploadFileReading = false;
                    }
                    else
                    {
                        FrmNewTransForm trans = FrmNewTransForm.GetInstance_Trans();
                        trans.glo_user_id = main.main_userId;
                        // showForm matters only for the older transfer form. false queues the
                        // files without showing or raising the form.
                        if (showForm)
                        {

                            trans.Show();
                            trans.BringToFront();
                        }
                        trans.AddFileToQueue(allFileUploadInfos);
                    }
                }));
            });
        }

        /// <summary>
        /// 检查上传文件大小
        /// </summary>
        private bool checkFlodersFilesSize(List<string> fileInfos, ref List<string> files)
        {
            // Builds the full list for the quota check: each selected file, and each selected
            // folder followed by its contents from Director. Paths that are neither a file nor a
            // folder are left out.
            foreach (string item in fileInfos)
            {
                //上传文件
                if (Alphaleonis.Win32.Filesystem.File.Exists(item))
                {
                    files.Add(item);
                }
                else if (Alphaleonis.Win32.Filesystem.Directory.Exists(item))
                {
                    files.Add(item);
                    Director(item, ref files);

                }
            }

            // int.Parse needs numeric text in DocSource. Personal documents use the personal quota
            // request, and every other source uses checkFlodersSize.
            if (int.Parse(UploadFrontFileArgs.DocSource) == Convert.ToInt32(UploadSource.PERSON_DOC))
            {
                return checkFlodersPerSize(files);
            }
            else
            {
                return checkFlodersSize(files);
            }
        }

        /// <summary>
        /// Asks the server for the personal disk totals and compares a running sum of the selected
        /// files' sizes with the room left. Any failure shows an alert and returns false.
        /// </summary>
        private bool checkFlodersPerSize(List<string> files)
        {

            // The request is sent with a null body, so requestArgs is never sent.
            string checkSpaceUrl = ConstOperation.DOC_URL + ConstOperation.PERSON_queryDiskFileByCondition;

            var request = new Request();
            CheckSpacePerRequestArgs requestArgs = new CheckSpacePerRequestArgs
            {
                Token = Global.loginout.data.token,
                userid = UploadFrontFileArgs.userdata.userId,
                crmid = Global.loginout.data.userinfo.crmId == null ? "0" : Global.loginout.data.userinfo.crmId
            };
            string result = request.submitRequest(checkSpaceUrl, null);
            string result_code = ToolUtils.getJson(result, ConstOperation.KeyOfStatus);
            // Any status other than S200 fails the check. "-502" gets the login-expired message,
            // and every other status a generic error.
            if (result_code != ServerResultStatus.S200)
            {
                string tips = "登录用户失效，请重新登陆！";
                if (result_code.Equals("-502"))
                {
                    ExAlert.GetInstance().ShowAlert(string.Format(tips), Global.GetCurrentForm(UploadFrontFileArgs.userdata.orgId, UploadFrontFileArgs.userdata.projectId));
                }
                else
                {
                    ExAlert.GetInstance().ShowAlert(string.Format("系统出现异常，请稍后重试！"), Global.GetCurrentForm(UploadFrontFileArgs.userdata.orgId, UploadFrontFileArgs.userdata.projectId));
                }
                return false;

            }

            string data = ToolUtils.getJson(result, "data");
            long totalSpace = Convert.ToInt64(ToolUtils.getJson(data, "totalSpace"));
            long nowSpace = Convert.ToInt64(ToolUtils.getJson(data, "nowSpace"));

            // usedSpace is the room the upload may fill, as checked below. Example: totalSpace 100
            // and nowSpace 30 give 70, so the upload stops once the selected files add up to more
            // than 70.
            long usedSpace = totalSpace - nowSpace;
            // beUsedSpace adds up FileInfo.Length values, which are byte counts.
            long beUsedSpace = 0;
            foreach (string item in files)
            {
                // Folders fail FileInfo.Exists, so only real files count toward the total. The
                // check stops as soon as the running total goes past the limit.
                FileInfo fileInfo = new FileInfo(item);
                if (fileInfo.Exists)
                {
                    beUsedSpace += fileInfo.Length;
                    if (beUsedSpace > usedSpace)
                    {
                        ExAlert.GetInstance().ShowAlert(string.Format("可用空间不足，请联系组织归属者扩容"), Global.GetCurrentForm(UploadFrontFileArgs.userdata.orgId, UploadFrontFileArgs.userdata.projectId));
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 检查上传文件大小
        /// </summary>
        /// <param name="files"></param>
        /// <returns></returns>
        private bool checkFlodersSize(List<string> files)
        {

            // Project and paper quota check. UploadFiles also calls it directly, for every source.
            string checkSpaceUrl = ConstOperation.DOC_URL + ConstOperation.GetSpaceSize;

            var request = new Request();
            CheckSpaceRequestArgs requestArgs = new CheckSpaceRequestArgs
            {
                LoginType = ConstOperation.loginType,
                ProjectId = UploadFrontFileArgs.userdata.projectId,
                Token = Global.loginout.data.token,
                UserId = UploadFrontFileArgs.userdata.userId,
                userdata = UploadFrontFileArgs.userdata
            };
            string result = request.submitRequest(checkSpaceUrl, requestArgs);
            string result_code = ToolUtils.getJson(result, ConstOperation.KeyOfStatus);
            // Any status other than S200 shows a generic alert and fails the check.
            if (result_code != ServerResultStatus.S200)
            {
                ExAlert.GetInstance().ShowAlert(string.Format("出现异常"), Global.GetCurrentForm(UploadFrontFileArgs.userdata.orgId, UploadFrontFileArgs.userdata.projectId));
                return false;
            }

            string data = ToolUtils.getJson(result, "data");
            // data must be a plain integer, the space that is left. A value that is not numeric
            // makes long.Parse throw.
            long spaceSize = long.Parse(data);
            long useSize = 0;
            // Example: 1000 left and files of 600 and 500 bytes. The sum reaches 1100 on the
            // second file, so the page handler runs and false is returned. Folders are skipped
            // because FileInfo.Exists is false for them.
            foreach (string item in files)
            {
                FileInfo fileInfo = new FileInfo(item);
                if (fileInfo.Exists)
                {
                    useSize += fileInfo.Length;
                    if (useSize > spaceSize)
                    {
                        // A full project or paper space is handed to the web page to handle,
                        // instead of showing an alert here.
                        ChromWeb.Instance.Chrome.ExecuteJavaScriptAsync("PC.pcSpaceIsFullHandle('" + (UploadFrontFileArgs.userdata.orgId) + "','" + (UploadFrontFileArgs.userdata.projectId) + "')");
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 获取文件上传的父目录
        /// </summary>
        private bool getParentDirFiles(ref Dictionary<string, object> pathToList, List<string> file)
        {
            // The caller's dictionary is replaced with a new one through ref, so anything it held
            // before is discarded.
            pathToList = new Dictionary<string, object>();

            int result = initCurrentDirChildFileInfos(pathToList, file);

            // Maps initCurrentDirChildFileInfos codes to messages: 301 means network, -501 means
            // system, 0 means success. Any other code fails with no message.
            if (result == 301)
            {
                ExAlert.GetInstance().ShowAlert("网络异常，请稍后重试!", main);
                return false;
            }
            else if (result == -501)
            {
                ExAlert.GetInstance().ShowAlert("系统异常!", main);
                return false;
            }
            else if (result == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获取文件上传的父目录
        /// </summary>
        private bool getParentDirLockedFiles(ref Dictionary<string, object> lockList, List<string> files)
        {
            // Same replacement through ref, and the same status-to-message mapping as
            // getParentDirFiles, applied to the lock list.
            lockList = new Dictionary<string, object>();
            int result = initCurrentDirChildLockInfos(lockList, files);

            if (result == 301)
            {
                ExAlert.GetInstance().ShowAlert("网络异常，请稍后重试!", main);
                return false;
            }
            else if (result == -501)
            {
                ExAlert.GetInstance().ShowAlert("系统异常!", main);
                return false;
            }
            else if (result == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 文件添加到文件结果
        /// </summary>
        private List<UploadFrontEndFileArgs> AddFileOrFileFlodersToList(List<string> files, Dictionary<string, object> pathToList
            , Dictionary<string, object> lockList, int operateType)
        {
            FileInfo fileInfo = null;
            List<UploadFrontEndFileArgs> allFileUploadInfos = new List<UploadFrontEndFileArgs>();
            for (int i = 0; i < files.Count; i++)
            {
                // isFirstFolder and uploadDir work as a pair. uploadDir holds the selected name
                // only until the first file or empty folder of this item is recorded, and is then
                // cleared, so only that first record receives the selected name.
                bool isFirstFolder = true;
                string uploadDir = string.Empty;
                string localFilePath = files[i];
                // GetFileName returns the last segment, so a selected folder C:\data\proj gives
                // proj.
                string folderName = Alphaleonis.Win32.Filesystem.Path.GetFileName(localFilePath);
                uploadDir = folderName;
                // FileInfo is built for folders as well. Only its Directory, DirectoryName and
                // Attributes are read. Hidden is tested below on the text of the attribute flags,
                // so any mix that includes Hidden, such as "Hidden, Archive", is excluded.
                fileInfo = new FileInfo(localFilePath);

                // localFilePath becomes the parent folder with a trailing separator, written as the
                // selected path writes it. A drive root already ends in "\", so it gets no second
                // one. replacePath is then the selected name relative to that parent.
                if (fileInfo.Directory.Root.Name == fileInfo.DirectoryName)
                    localFilePath = fileInfo.DirectoryName;
                else
                    localFilePath = localFilePath.Remove(localFilePath.Length - folderName.Length);
                // Replace removes every occurrence of the parent text, so C:\data\proj with parent
                // C:\data\ leaves proj.
                string replacePath = files[i].Replace(localFilePath, "");
                //文件
                if (Alphaleonis.Win32.Filesystem.File.Exists(files[i]) && fileInfo.Attributes.ToString().Contains("Hidden") == false)
                {
                    // A directly selected file passes InterFaceType 0. Files found inside a
                    // selected folder pass 1.
                    addFileUploadInfoToList(files[i], replacePath, pathToList, lockList, allFileUploadInfos, operateType, localFilePath, uploadDir, "0", 0);

                    if (isFirstFolder == true)
                    {
                        uploadDir = string.Empty;
                        isFirstFolder = false;
                    }
                }
                //是文件夹
                else if (Alphaleonis.Win32.Filesystem.Directory.Exists(files[i]) && fileInfo.Attributes.ToString().Contains("Hidden") == false)
                {

                    // AllDirectories lists every nested file and folder in one array. Each
                    // subfolder therefore appears as its own entry, and its files appear as
                    // separate entries too.
                    string[] fileSystemEntriesa = Alphaleonis.Win32.Filesystem.Directory.GetFileSystemEntries(files[i], "*.*", System.IO.SearchOption.AllDirectories);
                    if (fileSystemEntriesa != null && fileSystemEntriesa.Length != 0)
                    {
                        foreach (string file in fileSystemEntriesa)
                        {
                            FileInfo fileInfo1 = new FileInfo(file);

                            // A folder produces a record of its own only when it is empty. A
                            // folder with contents is represented by the FileDir of the files
                            // inside it.
                            if (Alphaleonis.Win32.Filesystem.Directory.Exists(file))
                            {
                                // Exact attribute match. A hidden folder that has any other flag
                                // set is still walked.
                                if (fileInfo1.Attributes == (System.IO.FileAttributes.Hidden | System.IO.FileAttributes.Directory))
                                {
                                    continue;
                                }

                                // A second recursive listing decides whether this subfolder is
                                // empty.
                                string[] fileSystemEntries = Alphaleonis.Win32.Filesystem.Directory.GetFileSystemEntries(file, "*.*", System.IO.SearchOption.AllDirectories);

                                // DocSource is a string, so Equals(1) is never true. Only truly
                                // empty subfolders reach this point.
                                if (!(fileSystemEntries != null && fileSystemEntries.Length != 0) || UploadFrontFileArgs.DocSource.Equals(1))
                                {
                                    if (!pathToList.ContainsKey(replacePath))
                                    {
                                        // Debug.WriteLine is compiled only when DEBUG is defined,
                                        // which the #define at the top of the file ensures.
                                        Debug.WriteLine(file);
                                        createEmptyDir(file, uploadDir, localFilePath);
                                        if (isFirstFolder == true)
                                        {
                                            uploadDir = "";
                                            isFirstFolder = false;
                                        }
                                    }
                                }

                            }
                            else
                            {
                                // hasSkipFile drops files under hidden folders, hidden archive
                                // files, temporary "~" files and files without a name or
                                // extension.
                                if (hasSkipFile(file))
                                {
                                    continue;
                                }
                                if (fileInfo1.Exists)
                                {
                                    // InterFaceType 1 marks a file reached through a selected
                                    // folder.
                                    addFileUploadInfoToList(file, replacePath, pathToList, lockList, allFileUploadInfos, operateType, localFilePath, uploadDir, "0", 1);
                                    if (isFirstFolder == true)
                                    {
                                        uploadDir = "";
                                        isFirstFolder = false;
                                    }

                                }
                            }
                        }
                    }
                    else
                    {
                        if (!pathToList.ContainsKey(replacePath))
                        {

                            // A folder with no contents: the parent path becomes the folder's own
                            // full path. createEmptyDir then gets the same value for localPath and
                            // the parent, and records the folder under its own name.
                            localFilePath = localFilePath.Replace("\\\\", "\\");
                            localFilePath += folderName;

                            createEmptyDir(files[i], uploadDir, localFilePath);
                            if (isFirstFolder == true)
                            {
                                uploadDir = string.Empty;
                                isFirstFolder = false;
                            }
                        }
                    }


                }


            }


            // Never null. An empty list means everything in the selection was hidden, skipped,
            // left out by a clash choice, or turned into empty-folder records.
            return allFileUploadInfos;
        }

        /// <summary>
        /// Builds the upload item for one file. FileDir is the path relative to the selected
        /// parent, with "/" separators, and is used to find an existing server entry. No clash
        /// means a new upload (opationType 2 marks it new). Type 1 overwrites the existing record
        /// and carries over its lock. Type 0 uploads as a new copy. Type 2 on a clash skips the
        /// file.
        /// </summary>
        private void addFileUploadInfoToList(string localFilePath, string replacePath, Dictionary<string, object> pathToList
            , Dictionary<string, object> lockList
            , List<UploadFrontEndFileArgs> allFileUploadInfos
            , int opationType, string selectParentPath, string selectFileName, string FileType, int InterFaceType)
        {
            //文件名称替换
            replacePath = Alphaleonis.Win32.Filesystem.Path.GetFileName(replacePath);
            // "~" already covers "~$". Office temporary files are never uploaded.
            if (replacePath.StartsWith("~") || replacePath.StartsWith("~$"))
            {
                // For a file found inside a selected folder, replacePath is the selected folder's
                // name, so this test looks at that name. Such files were already screened by
                // hasSkipFile.
                return;
            }

            // FileName comes from Doc.getFullName of the local path, not from replacePath.
            string fileNameStr = Doc.getFullName(localFilePath);

            // The item copies the upload context. UploadDir starts empty and IsLock starts as
            // "False", and IsLock changes only when an existing locked record is overwritten.
            UploadFrontEndFileArgs singleFileUploadInfo = new UploadFrontEndFileArgs
            {
                FilePath = localFilePath,
                FileName = fileNameStr,
                FileType = FileType,

                UserId = UploadFrontFileArgs.userdata.userId,
                Token = UploadFrontFileArgs.Token,
                ProjectId = UploadFrontFileArgs.userdata.projectId,
                SourceName = UploadFrontFileArgs.SourceName,
                ProjectName = UploadFrontFileArgs.ProjectName,
                PaperFlag = UploadFrontFileArgs.PaperFlag,
                DocSource = UploadFrontFileArgs.DocSource,
                ParentId = UploadFrontFileArgs.ParentId,
                IsLock = false.ToString(),
                UploadDir = string.Empty,
                userdata = UploadFrontFileArgs.userdata,
                InterFacePerson = InterFaceType,
                CrmId = UploadFrontFileArgs.CrmId,
                CrmType = UploadFrontFileArgs.CrmType
            };
            // Example: selectParentPath "C:\data\" and file "C:\data\proj\a.txt" give FileDir
            // "proj/a.txt".
            var fileDir = localFilePath.Replace(selectParentPath, string.Empty).Replace("\\", "/");

            singleFileUploadInfo.FileDir = fileDir;


            if (!pathToList.ContainsKey(fileDir))
            {
                singleFileUploadInfo.FileBusinessInfos = new FileBusinessInfos
                {
                    opationType = 2
                };

                allFileUploadInfos.Add(singleFileUploadInfo);
            }
            else
            {
                if (opationType != 2)
                {
                    // The stored JSON record is turned back into FileBusinessInfos by writing it
                    // out as text and deserializing that text.
                    string result = pathToList[fileDir].ToString();
                    FileBusinessInfos fileBusinessInfos = JsonConvert.DeserializeObject<FileBusinessInfos>(result);

                    // The user's choice replaces whatever opationType the server record carried.
                    fileBusinessInfos.opationType = opationType;
                    if (opationType == 1)
                    {
                        singleFileUploadInfo.FileBusinessInfos = fileBusinessInfos;

                        // lockList is keyed by server id, so the lock is found through the
                        // existing record's Id.
                        if (lockList.ContainsKey(fileBusinessInfos.Id))
                        {
                            singleFileUploadInfo.IsLock = true.ToString();
                        }
                    }
                    else
                    {
                        singleFileUploadInfo.FileBusinessInfos = new FileBusinessInfos();
                        // Personal uploads keep their own FileDir and ParentId. Only other sources
                        // are moved under the clashing record's parent.
                        if (!Convert.ToInt32(singleFileUploadInfo.DocSource).Equals(Convert.ToInt32(UploadSource.PERSON_DOC)))
                        {
                            // For non-personal sources the new copy goes straight under the
                            // clashing record's parent, so its relative folder is cleared.
                            singleFileUploadInfo.ParentId = fileBusinessInfos.ParentId;
                            singleFileUploadInfo.FileDir = string.Empty;
                        }
                    }
                    allFileUploadInfos.Add(singleFileUploadInfo);
                }
            }

        }

        /// <summary>
        /// Shared by both comparison flows, but it always reports through downloadFileWorker.
        /// Values above 100 are clamped.
        /// </summary>
        private void setDownloadFileProcess(object sender, DownloadFileProgressEventArgs eventArgs)
        {

            // Progress comes from DownloadFileInfoManager's DownloadFileProgressSpeedHandler, for
            // whichever comparison is downloading.
            int currentProgress = eventArgs.Progress;
            if (currentProgress > 100)
                currentProgress = 100;
            downloadFileWorker.ReportProgress(currentProgress);
        }

        /// <summary>
        /// 获取指定服务器目录下所有文件信息（私人文档，项目文档，底稿文档）
        /// </summary>
        private bool GetUploadDirAllFIleInfo(out Dictionary<string, JObject> pathToFileInfo, List<string> files)
        {
            // Assigned before any return, so callers get an empty map when the request fails.
            pathToFileInfo = new Dictionary<string, JObject>();

            // int.Parse needs numeric text in DocSource. queryDocFile uses the number to pick the
            // list endpoint and the request shape.
            int upload_source = int.Parse(UploadFrontFileArgs.DocSource);

            // docType 0 asks for file records in ParentId. They are keyed by docName, with no
            // folder path, and are also added to the shared id cache.
            string result = queryDocFile(UploadFrontFileArgs.ParentId, upload_source, 0, files);

            string result_code = ToolUtils.getJson(result, ConstOperation.KeyOfStatus);
            // Status 301 is reported as a network problem. Anything other than 200 or 301 gets the
            // generic retry message below.
            if (ServerResultStatus.S301.Equals(result_code))
            {
                ExAlert.GetInstance().ShowAlert("网络异常，请稍后重试!", main);
                return false;
            }
            if (ServerResultStatus.S200.Equals(result_code))
            {
                string datas = ToolUtils.getJson(result, ConstOperation.KeyOfDatas);
                JArray jsonArray = ToolUtils.getJsonArrayObj(datas);
                // A 200 reply with no array, or an empty one, still succeeds with an empty map, so
                // every file is then treated as new.
                if (null != jsonArray && jsonArray.Count > 0)
                {
                    for (int i = 0; i < jsonArray.Count; i++)
                    {
                        JObject jsObj = (JObject)jsonArray[i];

                        string serverId = jsObj["id"].ToString();
                        if (!projFileList.ContainsKey(serverId))
                        {
                            projFileList.Add(serverId, jsObj);
                        }

                        string serverFilePath = jsObj["docName"].ToString();
                        // Keyed by docName only, the same key addFileToList looks up with each
                        // file's full name. When two records share a name, the first one is kept.
                        if (!pathToFileInfo.ContainsKey(serverFilePath))
                        {
                            pathToFileInfo.Add(serverFilePath, jsObj);
                        }
                    }
                }
                return true;
            }
            else
            {
                ExAlert.GetInstance().ShowAlert("其他异常，请稍后重试!", main);
                return false;
            }
        }

        /// <summary>
        /// 获得受限制的文件信息
        /// </summary>
        private bool GetUploadDirLockedFileInfo(out Dictionary<string, JObject> lockList, List<string> files)
        {

            // Assigned before any return, so a failed request leaves the caller with an empty map.
            lockList = new Dictionary<string, JObject>();

            int upload_source = int.Parse(UploadFrontFileArgs.DocSource);

            // docType 0, so the lock query carries file names only, not folder names.
            string result = queryProjectLockFile(UploadFrontFileArgs.ParentId, upload_source, 0, files);
            string result_code = ToolUtils.getJson(result, ConstOperation.KeyOfStatus);
            if (ServerResultStatus.S301.Equals(result_code))
            {
                ExAlert.GetInstance().ShowAlert("网络异常，请稍后重试!", main);
                return false;
            }
            if (ServerResultStatus.S200.Equals(result_code))
            {
                string datas = ToolUtils.getJson(result, ConstOperation.KeyOfDatas);
                JArray jsonArray = ToolUtils.getJsonArrayObj(datas);
                if (null != jsonArray && jsonArray.Count > 0)
                {
                    for (int i = 0; i < jsonArray.Count; i++)
                    {
                        JObject jsObj = (JObject)jsonArray[i];

                        string serverId = jsObj["id"].ToString();
                        // Keyed by server id. addFileToList checks the Id of a clashing record
                        // against these keys.
                        if (!lockList.ContainsKey(serverId))
                        {
                            lockList.Add(serverId, jsObj);
                        }
                    }
                }
                return true;
            }
            else
            {
                ExAlert.GetInstance().ShowAlert("其他异常，请稍后重试!", main);
                return false;
            }


        }

        /// <summary>
        /// 生成拖拽文件上传对象
        /// </summary>
        /// <param name="files"></param>
        /// <returns></returns>
        public List<UploadFrontEndFileArgs> GenerateUploadFrontEndFileArgs(List<string> files)
        {
            // Builds items with no clash or lock data and no FileBusinessInfos. UploadFiles uses
            // it for source "2", which skips those lookups.
            List<UploadFrontEndFileArgs> uploadargs = new List<UploadFrontEndFileArgs>();
            foreach (string fileitem in files)
            {
                UploadFrontEndFileArgs fileitemargs = new UploadFrontEndFileArgs();
                fileitemargs.CrmId = UploadFrontFileArgs.CrmId;
                fileitemargs.DocSource = UploadFrontFileArgs.DocSource;
                fileitemargs.SourceName = UploadFrontFileArgs.SourceName;
                fileitemargs.ParentId = UploadFrontFileArgs.ParentId;
                fileitemargs.FilePath = fileitem;
                fileitemargs.CrmType = UploadFrontFileArgs.CrmType;
                fileitemargs.userdata = UploadFrontFileArgs.userdata;
                uploadargs.Add(fileitemargs);
            }
            return uploadargs;
        }
        public void UploadFiles()
        {

            // files is captured by the lambda and assigned inside Invoke. Invoke runs
            // synchronously, even when already on the UI thread, so the list is ready before the
            // check below.
            List<string> files = new List<string>();
            main.Invoke(new Action(() =>
            {

                try
                {
                    main.file_upload.AutoUpgradeEnabled = false;
                    main.file_upload.Filter = "所有文件 (*.*)|*.*";
                    main.file_upload.FileName = "";
                    main.file_upload.Multiselect = true;
                    var result = main.file_upload.ShowDialog(main);
                    // The filter is set again after the dialog closes, leaving the shared dialog
                    // on the all-files filter for the next caller.
                    main.file_upload.Filter = "所有文件 (*.*)|*.*";
                    if (result == DialogResult.OK)
                    {
                        files = main.file_upload.FileNames.ToList();
                    }
                }
                catch (Exception ex)
                {

                    Logger.Default.Error(ex.Message, ex);
                }

            }));

            try
            {
                if (files.Count == 0)
                {
                    return;
                }

                // Everything after the selection runs on a pool thread, so the server calls do not
                // block the UI.
                Task.Factory.StartNew(() =>
                {
                    // The project-style quota check runs for every source here, personal documents
                    // included. checkFlodersPerSize is reached only through checkFlodersFilesSize.
                    if (!checkFlodersSize(files))
                    {
                        return;
                    }
                    int upload_source = int.Parse(UploadFrontFileArgs.DocSource);
                    List<UploadFrontEndFileArgs> uploadFileBusinessArgs = new List<UploadFrontEndFileArgs>();

                    // Source "2" has no clash or lock lookup. Every other source looks up existing
                    // names and locks first and drops duplicates according to opationType. Here
                    // opationType is always 0, so an existing file is overwritten and keeps its
                    // lock state.
                    if (upload_source != 2)
                    {
                        Dictionary<string, JObject> pathToFileInfo = new Dictionary<string, JObject>();

                        // Existing names and locks are looked up before the list is built. If
                        // either lookup fails, the upload stops after that lookup's own alert.
                        if (!GetUploadDirAllFIleInfo(out pathToFileInfo, files))
                        {
                            return;
                        }

                        Dictionary<string, JObject> lockList = new Dictionary<string, JObject>();
                        if (!GetUploadDirLockedFileInfo(out lockList, files))
                        {
                            return;
                        }
                        int opationType = 0;
                        List<UploadFrontEndFileArgs> fileuploadArgslist = addFileToList(files, pathToFileInfo, lockList, ref opationType);
                        uploadFileBusinessArgs.AddRange(fileuploadArgslist);
                        // Nothing left after the clash filter means nothing is queued and no
                        // window opens.
                        if (uploadFileBusinessArgs.Count <= 0)
                            return;
                    }
                    else
                    {
                        uploadFileBusinessArgs = GenerateUploadFrontEndFileArgs(files);
                    }

                    main.BeginInvoke(new Action(async () =>
                    {
                        if (ConstOperation.NewTransform == true)
                        {
                            await FrmNewTransForm.GetInstance_Trans().AddFileToQueueAsync(uploadFileBusinessArgs);
                            FrmMain.ShowTransferWindow(0);
                            // This method never sets UploadFileReading to true itself. The new
                            // transfer path clears it anyway, and the older path leaves it as it
                            // was.
                            main.UploadFileReading = false;
                        }
                        else
                        {
                            FrmNewTransForm trans = FrmNewTransForm.GetInstance_Trans();
                            trans.Show();
                            trans.BringToFront();
                            trans.AddFileToQueue(uploadFileBusinessArgs);
                        }
                    }));
                });

            }
            catch (Exception exception)
            {

                // Exceptions inside the StartNew task are held by the task and never thrown here,
                // so this logs only failures from the synchronous part.
                Logger.Default.Error("上传文件选择文件到添加队列期间异常" + exception.Message + "  " + exception.StackTrace, exception);
            }

        }

        /// <summary> 
        /// 遍历目录及其子目录 
        /// </summary> 
        /// <param name="dir"></param> 
        public void Director(string dir, ref List<string> list)
        {
            // Any exception, such as access being denied on one folder, silently ends that
            // folder's listing. Entries added before it stay in list. Each listed subfolder is
            // added just before its own contents.
            try
            {
                DirectoryInfo fdir = new DirectoryInfo(dir);
                FileInfo[] file = fdir.GetFiles();
                DirectoryInfo[] subdir = fdir.GetDirectories();

                foreach (FileInfo subdirs in file)
                {
                    // Exact attribute comparison: only files whose attributes are exactly
                    // Hidden|Archive are left out, so a hidden file that is also ReadOnly is kept.
                    if (subdirs.Attributes != (System.IO.FileAttributes.Hidden | System.IO.FileAttributes.Archive))
                    {

                        list.Add(subdirs.FullName);
                    }
                }
                foreach (DirectoryInfo subdirs in subdir)
                {
                    // The same exact test for folders, against Hidden|Directory.
                    if (subdirs.Attributes != (System.IO.FileAttributes.Hidden | System.IO.FileAttributes.Directory))
                    {

                        list.Add(subdirs.FullName);
                        Director(subdirs.FullName, ref list);
                    }
                    else
                    {
                        break;

                    }
                }

            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// 获取文件
        /// </summary>
        /// <param name="files"></param>
        /// <param name="path"></param>
        private void GetDirTreeFiles(List<string> files, string path)
        {
            // A path that does not exist adds nothing to files.
            if (Directory.Exists(path))
            {
                // Only the files directly in path are read here. Subfolders are visited by the
                // recursive call below.
                string[] fileAndDirectoryPaths = System.IO.Directory.GetFiles(path); // 当前目录中子文件的名称数组。 
                if (fileAndDirectoryPaths != null || fileAndDirectoryPaths.Count() > 0)
                {
                    // Select with ToList is used only to run the lambda, which adds each full path
                    // to files.
                    fileAndDirectoryPaths.Select(r =>
                    {
                        System.IO.FileInfo fileInfo = new System.IO.FileInfo(r);
                        files.Add(fileInfo.FullName);
                        return r;
                    }).ToList();
                }

                // 遍历子文件夹 
                string[] directorypath = System.IO.Directory.GetDirectories(@path); //获取path路径下的所有文件夹
                foreach (string item in directorypath)
                {
                    files.Add(path);
                    GetDirTreeFiles(files, @item);   //继续执行该方法，递归
                }


            }
        }
        /// <summary>
        /// 获取开关控制变量
        /// </summary>
        /// <returns></returns>
        private bool GetOpenXbrlValidatePriviledge()
        {
            try
            {
                // The server switch for the document-type checks, fetched fresh with a blocking
                // request on every call.
                string url = ConstOperation.GetOpenXbrlValidatePriviledgeUrl();
                Request request = new Request();
                string result = request.submitRequest(url, null);
                string jsonResult = ToolUtils.getJson(result, "data");
                // Only the text "false", in any letter case, turns the switch off. "False" gives
                // false, while "", "0" or "no" give true.
                return !jsonResult.ToLower().Equals("false");
            }
            catch (Exception ex)
            {

                Logger.Default.Error(ex.Message, ex);
                // A failed request, or a reply with no readable data, leaves the checks switched
                // on.
                return true;
            }
        }
        /// <summary>
        /// Drag-and-drop upload. It follows the same clash flow as UploadFilesOrFloders, with more
        /// gates up front: an empty drop does nothing, more than 500 items is refused, all-hidden
        /// selections are refused, and folders are removed for client documents ("2").
        /// </summary>
        public void UploadDragDrop(List<string> files, Form form = null)
        {
            // The switch is fetched before any gate, so even an empty drop makes this server
            // request.
            var isOpenXbrlValidatePriviledge = this.GetOpenXbrlValidatePriviledge();
            //文件数量判断
            if (files.Count == 0)
            {
                return;
            }
            else if (files.Count > 500)
            {
                // The limit counts the top-level dropped items, not the files inside dropped
                // folders. 501 single files are refused, while one folder holding thousands
                // passes.
                ExAlert.GetInstance().ShowAlert("文件/文件夹过多不支持上传建议分批多次上传!", form == null ? main : form);
                return;
            }
            //判断所选文件中是否全部为隐藏文件（剔除隐藏文件后，如果传入的全部都是隐藏文件，则不可上传）
            bool hiddenflag = true;
            // The upload goes ahead if at least one item is a visible file or folder. Hidden items
            // are filtered out later.
            for (int i = 0; i < files.Count; i++)
            {
                var file = files[i];
                string folderName = Alphaleonis.Win32.Filesystem.Path.GetFileName(file);
                FileInfo fileInfo = new FileInfo(file);
                if (Directory.Exists(file))
                {
                    if (fileInfo.Attributes.ToString().Contains("Hidden") == false)
                    {
                        hiddenflag = false;
                        break;
                    }
                }
                if (Alphaleonis.Win32.Filesystem.File.Exists(file))
                {
                    if (fileInfo.Attributes.ToString().Contains("Hidden") == false)
                    {
                        hiddenflag = false;
                        break;
                    }
                }
            }
            if (hiddenflag)
            {
                ExAlert.GetInstance().ShowAlert("隐藏文件（文件夹）不可上传，请修改文件（文件夹）属性为显示后再上传!", form == null ? main : form);
                return;
            }
            //文件夹上传判断
            var DirectoryCount = files.Where(p => Directory.Exists(p)).Count();
            if (DirectoryCount > 0 && Global.dropModel.uploadData.docsource == "2")
            {
                ExAlert.GetInstance().ShowAlert("客户文档不支持文件夹上传,只能上传文件", form == null ? main : form);
                // The alert is shown and the folders are removed, but any dropped files still go
                // on to upload.
                files = files.Where(f => !Directory.Exists(f)).ToList();
                DirectoryCount = files.Where(p => Directory.Exists(p)).Count();
            }
            folderList.Clear();
            Task.Run(() =>
            {
                // Here the flag is set inside the task, after the gates above. Those gates return
                // without touching it.
                main.UploadFileReading = true;

                List<string> overFileUploadInfos = new List<string>();
                if (!checkFlodersFilesSize(files, ref overFileUploadInfos))
                {
                    main.UploadFileReading = false;
                    return;
                }

                #region 上传权限判断

                List<OperationFile> inlist = new List<OperationFile>();
                foreach (string str in files)
                {
                    OperationFile operationFile = new OperationFile();
                    operationFile.operation = false;
                    operationFile.filepath = str;
                    inlist.Add(operationFile);
                }
                List<DocInfos> docInfos = new List<DocInfos>();
                List<string> folders = new List<string>();
                List<string> docFiles = new List<string>();
                FileverifyData fileverifyData = new FileverifyData();
                FileverifyFileNames fileverifyFileNames = new FileverifyFileNames();
                // Convert.ToInt32 gives 0 for a null id and throws on non-numeric text, which here
                // happens inside the task.
                fileverifyFileNames.parentId = Convert.ToInt32(UploadFrontFileArgs.ParentId);
                fileverifyFileNames.projectId = Convert.ToInt32(UploadFrontFileArgs.ProjectId);
                string url = string.Empty;
                switch (UploadFrontFileArgs.DocSource)
                {
                    case "8"://个人文档上传重名验证
                        fileverifyFileNames.crmId = Global.loginout.data.userinfo.crmId;
                        url = ConstOperation.DOC_URL + ConstOperation.PerverifyFileNames;
                        foreach (string item in files)
                        {
                            if (Alphaleonis.Win32.Filesystem.Directory.Exists(item))
                            {
                                int numY = item.LastIndexOf("\\");
                                string pathY = item.Substring(numY + 1);
                                folders.Add(pathY);
                            }
                            else if (Alphaleonis.Win32.Filesystem.File.Exists(item))
                            {
                                int num = item.LastIndexOf("\\");
                                string path = item.Substring(num + 1);
                                docFiles.Add(path);
                            }
                        }
                        break;
                    case "0"://项目文档上传重名文档校验
                        // fileType is set to 0 here and to 1 in the paper case. The dialog flow
                        // never sets this field.
                        fileverifyFileNames.fileType = 0;
                        url = ConstOperation.DOC_URL + ConstOperation.projectCheckSameNameDoc;
                        foreach (string item in files)
                        {
                            DocInfos docInfo = new DocInfos();
                            if (Alphaleonis.Win32.Filesystem.Directory.Exists(item))
                            {

                                int num = item.LastIndexOf("\\");
                                docInfo.docName = item.Substring(num + 1);
                                docInfo.docType = 1; //文件夹
                                docInfos.Add(docInfo);
                            }
                            else if (Alphaleonis.Win32.Filesystem.File.Exists(item))
                            {

                                int num = item.LastIndexOf("\\");
                                docInfo.docName = item.Substring(num + 1);
                                docInfo.docType = 0; //文件
                                docInfos.Add(docInfo);
                            }
                        }
                        break;
                    case "1"://底稿上传重名文档校验
                        fileverifyFileNames.fileType = 1;
                        url = ConstOperation.DOC_URL + ConstOperation.paperCheckSameNameDoc;
                        foreach (string item in files)
                        {
                            DocInfos docInfo = new DocInfos();
                            if (Alphaleonis.Win32.Filesystem.Directory.Exists(item))
                            {

                                int num = item.LastIndexOf("\\");
                                docInfo.docName = item.Substring(num + 1);
                                docInfo.docType = 1; //文件夹
                                docInfos.Add(docInfo);
                            }
                            else if (Alphaleonis.Win32.Filesystem.File.Exists(item))
                            {

                                int num = item.LastIndexOf("\\");
                                docInfo.docName = item.Substring(num + 1);
                                docInfo.docType = 0; //文件
                                docInfos.Add(docInfo);
                            }
                        }
                        break;
                    default:
                        break;
                }
                fileverifyFileNames.docNames = docFiles;
                fileverifyFileNames.dirNames = folders;
                fileverifyData.data = fileverifyFileNames;

                GalviRia.Common.Request requestClient = new GalviRia.Common.Request();
                fileverifyFileNames.docInfos = docInfos;
                string result = requestClient.submitRequest(url, fileverifyData);
                List<FileCheckedViewModel> fileCheckedViewList = null;

                string resultcode = ToolUtils.getJson(result, ConstOperation.KeyOfCode);
                if (resultcode.Equals("0") == false)
                {
                    // For source "2" a failed check does not stop the upload. The files upload as
                    // if there were no clashes.
                    if (UploadFrontFileArgs.DocSource.Equals("2") == false)
                    {

                        string resultmsg = ToolUtils.getJson(result, ConstOperation.KeyOfMsg);
                        FrmMain.Instance.Value.csToFront_showTips(resultmsg, form == null ? main : form);
                        main.UploadFileReading = false;
                        return;
                    }

                }
                //必须在这里进行判断,因为错误很有可能不一定是json类型，这样会报错
                if (UploadFrontFileArgs.DocSource.Equals("2") == false && UploadFrontFileArgs.DocSource.Equals("8") == false)
                {
                    string messages = ToolUtils.getJson(result, ConstOperation.KeyOfDatas);

                    List<DataItemViewModel> messageList = JsonConvert.DeserializeObject<List<DataItemViewModel>>(messages);

                    if (messageList.Count > 0)
                    {
                        main.Invoke(new Action(() =>
                        {
                            try
                            {
                                string IsTips = ToolUtils.GetLoginConfig("IsShowTips");
                                fileCheckedViewList = FileCheckedDialog.FileCheckedConfrimDialog(messageList, IsTips);
                                ToolUtils.SaveLoginConfig("IsShowTips", "false");

                            }
                            catch (Exception ex)
                            {
                                Logger.Default.Error(ex.Message, ex);
                            }
                        }));
                    }

                }
                #endregion
                Dictionary<string, object> pathToList = new Dictionary<string, object>();

                Dictionary<string, object> lockList = new Dictionary<string, object>();
                List<UploadFrontEndFileArgs> UploadfileList = new List<UploadFrontEndFileArgs>();
                // Same rule as the dialog flow: an empty choice list cancels the upload, and null
                // means there was no clash.
                if (fileCheckedViewList?.Count == 0)
                {
                    main.UploadFileReading = false;
                    return;
                }
                else
                {

                    if (fileCheckedViewList?.Count > 0)
                    {

                        foreach (FileCheckedViewModel view in fileCheckedViewList)
                        {
                            foreach (OperationFile file in inlist)
                            {
                                string[] files1 = file.filepath.Split('\\');
                                string path = files1[files1.Length - 1];
                                if (path.Equals(view.FileName) && file.operation == false)
                                {
                                    // With the FILE_AND_FOLDER choice, checkNameType 3 or 4 marks
                                    // the item as handled without queuing it, so it is skipped.
                                    // The later loop for unhandled items will not pick it up
                                    // either.
                                    if (view.selectType.Equals(SelectType.FILE_AND_FOLDER) && (view.checkNameType.Equals(3) || view.checkNameType.Equals(4)))
                                    {
                                        file.operation = true;
                                        break;
                                    }
                                    List<string> filepath = new List<string>();
                                    filepath.Add(file.filepath);
                                    // This part mirrors the dialog flow. The chosen selectType
                                    // becomes operateType, and uploadWay is selectType plus one.
                                    List<UploadFrontEndFileArgs> list = this.AddFileOrFileFlodersToList(filepath, pathToList, lockList, Convert.ToInt32(view.selectType));
                                    if (list != null)
                                    {
                                        foreach (UploadFrontEndFileArgs e2 in list)
                                        {
                                            e2.uploadWay = (Convert.ToInt32(view.selectType) + 1).ToString();
                                            e2.IsOpenXbrlValidatePriviledge = isOpenXbrlValidatePriviledge;
                                            UploadfileList.Add(e2);
                                        }
                                        file.operation = true;
                                    }

                                    break;
                                }

                            }
                        }
                    }

                    foreach (OperationFile file in inlist)
                    {
                        if (file.operation == false)
                        {
                            List<string> filepath = new List<string>();
                            filepath.Add(file.filepath);
                            List<UploadFrontEndFileArgs> list = this.AddFileOrFileFlodersToList(filepath, pathToList, lockList, 0);
                            if (list != null)
                            {
                                foreach (UploadFrontEndFileArgs e2 in list)
                                {
                                    e2.uploadWay = (1).ToString();
                                    e2.IsOpenXbrlValidatePriviledge = isOpenXbrlValidatePriviledge;
                                    UploadfileList.Add(e2);
                                }

                            }
                        }
                    }


                    // Empty folders are sent before the queue check. A drop of nothing but empty
                    // folders creates them on the server and then stops at the check.
                    BatchCreateEmptyDir();
                    // Unlike the dialog upload, an empty result ends here without opening the
                    // transfer window. The start path is not saved either.
                    if (UploadfileList.Count == 0)
                    {
                        main.UploadFileReading = false;
                        return;
                    }
                    else
                        main.BeginInvoke(new Action(async () =>
                        {
                            if (ConstOperation.NewTransform == true)
                            {
                                await FrmNewTransForm.GetInstance_Trans().AddFileToQueueAsync(UploadfileList);
                                FrmMain.ShowTransferWindow(0);
                            }
                            else
                            {
                                FrmNewTransForm trans = FrmNewTransForm.GetInstance_Trans();
                                trans.glo_user_id = main.main_userId;
                                trans.Show();
                                trans.BringToFront();
                                trans.AddFileToQueue(UploadfileList);
                            }
                            // Cleared after queueing on both transfer paths.
                            main.UploadFileReading = false;
                        }));
                }
            });


        }


        /// <summary>
        /// 拖拽文档上传(转换后的对象)
        /// </summary>

        private List<UploadFrontEndFileArgs> addFileToList(List<string> files, Dictionary<string, JObject> pathToList,
            Dictionary<string, JObject> lockList, ref int opationType)
        {
            List<UploadFrontEndFileArgs> allFileUploadInfos = new List<UploadFrontEndFileArgs>();

            FileInfo fileInfo = null;

            for (int i = 0; i < files.Count; i++)
            {
                string localFilePath = files[i];
                // fileType is the extension from Doc.getDocType. A file without one is dropped by
                // the guard below.
                string fileType = Doc.getDocType(localFilePath);
                string fileName = Doc.getFullName(localFilePath);


                // uploadDirFileName, from Doc.getName of the full name, is used only to require a
                // non-empty name.
                string uploadDirFileName = Doc.getName(fileName);
                long fileSize = Doc.GetFileSize(localFilePath);
                string folderName = Alphaleonis.Win32.Filesystem.Path.GetFileName(localFilePath);

                fileInfo = new FileInfo(localFilePath);
                // Exact Hidden|Archive match, the same rule as in Director and hasSkipFile.
                if (fileInfo.Attributes == (System.IO.FileAttributes.Hidden | System.IO.FileAttributes.Archive))
                {
                    continue;
                }
                //跳过转换文件
                if (!folderName.StartsWith("~") && !folderName.StartsWith("~$") && fileType != null && fileType.Length != 0 && uploadDirFileName != null && uploadDirFileName.Length != 0)
                {
                    // Each kept file starts as a new upload with an empty FileBusinessInfos, which
                    // a name clash below may replace. ProjectId falls back to
                    // UploadFrontFileArgs.ProjectId when userdata is null. UserId is read from the
                    // args directly, not from userdata.
                    UploadFrontEndFileArgs singleFileUploadInfo = new UploadFrontEndFileArgs
                    {
                        FilePath = localFilePath,
                        FileName = fileName,
                        UserId = UploadFrontFileArgs.UserId,
                        Token = UploadFrontFileArgs.Token,
                        ProjectId = UploadFrontFileArgs.userdata == null ? UploadFrontFileArgs.ProjectId : UploadFrontFileArgs.userdata.projectId,
                        SourceName = UploadFrontFileArgs.SourceName,
                        ProjectName = UploadFrontFileArgs.ProjectName,
                        PaperFlag = UploadFrontFileArgs.PaperFlag,
                        DocSource = UploadFrontFileArgs.DocSource,
                        ParentId = UploadFrontFileArgs.ParentId,
                        IsLock = false.ToString(),
                        FileBusinessInfos = new FileBusinessInfos(),
                        CrmId = UploadFrontFileArgs.CrmId,
                        CrmType = UploadFrontFileArgs.CrmType,
                        userdata = UploadFrontFileArgs.userdata,
                        FileType = "0"
                    };

                    // Looked up by full file name, matching the docName keys built by
                    // GetUploadDirAllFIleInfo.
                    if (pathToList.ContainsKey(fileName))
                    {
                        string result = pathToList[fileName].ToString();
                        FileBusinessInfos fileBusinessInfos = JsonConvert.DeserializeObject<FileBusinessInfos>(result);

                        // The numbering differs from addFileUploadInfoToList: here 0 takes over
                        // the existing record, which that method does for 1.
                        fileBusinessInfos.opationType = opationType;
                        if (opationType != 2) //不是忽略的情况
                        {

                            if (opationType == 0)//自动选择覆盖已有
                            {
                                singleFileUploadInfo.FileBusinessInfos = fileBusinessInfos;

                                // A locked existing record makes the item carry IsLock "True".
                                if (lockList.ContainsKey(fileBusinessInfos.Id))
                                {
                                    singleFileUploadInfo.IsLock = true.ToString();
                                }
                            }
                            else
                            {
                                // Any other value except 2 uploads as a separate new file with
                                // empty business info.
                                singleFileUploadInfo.FileBusinessInfos = new FileBusinessInfos();
                                if (!Convert.ToInt32(singleFileUploadInfo.DocSource).Equals(Convert.ToInt32(UploadSource.PERSON_DOC)))
                                {
                                    singleFileUploadInfo.FileDir = string.Empty;
                                }
                            }

                            allFileUploadInfos.Add(singleFileUploadInfo);
                        }

                    }
                    else
                    {
                        allFileUploadInfos.Add(singleFileUploadInfo);
                    }
                }

            }

            return allFileUploadInfos;
        }


        /// <summary>
        /// Returns true for anything that must not be uploaded: a file under a folder whose
        /// attributes are exactly Hidden|Directory, a Hidden|Archive file, a "~" temporary file, or
        /// a name or extension that is empty.
        /// </summary>
        private bool hasSkipFile(string localFilePath)
        {
            //过滤隐藏文件夹&隐藏文件
            string folderName = Alphaleonis.Win32.Filesystem.Path.GetFileName(localFilePath);
            // GetExtension returns an empty string for a name with no dot, so a file such as
            // "Makefile" is skipped by the last test.
            string fileType = Alphaleonis.Win32.Filesystem.Path.GetExtension(localFilePath);
            string[] pathList = localFilePath.Split('\\');
            FileInfo fileInfo = null;
            string tempPath = string.Empty;
            // Checks every ancestor prefix of the path, such as "C:\", then "C:\a\", and so on.
            // The last segment is left out.
            for (int i = 0; i < pathList.Length - 1; i++)
            {
                tempPath = tempPath + pathList[i] + "\\";
                // An exact Hidden|Directory match on any ancestor folder skips the file.
                fileInfo = new FileInfo(tempPath);

                if (fileInfo.Attributes == (System.IO.FileAttributes.Hidden | System.IO.FileAttributes.Directory))
                    return true;

            }
            if (Alphaleonis.Win32.Filesystem.File.Exists(localFilePath))
            {
                fileInfo = new FileInfo(localFilePath);

                if (fileInfo.Attributes == (System.IO.FileAttributes.Hidden | System.IO.FileAttributes.Archive))
                    return true;
            }

            //跳过临时文件
            if (folderName.StartsWith("~") || folderName.StartsWith("~$"))
            {
                return true;
            }

            // A path ending in a separator has an empty last segment and is skipped.
            if (folderName == null || folderName.Length == 0)
            {
                return true;
            }

            if (fileType == null || fileType.Length == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 初始化当前目录下子文件信息
        /// </summary>
        public int initCurrentDirChildFileInfos(Dictionary<string, object> pathToList, List<string> file)
        {
            int upload_source = int.Parse(UploadFrontFileArgs.DocSource);

            // docType 1 also puts the selected folder names into the request, unlike the docType 0
            // query made by GetUploadDirAllFIleInfo.
            string result = queryDocFile(UploadFrontFileArgs.ParentId, upload_source, 1, file);

            string result_code = ToolUtils.getJson(result, ConstOperation.KeyOfStatus);

            if (ServerResultStatus.S200.Equals(result_code))
            {
                string datas = ToolUtils.getJson(result, ConstOperation.KeyOfDatas);

                JArray jsonArray = ToolUtils.getJsonArrayObj(datas);

                if (null != jsonArray && jsonArray.Count > 0)
                {
                    for (int i = 0; i < jsonArray.Count; i++)
                    {
                        JObject jsObj = (JObject)jsonArray[i];

                        string serverId = jsObj["id"].ToString();
                        // Every returned entry goes into projFileList first, before any path is
                        // resolved. This order is needed because getParentPath can only walk
                        // through entries that are already in that cache.
                        if (!projFileList.ContainsKey(serverId))
                        {
                            projFileList.Add(serverId, jsObj);
                        }

                    }
                    // Second pass: each entry is keyed by its path relative to ParentId, for
                    // example "sub/a.txt". addFileUploadInfoToList looks up the local FileDir in
                    // this same form to find name clashes.
                    for (int i = 0; i < jsonArray.Count; i++)
                    {
                        JObject jsObj = (JObject)jsonArray[i];

                        string serverId = jsObj["id"].ToString();
                        //获取文件目录
                        string serverFilePath = getParentPath(serverId, UploadFrontFileArgs.ParentId);
                        // When two records resolve to the same path, the first one is kept.
                        if (!pathToList.ContainsKey(serverFilePath))
                        {
                            pathToList.Add(serverFilePath, jsObj);
                        }
                    }



                }
                return 0;
            }
            else
            {
                // Any status other than 200 comes back as its numeric code (301, -501, ...) for
                // getParentDirFiles to map to a message. A code that is not numeric makes
                // int.Parse throw.
                return int.Parse(result_code);

            }
        }

        /// <summary>
        /// 初始化当前目录下子文件锁定信息
        /// </summary>
        public int initCurrentDirChildLockInfos(Dictionary<string, object> lockList, List<string> files)
        {

            int upload_source = int.Parse(UploadFrontFileArgs.DocSource);

            // docType 1 adds the selected folder names to the lock query, unlike
            // GetUploadDirLockedFileInfo.
            string result = queryProjectLockFile(UploadFrontFileArgs.ParentId, upload_source, 1, files);

            string result_code = ToolUtils.getJson(result, ConstOperation.KeyOfStatus);

            if (ServerResultStatus.S200.Equals(result_code))
            {
                string datas = ToolUtils.getJson(result, ConstOperation.KeyOfDatas);

                JArray jsonArray = ToolUtils.getJsonArrayObj(datas);

                if (null != jsonArray && jsonArray.Count > 0)
                {
                    for (int i = 0; i < jsonArray.Count; i++)
                    {

                        JObject jsObj = (JObject)jsonArray[i];

                        string serverId = jsObj["id"].ToString();
                        // Keyed by server id, the key addFileUploadInfoToList looks up through
                        // FileBusinessInfos.Id.
                        if (!lockList.ContainsKey(serverId))
                        {
                            lockList.Add(serverId, jsObj);
                        }
                    }
                }
                return 0;
            }
            else
            {
                // A non-200 status is returned as a number for getParentDirLockedFiles to map.
                // Non-numeric text makes int.Parse throw.
                return int.Parse(result_code);

            }
        }

        /// <summary>
        /// 创建空文件夹上传
        /// </summary>
        /// <param name="localPath"></param>
        /// <param name="selectFileName"></param>
        /// <param name="selectParentPath"></param>
        private bool createEmptyDir(string localPath, string selectFileName, string selectParentPath)
        {
            string uploadDir = "";
            // All three paths go through Doc.parsePath, so the Equals and Replace below compare
            // them after the same conversion.
            localPath = Doc.parsePath(localPath);
            selectFileName = Doc.parsePath(selectFileName);
            selectParentPath = Doc.parsePath(selectParentPath);
            if (selectFileName.StartsWith("~") || selectFileName.StartsWith("~$"))
            {
                return true;
            }

            string newParentPath = "";
            // When the folder itself is the selection, nothing is left after the replace.
            // uploadDir is then the empty parent of selectFileName, and the selected name is used
            // as the docName.
            if (selectParentPath.Equals(localPath))
            {
                newParentPath = selectParentPath;
            }
            else
            {
                // When the empty folder is nested, the prefix to strip is the parent path followed
                // by the selected name.
                newParentPath = selectParentPath + selectFileName;
            }
            //对上传目录做解析排除空格符合不可见字符
            string tempPath = localPath.Replace(newParentPath, "").Trim();
            // A non-empty remainder gets a leading "/" so it can be joined after selectFileName.
            tempPath = string.IsNullOrWhiteSpace(tempPath) ? "" : "/" + tempPath;
            uploadDir = selectFileName + tempPath;
            uploadDir = Doc.parsePath(uploadDir);
            if (uploadDir.StartsWith("/"))
            {
                // A leading "/" remains when the selected name is empty and there is a remainder.
                // It is cut so the stored path is relative.
                uploadDir = uploadDir.Substring(1, uploadDir.Length - 1);
            }
            // Only the parent of that relative path is kept as the server folder. The last part
            // becomes the docName below.
            uploadDir = Doc.getParentPath(uploadDir).Trim();
            // With no parent left, the folder sits directly under the upload target and takes the
            // selected name. Otherwise it takes its own name from the local path.
            string docName = string.IsNullOrWhiteSpace(uploadDir) ? selectFileName : Doc.getFullName(localPath);

            folderList.Add(new string[] { docName, uploadDir, selectFileName });
            // Always true. The folder is only recorded here, and BatchCreateEmptyDir sends it
            // later.
            return true;
        }
        /// <summary>
        /// 批量创建空文件夹
        /// </summary>
        /// <returns></returns>
        public bool BatchCreateEmptyDir()
        {
            string url = string.Empty;
            Request request = new Request();
            string result_code = string.Empty;
            string result = string.Empty;
            // Nothing was recorded, so no request is sent and success is reported.
            if (folderList.Count == 0) return true;

            // Personal documents use their own request shape and endpoint, apart from project and
            // paper sources.
            if (Convert.ToInt32(UploadFrontFileArgs.DocSource).Equals(Convert.ToInt32(UploadSource.PERSON_DOC)))
            {
                List<CreateEmptyFloderRequestDataPersonArgs> folderListNew = new List<CreateEmptyFloderRequestDataPersonArgs>();
                foreach (var item in folderList)
                {
                    // Example of a personal entry: docName "empty" in folder "proj/sub" gives
                    // filePath "proj/sub/empty". An empty folder part gives "/empty".
                    CreateEmptyFloderRequestDataPersonArgs requestDataPersonArgs = new CreateEmptyFloderRequestDataPersonArgs
                    {
                        docName = item[0],
                        docType = 1,
                        parentId = UploadFrontFileArgs.ParentId,
                        docPath = "",
                        filePath = item[1] + "/" + item[0],
                        docSuffix = "",
                        hashcode = ""
                    };
                    folderListNew.Add(requestDataPersonArgs);
                }
                // crmId falls back to "0" when the login has none.
                var requestData = new CreateEmptyFloderRequestPersonArgsNew
                {
                    token = ConstOperation.ParaTokenValue,
                    loginType = ConstOperation.loginType,
                    crmId = Global.loginout.data.userinfo.crmId == null ? "0" : Global.loginout.data.userinfo.crmId,
                    Data = folderListNew
                };

                url = ConstOperation.DOC_URL + ConstOperation.Person_Batch_Upload;
                result = request.submitRequest(url, requestData);
                result_code = ToolUtils.getJson(result, ConstOperation.KeyOfStatus);
            }
            else
            {
                List<CreateEmptyFloderRequestDataArgs> folderList1 = new List<CreateEmptyFloderRequestDataArgs>();
                foreach (var item in folderList)
                {
                    // Project and paper entries send the folder path and the name separately, with
                    // the selected name as UploadDir.
                    CreateEmptyFloderRequestDataArgs requestDataArgs = new CreateEmptyFloderRequestDataArgs
                    {
                        FilePath = item[1],
                        DocName = item[0],
                        ProjectId = UploadFrontFileArgs.ProjectId,
                        ParentId = UploadFrontFileArgs.ParentId,
                        DocType = 1,
                        UpdateBy = UploadFrontFileArgs.userdata.userId,
                        UploadDir = item[2]
                    };
                    folderList1.Add(requestDataArgs);
                }



                var requestData = new CreateEmptyFloderRequestArgsNew
                {
                    LoginType = ConstOperation.loginType,
                    Token = ConstOperation.ParaTokenValue,
                    UserId = UploadFrontFileArgs.userdata.userId,
                    PaperFlag = UploadFrontFileArgs.PaperFlag,
                    SourceName = UploadFrontFileArgs.SourceName,
                    ProjectName = UploadFrontFileArgs.ProjectName,
                    ProjectId = UploadFrontFileArgs.userdata.projectId,
                    Data = folderList1,
                    userdata = UploadFrontFileArgs.userdata
                };

                // DocSource 0 uses the project endpoint. Any other value that reaches this branch
                // uses the paper endpoint.
                url = int.Parse(UploadFrontFileArgs.DocSource) == 0 ? ConstOperation.DOC_URL + ConstOperation.ProjectDir_Batch_Insert : ConstOperation.DOC_URL + ConstOperation.PaperDir_Batch_Insert;
                result = request.submitRequest(url, requestData);
                result_code = ToolUtils.getJson(result, ConstOperation.KeyOfStatus);
            }


            // Status 301 counts as a failure after a 2-second pause. The folders stay queued until
            // the next upload clears them.
            if (ServerResultStatus.S301.Equals(result_code))
            {
                Thread.Sleep(2000);
                Application.DoEvents();
                Console.WriteLine("插入文件夹失败 ");
                return false;
            }
            else if (result_code == ServerResultStatus.S200)
            {
                // On success, datas holds the records of the folders that were created.
                string datas = ToolUtils.getJson(result, ConstOperation.KeyOfDatas);

                FrmMain mainWin = FrmMain.GetInstance();
                Form frm = Global.GetCurrentForm(UploadFrontFileArgs.userdata.orgId, UploadFrontFileArgs.userdata.projectId);
                if (datas != null)
                {
                    JArray jt = ToolUtils.getJsonArrayObj(datas);
                    foreach (JToken child in jt)
                    {
                        var newvalues = child.ToString();
                        // Only records that carry an id are passed on to the page.
                        if (ToolUtils.getJson(newvalues, "id") != string.Empty)
                        {
                            // Each created folder is added to the web list. For sources 0 and 1 it
                            // is also inserted into the tree under ParentId.
                            mainWin.cstofront_addData(int.Parse(UploadFrontFileArgs.DocSource), newvalues, frm);
                            if (int.Parse(UploadFrontFileArgs.DocSource).Equals(1) || int.Parse(UploadFrontFileArgs.DocSource).Equals(0))
                                mainWin.cstoinsertTreeNode(UploadFrontFileArgs.ParentId, newvalues, frm);
                        }
                    }

                    // The tree is refreshed once, after every record has been handled.
                    mainWin.cstorefreshTreeNode(frm);
                }


                return true;

            }
            else
            {
                // Any other status reports failure with no message, and the folders stay in
                // folderList.
                return false;
            }
        }

        /// <summary>
        /// 查询指定服务器目录下文件(传入文件名称)
        /// </summary>
        /// <param name="upload_parent_id"></param>
        /// <param name="upload_source"></param>
        /// <param name="docType"></param>
        /// <returns></returns>
        public string queryDocFile(string upload_parent_id, int upload_source, int docType, List<string> file)
        {
            // Sources other than 0, 1 and 8 leave this URL empty.
            string queryCallFrtPageFileUrl = string.Empty;
            if (upload_source.Equals(0))
            {
                queryCallFrtPageFileUrl = ConstOperation.DOC_URL + ConstOperation.Project_File_Parent_list;
            }
            else if (upload_source.Equals(1))
            {
                queryCallFrtPageFileUrl = ConstOperation.DOC_URL + ConstOperation.Paper_File_Parent_list;
            }
            else if (upload_source.Equals(8))
            {
                // Personal documents send only the parent id, in a request shape of their own, and
                // return at once. The name lists built below are not used for them.
                queryCallFrtPageFileUrl = ConstOperation.DOC_URL + ConstOperation.Person_File_Parent_list;
                FileInfosOfFolderPersonInputArgs FOFPIA = new FileInfosOfFolderPersonInputArgs
                {
                    token = Global.loginout.data.token,
                    loginType = "pc",
                    crmId = Global.loginout.data.userinfo.crmId == null ? "0" : Global.loginout.data.userinfo.crmId,
                    data = new FileInfosOfFolderInputArgsPersonDatas
                    {
                        id = upload_parent_id
                    }
                };
                var requestpc = new GalviRia.Common.Request();
                return requestpc.submitRequest(queryCallFrtPageFileUrl, FOFPIA);
            }

            // Project and paper requests carry the token, the user, the parent id and the selected
            // names to check.
            FileInfosOfFolderInputArgs requestData = new FileInfosOfFolderInputArgs();
            requestData.token = Global.loginout.data.token;
            requestData.userId = UploadFrontFileArgs.userdata.userId;
            requestData.userdata = UploadFrontFileArgs.userdata;

            FileInfosOfFolderInputArgsDatas datas = new FileInfosOfFolderInputArgsDatas();
            datas.parentId = upload_parent_id;
            datas.docType = docType.ToString();

            foreach (string item in file)
            {

                var itemsplins = item.Split('\\');
                var nameitem = itemsplins[itemsplins.Length - 1];
                if (docType.Equals(1) && Directory.Exists(item))
                {
                    // Each list is created on the first match, so every matching folder name and
                    // file name is sent.
                    datas.dirNames = datas.dirNames ?? new List<string>();
                    datas.dirNames.Add(nameitem);
                }
                // File names are sent for either docType.
                if (Alphaleonis.Win32.Filesystem.File.Exists(item))
                {
                    datas.docNames = datas.docNames ?? new List<string>();
                    datas.docNames.Add(nameitem);
                }

            }

            requestData.data = datas;
            return new GalviRia.Common.Request().submitRequest(queryCallFrtPageFileUrl, requestData);
        }

        /// <summary>
        /// 判断文件是否锁定
        /// </summary>
        /// <param name="upload_parent_id"></param>
        /// <param name="upload_source"></param>
        /// <param name="docType"></param>
        /// <returns></returns>
        private string queryProjectLockFile(string upload_parent_id, int upload_source, int docType, List<string> files)
        {
            GetLockedFileRequestDataArgs datas = new GetLockedFileRequestDataArgs();
            datas.parentId = upload_parent_id;
            datas.DocType = docType;
            // Both lists are created up front, so a selection with no match still sends empty
            // lists rather than null.
            datas.dirNames = new List<string>();
            datas.docNames = new List<string>();
            foreach (string item in files)
            {

                var itemsplins = item.Split('\\');
                var nameitem = itemsplins[itemsplins.Length - 1];
                if (docType.Equals(1) && Directory.Exists(item))
                {

                    datas.dirNames.Add(nameitem);
                }
                if (Alphaleonis.Win32.Filesystem.File.Exists(item))
                {
                    datas.docNames.Add(nameitem);
                }

            }

            GetLockedFileRequestArgs requestData = new GetLockedFileRequestArgs();
            requestData.Token = Global.loginout.data.token;
            requestData.UserId = UploadFrontFileArgs.userdata.userId;
            requestData.LoginType = ConstOperation.loginType;
            requestData.Data = datas;
            requestData.userdata = UploadFrontFileArgs.userdata;

            string queryCallFrtPageFileUrl = string.Empty;
            // Only sources 0 and 1 have lock endpoints. Any other source leaves the URL empty.
            if (upload_source.Equals(0))
            {
                queryCallFrtPageFileUrl = ConstOperation.DOC_URL + ConstOperation.Project_File_Lock_list;
            }
            else if (upload_source.Equals(1))
            {
                queryCallFrtPageFileUrl = ConstOperation.DOC_URL + ConstOperation.Paper_File_Lock_list;
            }

            Request request = new Request();
            string result = request.submitRequest(queryCallFrtPageFileUrl, requestData);

            return result;
        }


        /// <summary>
        /// Walks up from file_id through the cached parentId links in projFileList and builds a
        /// "/"-joined path of docNames, stopping at top_parent_Id, at a parentId of "0", or at an
        /// id with no cached entry. Example: file 7 (a.txt) under 5 (sub) under top 3 gives
        /// "sub/a.txt". An id that is not in the cache throws KeyNotFoundException, so the catch
        /// logs it and returns an empty string.
        /// </summary>
        public string getParentPath(string file_id, string top_parent_Id)
        {
            try
            {
                DateTime dt;
                dt = new DateTime();
                int ddss = dt.Millisecond;
                string file_parh = string.Empty;
                string codef = string.Empty;
                string parentIdz = string.Empty;
                // file_id_temp climbs the parent chain, while file_id stays fixed so the starting
                // entry can be told apart.
                string file_id_temp = file_id;
                string docName = string.Empty;
                while (true)
                {
                    // Reaching top_parent_Id returns the path gathered so far. If file_id is the
                    // top itself, this returns an empty string.
                    if (!file_id_temp.Equals(top_parent_Id))
                    {
                        JObject jsonarray = (JObject)projFileList[file_id_temp];

                        // An empty record ends the walk with the path built so far.
                        if (null != jsonarray && jsonarray.Count > 0)
                        {

                            string serverId = jsonarray["id"].ToString();

                            parentIdz = jsonarray["parentId"].ToString();
                            docName = jsonarray["docName"].ToString();

                            // The starting entry gives just its own name. Each ancestor is then
                            // put in front with a "/" separator.
                            if (!file_id.Equals(serverId))
                            {
                                file_parh = docName + "/" + file_parh;
                            }
                            else
                            {
                                file_parh = docName;
                            }


                            file_id_temp = parentIdz;
                            // "0" is treated as the root. The loop ends even when top_parent_Id is
                            // never reached, so the result is the path relative to the root.
                            if ("0".Equals(parentIdz))
                            {
                                break;

                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        long ss = dt.Millisecond;
                        return file_parh;
                    }


                }


                // Reached only after one of the breaks above.
                return file_parh;
            }
            catch (Exception ex)
            {

                Logger.Default.Error(ex.Message, ex);
                return string.Empty;
            }
        }
    }
}
