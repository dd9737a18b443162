/*
 * Runs the transfer window: upload, download and completed-transfer lists, plus the background
 * work behind them. New work waits in a staging queue until a timer moves it into a grid, capped
 * at 100 rows, and into a work queue. Endless loops in startUploadFile and startDownloadFile take
 * items from the work queues, and a lock-guarded counter caps how many run at once at updownCount.
 * Rows are keyed by a GUID in two concurrent dictionaries, and every progress, speed or status
 * callback looks up its row there before it updates cells on the UI thread. A finished transfer
 * yields a File_Trans_Log that a third loop saves to local SQLite, removes from the active grid
 * and adds to the completed list. For a folder download, the server's tree is fetched first, local
 * directories are created, and only the files are queued.
 */
using Alphaleonis.Win32.Filesystem;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Polly;
using Prism.Events;
using GalviRia.Common;
using GalviRia.Common.RequestArgs;
using GalviRia.Common.RequestArgs.inputArgs;
using GalviRia.Common.RequestArgs.outputArgs;
using GalviRia.Extend.CEF;
using GalviRia.Module;
using GalviRia.Module.filetrans;
using GalviRia.Module.filetrans.FileDowload;
using GalviRia.Module.filetrans.Model;
using GalviRia.Properties;
using GalviRia.Trasnfer;
using GalviRia.Trasnfer.Controllers;
using GalviRia.Trasnfer.Services;
using GalviRia.Util;
using PririVio.Dapper;
using PririVio.Model;
using PririVio.Model.EventModels.Transfer;
using PririVio.Repository;
using PririVio.SeqNlog;
using PririVio.Utils;
using PririVio.Utils.Events;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Data.SQLite;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Convert = System.Convert;
using File = Alphaleonis.Win32.Filesystem.File;
using FileInfo = Alphaleonis.Win32.Filesystem.FileInfo;
using Path = Alphaleonis.Win32.Filesystem.Path;
using ThreadTask = System.Threading.Tasks.Task;
using GalviRia.UC;

namespace GalviRia.Forms
{
    public partial class FrmNewTransForm : FrmBaseFormEx
    {
        /// <summary>
        /// Written as the "status" field of the JObject stored in each completed-list row's Tag by
        /// appendFileToListViewComplete.
        /// </summary>
        public static string status_ready = "ready";
        /// <summary>
        /// Wraps the volatile _allCancel_Upload. allCancelUpload sets it true only while it runs.
        /// An upload task that starts during that window sees it, frees its slot and drops its
        /// dictionary entry. removeUploadRowsBySyn also skips removals while it is set, because
        /// allCancelUpload clears the grid itself.
        /// </summary>
        private bool CancelAllUploadFile
        {
            get
            {
                return _allCancel_Upload;
            }
            set
            {
                _allCancel_Upload = value;
            }
        }

        /// <summary>
        /// Wraps the volatile _allCancel_Download. allCancelDownload sets it true only while it
        /// runs. The download worker checks it before each attempt and stops, and
        /// removeDownloadRowsBySyn leaves the grid alone while it is set.
        /// </summary>
        private bool CancelAllDownloadFile
        {
            get
            {
                return _allCancel_Download;
            }
            set
            {
                _allCancel_Download = value;
            }
        }
        /// <summary>
        /// Set by allCancelDownload and reset at the start of AddFileToDownQueue, which checks it
        /// before each item. A cancel clicked while that loop pumps messages therefore stops the
        /// remaining items from being queued. Nothing in this class resets it after a cancel except
        /// the next AddFileToDownQueue call.
        /// </summary>
        private bool CancelAllUploadFileMaxFile 
        {
            get
            {
                return _allCancel_MaxFile;
            }
            set
            {
                _allCancel_MaxFile = value;
            }
        }
        /// <summary>
        /// Volatile so that the loop in AddFileToDownQueue reads the latest value when a click
        /// handler sets it during Application.DoEvents.
        /// </summary>
        private volatile bool _allCancel_MaxFile = false;
#pragma warning disable 8632
        /// <summary>
        /// Taken from the main form in the constructor. The completed-list click handler, the
        /// history loaders and the delete handler use it to query and delete File_Trans_Log rows.
        /// </summary>
        private readonly PririVio.Dapper.DbBase PersonalDB = null;
        /// <summary>
        /// Static because the timer fields below are built in field initializers, which can only
        /// name static methods. The instance methods StartCheckAddFileUploadRows and
        /// StartCheckAddFileDownloadRows are attached to these actions in initTimer.
        /// </summary>
        private static Action StartCheckAddFileUploadRows_Action;
        private static Action StartCheckAddFileDownloadRows_Action;

        /// <summary>
        /// Single shared instance. The form hides instead of closing (see
        /// NewTransForm_FormClosing), so it lives for the whole session once created.
        /// </summary>
        private static FrmNewTransForm _instance = null;
        /// <summary>
        /// Creates the form on first use by running the constructor through the main form's Invoke,
        /// so the window is created on the main UI thread even when the caller is on another
        /// thread.
        /// </summary>
        public static FrmNewTransForm GetInstance_Trans()
        {
            if (_instance == null)
                FrmMain.GetInstance().Invoke(new Action(() => { _instance = new FrmNewTransForm(); }));
            return _instance;
        }
        /// <summary>
        /// Tells whether the window exists without creating it, unlike GetInstance_Trans.
        /// </summary>
        public static bool hasInstance_Trans()
        {
            return _instance != null;
        }

        /// <summary>
        /// Scale applied to header height, row height, column widths and icon sizes. It stays 1
        /// unless FrmNewTransForm_SizeChanged sees an AutoScaleFactor width other than 1.
        /// </summary>
        private double factorWidth = 1; //宽度百分比

        FolderBrowserDialog folderBrowserDialog1;
        /// <summary>
        /// uploadcount and downloadcount count the removal attempts in removeUploadRowsBySyn and
        /// removeDownloadRowsBySyn. The database loop resets them to 0 before each removal so that
        /// a row is tried at most five times.
        /// </summary>
        private int uploadcount = 0;
        private int downloadcount = 0;
        /// <summary>
        /// Maximum number of transfers running at once. The same limit applies to uploads and to
        /// downloads, each with its own counter. The constructor may raise it, but never below 5.
        /// </summary>
        private int updownCount = 5;

        #region 全局属性
        public string glo_user_id = "";
        /// <summary>
        /// Compared with a transfer log's type in appendFileToListViewComplete to pick the status
        /// text and the locate or open icon.
        /// </summary>
        public string glo_currentOpera_upload = "upload";
        public string glo_currentOpera_download = "download";
        public string glo_currentOpera_complete = "complete";
        #endregion

        /// <summary>
        /// 线程类
        /// </summary>
        public BackgroundWorker bw_download;
        public BackgroundWorker bw_upload;
        /// <summary>
        /// Started in NewTransForm_Load. Its DoWork reads the saved history, and its
        /// ProgressChanged adds each record to the completed list on the UI thread.
        /// </summary>
        public BackgroundWorker bw_showlog;

        /// <summary>
        /// Sets up double-buffered painting, borrows the main form's local database and reads the
        /// parallel-transfer limit from the user's local settings.
        /// </summary>
        public FrmNewTransForm()
        {
            InitializeComponent();

            //双缓冲处理配置
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            UpdateStyles();
            //获取主窗体 存储
            PersonalDB = FrmMain.GetInstance().PersonalDB;

            var downThreadCount = UserLocalConfigSettings.Instance.ReadSetting("DownParallelCount");
            if (!string.IsNullOrWhiteSpace(downThreadCount) &&
                int.TryParse(downThreadCount, out var intDownThreadCount))
            {
                // The setting is a floor, not a cap. "3" gives 5, "8" gives 8, and an empty or
                // non-numeric value falls to the else branch and gives 5.
                updownCount = intDownThreadCount < 5 ? 5 : intDownThreadCount;
            }
            else updownCount = 5;
        }

        /// <summary>
        /// The order matters. Grids are styled first, then the timer actions are wired, then the
        /// database loop, the upload and download workers and finally the history loader start. The
        /// workers look up rows that only exist once the timers can run their actions.
        /// </summary>
        private void NewTransForm_Load(object sender, EventArgs e)
        {
            setDataGridViewStyle();
            initTimer();
            addOrUpdateFileUploadDownloadBaseToDataBase();
            startUploadFile();
            startDownloadFile();
            bw_showlog.RunWorkerAsync();
        }

        /// <summary>
        /// Makes the file-name column read-only in all three grids and shows only the upload grid
        /// at first. It then sizes headers, rows and columns by factorWidth.
        /// </summary>
        private void setDataGridViewStyle()
        {
            dgv_upload.Columns[2].ReadOnly = true;
            dgv_upload.Show();
            dgv_download.Columns[2].ReadOnly = true;
            dgv_download.Hide();
            dgv_complete.Columns[2].ReadOnly = true;
            dgv_complete.Hide();

            //文件类
            int header_height = Convert.ToInt32(46 * factorWidth);
            int row_height = Convert.ToInt32(30 * factorWidth);
            dgv_upload.ColumnHeadersHeight = header_height;
            dgv_complete.RowTemplate.Height = row_height;
            dgv_download.ColumnHeadersHeight = header_height;
            dgv_complete.RowTemplate.Height = row_height;

            dgv_complete.ColumnHeadersHeight = header_height;
            dgv_complete.RowTemplate.Height = row_height;

            SetDGVWidth(factorWidth);
        }

        /// <summary>
        /// 设置DataGridView 列宽
        /// </summary>
        private void SetDGVWidth(double scale = 1)
        {
            // Each grid has its own width routine because the completed grid has no locate column
            // and uses wider progress and operation columns.
            SetWidth(dgv_upload, scale);
            SetWidthDownLoad(dgv_download, scale);
            SetCompleteWidth(dgv_complete, scale);
        }

        /// <summary>
        /// Sets fixed widths on columns 0, 1 and 3 to 6 and gives column 2, the file name, whatever
        /// is left. Another 16 pixels are kept for the scrollbar when not every row is displayed.
        /// At scale 1 the fixed columns take 40+40+160+100+60+60 = 460, so an 800-pixel grid with a
        /// scrollbar leaves 800 - 476 = 324 for the name.
        /// </summary>
        private void SetWidth(DataGridView dgv, double scale)
        {
            int totalWidth = dgv.Width;
            int checkBoxWidth = dgv.Columns[0].Width = Convert.ToInt32(40 * scale);
            int imageColWidth = dgv.Columns[1].Width = Convert.ToInt32(40 * scale);
            int progressBarColWidth = dgv.Columns[3].Width = Convert.ToInt32(160 * scale);
            int speedColWidth = dgv.Columns[4].Width = Convert.ToInt32(100 * scale);
            int opeColWidth = dgv.Columns[5].Width = Convert.ToInt32(60 * scale);
            int locationColWidth = dgv.Columns[6].Width = Convert.ToInt32(60 * scale);
            int barWidth = dgv.DisplayedRowCount(false) == dgv.RowCount ? 0 : 16;
            int nameColWidth = dgv.Columns[2].Width = totalWidth - (checkBoxWidth + imageColWidth + progressBarColWidth + speedColWidth + opeColWidth + locationColWidth + barWidth);
        }

        /// <summary>
        /// Same layout as SetWidth, applied to the download grid, which has the same column set.
        /// </summary>
        private void SetWidthDownLoad(DataGridView dgv, double scale)
        {
            int totalWidth = dgv.Width;
            int checkBoxWidth = dgv.Columns[0].Width = Convert.ToInt32(40 * scale);
            int imageColWidth = dgv.Columns[1].Width = Convert.ToInt32(40 * scale);
            int progressBarColWidth = dgv.Columns[3].Width = Convert.ToInt32(160 * scale);
            int speedColWidth = dgv.Columns[4].Width = Convert.ToInt32(100 * scale);
            int opeColWidth = dgv.Columns[5].Width = Convert.ToInt32(60 * scale);
            int locationColWidth = dgv.Columns[6].Width = Convert.ToInt32(60 * scale);
            int barWidth = dgv.DisplayedRowCount(false) == dgv.RowCount ? 0 : 16;
            int nameColWidth = dgv.Columns[2].Width = totalWidth - (checkBoxWidth + imageColWidth + progressBarColWidth + speedColWidth + opeColWidth + locationColWidth + barWidth);
        }

        /// <summary>
        /// The completed grid has five fixed columns: 40+40+200+100+80 = 420 at scale 1. The name
        /// column gets the rest, less 16 when a scrollbar is needed.
        /// </summary>
        private void SetCompleteWidth(DataGridView dgv, double scale)
        {
            int totalWidth = dgv.Width;
            int checkBoxWidth = dgv.Columns[0].Width = Convert.ToInt32(40 * scale);
            int imageColWidth = dgv.Columns[1].Width = Convert.ToInt32(40 * scale);
            int progressBarColWidth = dgv.Columns[3].Width = Convert.ToInt32(200 * scale);
            int speedColWidth = dgv.Columns[4].Width = Convert.ToInt32(100 * scale);
            int opeColWidth = dgv.Columns[5].Width = Convert.ToInt32(80 * scale);
            int barWidth = dgv.DisplayedRowCount(false) == dgv.RowCount ? 0 : 16;
            int nameColWidth = dgv.Columns[2].Width = totalWidth - (checkBoxWidth + imageColWidth + progressBarColWidth + speedColWidth + opeColWidth + barWidth);
        }

        #region 创建上传任务
        /// <summary>
        /// Attaches the instance handlers with +=, so each call adds another subscriber. It is
        /// called only from NewTransForm_Load. Timer ticks that arrive before this do nothing,
        /// because the static actions are still null.
        /// </summary>
        private void initTimer()
        {
            StartCheckAddFileUploadRows_Action += StartCheckAddFileUploadRows;
            StartCheckAddFileDownloadRows_Action += StartCheckAddFileDownloadRows;
        }

        /// <summary>
        /// Cap on rows in the upload and download grids. A timer pass moves only enough staged
        /// items to fill the gap. With 95 rows and 20 staged, 5 are moved and 15 wait for a later
        /// pass.
        /// </summary>
        private readonly int _rowsMaxCount = 100;
        private readonly TaskFactory _uploadFileTaskFactory = new TaskFactory(new LimitedConcurrencyLevelTaskScheduler(5));

        /// <summary>
        /// afterInsertGridView_UploadQueueManager is the staging queue filled by AddFileToQueue.
        /// uploadQueueManager is the work queue read by startUploadFile, and failed uploads are put
        /// back into it.
        /// </summary>
        private readonly UploadFileBusinessInfoQueueManager afterInsertGridView_UploadQueueManager = new UploadFileBusinessInfoQueueManager();
        private readonly UploadFileBusinessInfoQueueManager uploadQueueManager = new UploadFileBusinessInfoQueueManager();
        /// <summary>
        /// One queue for two kinds of item, File_Trans_Log records and FileUploadInfo progress
        /// records. Only addOrUpdateFileUploadDownloadBaseToDataBase reads it, so all
        /// local-database writes for transfers happen on that loop.
        /// </summary>
        private readonly FileUploadDownloadBaseQueueManager fileUploadDownloadBaseQueueManager = new FileUploadDownloadBaseQueueManager();

        /// <summary>
        /// Maps each upload's GUID to its grid row. The GUID is also kept in cell 7 and in the
        /// upload's UploadFrontEndFileArgs. The dictionary's count is published as the active
        /// upload count, and removing an entry makes later callbacks and the worker skip that
        /// upload.
        /// </summary>
        private readonly System.Collections.Concurrent.ConcurrentDictionary<string, DataGridViewRow> dictionary_Upload_DatagridViewRow_Guid = new System.Collections.Concurrent.ConcurrentDictionary<string, DataGridViewRow>();
        private volatile bool _allCancel_Upload = false;

        //在Timer构造函数中传入定义好的TimerCallback委托，以及需要的触发定时器的参数，设置定时器于2秒后每隔2秒触发一次
        private readonly System.Threading.Timer uploadtimer = new System.Threading.Timer(new System.Threading.TimerCallback(StartCheckAddFileUploadRowsAction), null, 2000, 2000);

        /// <summary>
        /// upobjLock guards upjishu, the number of upload slots in use. Every path that takes a
        /// slot in startUploadFile must give it back exactly once, or the loop slowly loses
        /// capacity.
        /// </summary>
        private readonly object upobjLock = new object();
        private int upjishu = 0;
        private bool uploading = false;

        /// <summary>
        /// 任务监控timer，每隔2秒监控上传列表和上传任务
        /// </summary>
        public static void StartCheckAddFileUploadRowsAction(object obj)
        {
            StartCheckAddFileUploadRows_Action?.Invoke();
        }

        /// <summary>
        /// Moves staged uploads into the grid and the work queue. The timer is stopped on entry so
        /// that a slow pass cannot overlap the next tick, since timer callbacks can run at the same
        /// time on different pool threads. The restart sits outside the try, so the timer resumes
        /// even after an exception.
        /// </summary>
        public void StartCheckAddFileUploadRows()
        {
            uploadtimer.Change(-1, -1);
            try
            {
                int rowCount = dgv_upload.RowCount;
                if (rowCount < _rowsMaxCount && afterInsertGridView_UploadQueueManager.GetUploadFrontEndFileArgsCount() > 0)
                {
                    for (int i = 0; i < (_rowsMaxCount - rowCount); i++)
                    {
                        if (afterInsertGridView_UploadQueueManager.GetUploadFrontEndFileArgsCount() == 0)
                        {
                            break;
                        }
                        UploadFrontEndFileArgs uploadFrontEndFileArgs = afterInsertGridView_UploadQueueManager.GetUploadFrontEndFileArg();
                        // The row and its GUID are created before the item is queued. This matters
                        // because startUploadFile looks the row up by GUID, and actionInvoke waits
                        // for the UI thread to finish before it returns.
                        AddFileToDataGridView(uploadFrontEndFileArgs);
                        PririVio.SeqNlog.Logger.Default.Debug($"上传任务加入队列{JsonConvert.SerializeObject(uploadFrontEndFileArgs)}", PririVio.Utils.LogCategory.UPLOADTASK);
                        uploadQueueManager.AddUploadFrontEndFileArg(uploadFrontEndFileArgs);
                    }
                }
            }
            catch (Exception e)
            {
                PririVio.SeqNlog.Logger.Default.Error($"检测是否出队操作出现异常{e.Message}", e);
            }
            uploadtimer.Change(1000, 1000);
        }

        /// <summary>
        /// Builds the UploadFileInfoManager that performs the transfer and wires its callbacks back
        /// to this form. The three queue hooks all go to AddFileUploadInfoToQueueHandler, so
        /// partial and finished progress records both reach the database loop.
        /// </summary>
        public void AddFileToDataGridView(UploadFrontEndFileArgs uploadFrontEndFile)
        {
            string filePath = uploadFrontEndFile.FilePath;
            string fileName = Doc.getFullName(filePath);
            string fileType = Doc.getDocType(filePath);

            UploadFileInfoManager uploadFileInfo = new UploadFileInfoManager(uploadFrontEndFile)
            {
                UploadProgressHandler = SetProgress,
                UploadSpeedHandler = SetSpeed,
                UploadFileStatusHandler = SetDataGridViewUploadTip,
                LoadTransRecordHandler = addDataGridViewRowToCompletedList,
                UpdateFrontEndPageHander = updateFrontPage,
                AddFileUploadInfoToQueue = AddFileUploadInfoToQueueHandler,
                UpdateFileUploadInfoProcessToQueue = AddFileUploadInfoToQueueHandler,
                CompletedFileUploadInfoToQueue = AddFileUploadInfoToQueueHandler
            };
            uploadFileInfo.UploadFrontEndFileArgs.FileName = fileName;
            actionInvoke(new Action(() =>
                {
                    addFileToDataGridView(uploadFileInfo, filePath, fileName, fileType);
                })
            );
        }
        /// <summary>
        /// Runs on the UI thread. A new GUID links the arguments, the row's cell 7 and the
        /// dictionary. Cell layout: 0 checkbox, 1 type icon, 2 name, 3 progress, 4 speed or status
        /// text, 5 cancel, 6 locate, 7 GUID. The row's Tag holds the manager, which the worker and
        /// the click handlers read back.
        /// </summary>
        private void addFileToDataGridView(UploadFileInfoManager uploadFileInfoManager, string filePath, string fileName, string fileType)
        {
            try
            {
                var row = new DataGridViewRow();
                row.CreateCells(this.dgv_upload);
                string guid = System.Guid.NewGuid().ToString();
                uploadFileInfoManager.UploadFrontEndFileArgs.Guid = guid;
                row.Cells[0].Value = "false";
                row.Cells[1].Value = CommonClass.KiResizeImage(getDocTypeBitImage(fileType), factorWidth, false);
                row.Cells[2].Value = fileName;
                row.Cells[3].Value = 0;
                row.Cells[4].Value = "上传准备中...";
                row.Cells[5].Value = CommonClass.KiResizeImage(Resources.close_btn_1, factorWidth, false);
                row.Cells[6].Value = CommonClass.KiResizeImage(Resources.locate_file, factorWidth, false);
                row.Cells[7].Value = guid;
                row.Tag = uploadFileInfoManager;
                // The dictionary entry is added before the row appears, so a callback that arrives
                // right after the grid shows the row can already find it.
                dictionary_Upload_DatagridViewRow_Guid.TryAdd(guid, row);
                dgv_upload.Rows.Add(row);
                PririVio.SeqNlog.Logger.Default.Debug($"上传任务加入列表{uploadFileInfoManager.FilePath}", PririVio.Utils.LogCategory.UPLOADTASK);
            }
            catch (Exception ex)
            {
                PririVio.SeqNlog.Logger.Default.Error(ex.Message, ex);
            }
        }


        /// <summary>
        /// 全局聊天文件上传完成，记录传输日志
        /// </summary>
        /// <param name="uploadFileInfo"></param>
        /// <param name="uploadFrontEndFileArg"></param>
        private void UploadGlobalChat(UploadFileInfoManager uploadFileInfo, UploadFrontEndFileArgs uploadFrontEndFileArg)
        {
            // Global-chat uploads skip the server insert that other uploads go through. Their log
            // record goes straight to the database queue, where the row is removed and the
            // completed list is updated.
            File_Trans_Log file_Trans_Log = generateFileTransLog(uploadFileInfo);
            fileUploadDownloadBaseQueueManager.AddFileUploadDownloadBase(file_Trans_Log);
            uploadFileInfo.Stoptime();
        }

        /// <summary>
        /// Endless worker on the thread pool. A check without the lock sleeps 3 seconds while all
        /// slots are busy. The check is repeated inside the lock before a slot is taken, so two
        /// passes cannot both take the last slot. Each upload then runs in its own task, which the
        /// loop does not wait for, so upjishu is the only thing that limits how many run at once.
        /// </summary>
        private void startUploadFile()
        {
            Task.Run(async () =>
            {
                while (true)
                {
                    UploadFrontEndFileArgs uploadFrontEndFileArg = null;

                    if (upjishu == updownCount)
                    {
                        Thread.Sleep(3000);
                        continue;
                    }
                    lock (upobjLock)
                    {
                        if (upjishu == updownCount)
                        {
                            // A continue inside a lock block releases the lock, and the loop then
                            // returns to the sleeping check above.
                            continue;
                        }
                        if (upjishu < updownCount)
                            upjishu++;
                    }
                    uploadFrontEndFileArg = uploadQueueManager.GetUploadFrontEndFileArg();
                    // If the work queue is empty, the slot just taken is given back and the loop
                    // waits 3 seconds before polling again.
                    if (uploadFrontEndFileArg == null)
                    {
                        lock (upobjLock)
                        {
                            if (upjishu > 0)
                                upjishu--;
                        }
                        if (uploading)
                        {
                            uploading = false;
                        }
                        await Task.Delay(3000);
                        continue;

                    }
                    else
                    {
                        try
                        {
                            DataGridViewRow row = null;
                            if (dictionary_Upload_DatagridViewRow_Guid.ContainsKey(uploadFrontEndFileArg.Guid))
                                row = dictionary_Upload_DatagridViewRow_Guid[uploadFrontEndFileArg.Guid];
                            // An upload whose GUID has no row, for example after a cancel removed
                            // it, is dropped without a retry, and its slot is freed.
                            if (row == null || !(row.Tag is UploadFileInfoManager))
                            {
                                lock (upobjLock)
                                {
                                    upjishu--;
                                }
                                continue;
                            }

                            uploading = true;
                            // StartNew with an async lambda gives back a task that completes at
                            // the lambda's first await. This does not matter here because the
                            // result is ignored and the slot is tracked by upjishu. row.Tag, the
                            // UploadFileInfoManager, is passed in as the task's state object.
                            var t = new TaskFactory().StartNew(async (obj) =>
                            {
                                try
                                {
                                var _uploadFileInfo = obj as UploadFileInfoManager;
                                //这里的上传操作我们要求上传结果为成功，且没有异常，所以我们特此设置，用于部分出现sockt上传中断的时候的特殊处理，表示上传其实成功
                                _uploadFileInfo.UploadStatus = FileUploadStatus.NoException;
                                // A cancel-all that is in progress stops this upload before any
                                // bytes are sent. The slot is freed and the GUID entry removed,
                                // and the row is left for allCancelUpload to clear.
                                if (CancelAllUploadFile)
                                {
                                    lock (upobjLock)
                                    {
                                        upjishu--;
                                    }
                                    dictionary_Upload_DatagridViewRow_Guid.TryRemove(uploadFrontEndFileArg.Guid,out row);
                                    return;
                                }
                                PririVio.SeqNlog.Logger.Default.Debug("开始上传 " + _uploadFileInfo?.UploadFrontEndFileArgs?.FileName, PririVio.Utils.LogCategory.UPLOADTASK);
                                bool ret = _uploadFileInfo.UploadFile(uploadFrontEndFileArg.GlobalChat);//上传
                                PririVio.SeqNlog.Logger.Default.Debug("上传结束 " + _uploadFileInfo?.UploadFrontEndFileArgs?.FileName, PririVio.Utils.LogCategory.UPLOADTASK);
                                // A failure that the user did not cancel waits 3 seconds, frees
                                // the slot and puts the item at the back of the work queue. It
                                // therefore retries without limit, taking turns with the other
                                // queued items. A cancelled upload skips this and falls through.
                                if (!ret && !_uploadFileInfo.MutiPartUpload.IsCancel)
                                {
                                    //上传失败
                                    await Task.Delay(3000);
                                    lock (upobjLock)
                                    {
                                        upjishu--;
                                    }
                                    uploadQueueManager.AddUploadFrontEndFileArg(uploadFrontEndFileArg);
                                    return;
                                }
                                //将上传信息发送给服务器并等待返回结果
                                if (uploadFrontEndFileArg.GlobalChat == "GlobalChat")
                                {
                                    UploadGlobalChat(_uploadFileInfo, uploadFrontEndFileArg);
                                    PririVio.SeqNlog.Logger.Default.Debug("全局聊天上传OSS成功", PririVio.Utils.LogCategory.UPLOADTASK);
                                }
                                else
                                {
                                    // Only an upload that was not cancelled, reported no exception
                                    // and returned true is registered with the server through
                                    // InsertDataBase.
                                    if (!(_uploadFileInfo.MutiPartUpload.IsCancel) && _uploadFileInfo.UploadStatus == FileUploadStatus.NoException && ret)
                                    {
                                        PririVio.SeqNlog.Logger.Default.Debug($"项目文档，底稿文档，个人网盘，上传OSS成功", PririVio.Utils.LogCategory.UPLOADTASK);
                                        OssUploadService.Result result = new OssUploadService.Result();
                                        result = _uploadFileInfo.InsertDataBase(_uploadFileInfo, uploadFrontEndFileArg);
                                        if (!(result.State))
                                        {
                                            UploadFileSatusEventArgs uploadFileSatusEventArgs = new UploadFileSatusEventArgs();
                                            // On a failed insert, the listed result codes each map
                                            // to one of the OtherException statuses, and every
                                            // other code maps to WebException. The status
                                            // description is shown in red on the row, the timer
                                            // stops and the slot is freed. The row stays in the
                                            // grid and the upload is not retried.
                                            if (result.code == -515 || result.code == -50000)
                                            {
                                                uploadFileSatusEventArgs.FileUploadStatus = FileUploadStatus.OtherException;//文件尚未上传到对象存储服务器
                                            }
                                            else if (result.code == -50019)
                                            {
                                                uploadFileSatusEventArgs.FileUploadStatus = FileUploadStatus.OtherException1;//需要有上传文件的权限
                                            }
                                            else if (result.code == -50020)
                                            {
                                                uploadFileSatusEventArgs.FileUploadStatus = FileUploadStatus.OtherException2;//同目录下文件具有同名;验证权限的类型不匹配
                                            }
                                            else if (result.code == -3131)
                                            {
                                                uploadFileSatusEventArgs.FileUploadStatus = FileUploadStatus.OtherException2;
                                            }
                                            else
                                            {
                                                uploadFileSatusEventArgs.FileUploadStatus = FileUploadStatus.WebException;//向服务器添加文件出错
                                            }
                                            uploadFileSatusEventArgs.DataGridViewRowTip = EnumHelper.GetDescription(uploadFileSatusEventArgs.FileUploadStatus);
                                            SetDataGridViewUploadTip(_uploadFileInfo, uploadFileSatusEventArgs);
                                            _uploadFileInfo.Stoptime();//计时结束
                                            lock (upobjLock)
                                            {
                                                upjishu--;
                                            }
                                            return;
                                        }
                                        // On success the log record goes to the database loop,
                                        // which removes the row, saves the record and adds the
                                        // completed-list entry.
                                        File_Trans_Log file_Trans_Log = generateFileTransLog(_uploadFileInfo);
                                        fileUploadDownloadBaseQueueManager.AddFileUploadDownloadBase(file_Trans_Log);
                                        _uploadFileInfo.Stoptime();//计时结束

                                        result = null;
                                    }
                                }
                                // Normal exit, including a cancelled upload, frees the slot. The
                                // catch below frees it too, so an exception inside the task does
                                // not lose capacity.
                                lock (upobjLock)
                                {
                                    upjishu--;
                                }
                                }
                                catch (Exception ex)
                                {
                                    PririVio.SeqNlog.Logger.Default.Error("上传出现异常" + ex.Message + "  " + ex.StackTrace, ex);
                                    lock (upobjLock)
                                    {
                                        upjishu--;
                                    }
                                }
                            }, row.Tag);
                        }
                        catch (Exception err)
                        {
                            PririVio.SeqNlog.Logger.Default.Error("上传出现异常" + err.Message + "  " + err.StackTrace, err);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 上传导入数据时的数据
        /// </summary>
        /// <param name="uploadFrontEndFiles"></param>
        public void AddFileToQueue(List<UploadFrontEndFileArgs> uploadFrontEndFiles)
        {
            afterInsertGridView_UploadQueueManager.AddUploadFrontEndFileArgs(uploadFrontEndFiles);
        }
        /// <summary>
        /// Passes the files to UploadController instead of this form's queues, and only when
        /// ConstOperation.NewTransform is true. Otherwise nothing is queued.
        /// </summary>
        public async Task AddFileToQueueAsync(List<UploadFrontEndFileArgs> uploadFrontEndFiles)
        {
            if (ConstOperation.NewTransform == true)
            {
                await UploadController.Instance.BatchAddUploadTaskAsync(uploadFrontEndFiles.ToArray());
            }
        }
        #endregion

        #region 上传或下载时时显示的样式
        /// <summary>
        /// 上传列表
        /// </summary>
        public void lb_upload_Click(object sender, EventArgs e)
        {
            panel_content.BackgroundImage = Resources.trans_upload_bg;
            btnClearAll.Visible = false;
            btnDelete.Visible = true;
            btnAllCancle.Visible = true;
            cb_complate.Visible = false;
            dgv_upload.BringToFront();
            dgv_upload.Visible = true;
            dgv_download.Visible = false;
            dgv_complete.Visible = false;
        }

        /// <summary>
        /// Static lock shared by every removal of an upload row. Together with running on the UI
        /// thread, it keeps removals one at a time.
        /// </summary>
        private static readonly object objlock = new object();
        /// <summary>
        /// Removes the row on the UI thread through a blocking Invoke. It does nothing while a
        /// cancel-all is in progress, because allCancelUpload clears the whole grid. If the row is
        /// still there after Remove, it sleeps 100 ms and calls itself again while uploadcount is
        /// below 5. With the count reset to 0 first, that allows at most five attempts.
        /// </summary>
        private void removeUploadRowsBySyn(DataGridViewRow currentDgvr)
        {
            try
            {
                bool isContinue = false;
                uploadcount++;
                Invoke(new Action(() =>
                {
                    lock (objlock)
                    {
                        if (dgv_upload.Rows.Contains(currentDgvr) && !_allCancel_Upload)
                        {
                            dgv_upload.Rows.Remove(currentDgvr);
                            PririVio.SeqNlog.Logger.Default.Debug("移除上传任务" + ((UploadFileInfoManager)currentDgvr.Tag).FilePath, PririVio.Utils.LogCategory.UPLOADTASK);
   
                            if (dgv_upload.Rows.Contains(currentDgvr))
                            {
                                if (uploadcount < 5)
                                {
                                    Thread.Sleep(100);
                                    isContinue = true;

                                }
                            }
                        }
                    }
                }));
                if (isContinue) removeUploadRowsBySyn(currentDgvr);
            }
            catch (Exception ex)
            {
                PririVio.SeqNlog.Logger.Default.Error("移除上传任务" + ex.Message, ex);
            }
        }
        #endregion

        #region 添加文件上传保存文件转换，保存下载信息，传输记录信息到数据库里
        /// <summary>
        /// 传输记录保存数据库
        /// </summary>
        public void addOrUpdateFileUploadDownloadBaseToDataBase()
        {
            Task.Factory.StartNew(async () =>
            {
                while (true)
                {
                    try
                    {
                        // 主窗体按上传、下载分别读取数量（UploadCount/DownloadCount）
                        EventHelper.GetEvent<TransferCountChangedEvent>().Publish(new TransferCountChangedMessage { Type = PririVio.Model.Emun.TaskType.Download, Activated = dictionary_Download_DatagridViewRow_Guid.Count, Freeze = 0, Allcount = dictionary_Download_DatagridViewRow_Guid.Count });
                        EventHelper.GetEvent<TransferCountChangedEvent>().Publish(new TransferCountChangedMessage { Type = PririVio.Model.Emun.TaskType.Upload, Activated = dictionary_Upload_DatagridViewRow_Guid.Count, Freeze = 0, Allcount = dictionary_Upload_DatagridViewRow_Guid.Count });
                    }
                    catch
                    {

                    }

                    GalviRia.Module.FileUploadDownloadBase fileUploadInfoOrDownloadInfoOrTransRecord = null;
                    File_Trans_Log file_Trans_Log = null;
                    FileUploadInfo fileUploadInfo = null;

                    try
                    {
                        fileUploadInfoOrDownloadInfoOrTransRecord = fileUploadDownloadBaseQueueManager.GetFileUploadDownloadBase();
                        if (fileUploadInfoOrDownloadInfoOrTransRecord == null)
                        {
                            await Task.Delay(3000);
                            continue;
                        }
                        file_Trans_Log = new File_Trans_Log();
                        fileUploadInfo = new FileUploadInfo();

                        if (fileUploadInfoOrDownloadInfoOrTransRecord is File_Trans_Log)
                        {
                            file_Trans_Log = fileUploadInfoOrDownloadInfoOrTransRecord as File_Trans_Log;

                            // Removes a finished upload's row and GUID entry. There is no
                            // ContainsKey check here, so a GUID already removed, for example by a
                            // cancel, makes the indexer throw. The catch below then logs it and
                            // skips the insert and the completed-list step for this item.
                            if (file_Trans_Log.type.Equals("upload"))
                            {
                                var row = dictionary_Upload_DatagridViewRow_Guid[file_Trans_Log.id];
                                uploadcount = 0;
                                removeUploadRowsBySyn(row);
                                dictionary_Upload_DatagridViewRow_Guid.TryRemove(file_Trans_Log.id, out DataGridViewRow dgvr);
                                row = null;
                                dgvr = null;
                            }
                            else if (file_Trans_Log.type.Equals("download"))
                            {
                                // Downloads are checked first, so a record whose row was already
                                // cancelled away is still saved and listed.
                                if (dictionary_Download_DatagridViewRow_Guid.ContainsKey(file_Trans_Log.id))
                                {
                                    var row = dictionary_Download_DatagridViewRow_Guid[file_Trans_Log.id];
                                    downloadcount = 0;
                                    removeDownloadRowsBySyn(row);
                                    dictionary_Download_DatagridViewRow_Guid.TryRemove(file_Trans_Log.id, out DataGridViewRow dgvr);
                                    dgvr = null;
                                    row = null;
                                }
                            }
                            // Every finished record is saved. A record whose IsAddToRecordList is
                            // "true" is saved but not added to the completed list from here.
                            UpdateDataBaseInfo.InsertFileTransInfoToLocalDB(file_Trans_Log);
                            if (file_Trans_Log.IsAddToRecordList != "true")
                                addDataGridViewRowToCompletedList(file_Trans_Log);
                        }
                        //文件信息保存在本地sqlite数据库中
                        else if (fileUploadInfoOrDownloadInfoOrTransRecord is FileUploadInfo)
                        {
                            fileUploadInfo = fileUploadInfoOrDownloadInfoOrTransRecord as FileUploadInfo;
                            FileUploadInfo fileUploadInfoExist = UpdateDataBaseInfo.SelectLocalDBFileUploadInfo(fileUploadInfo.Md5);
                            fileUploadInfo.UpdateTime = DateTime.Now.ToString();

                            if (fileUploadInfoExist == null)
                            {
                                fileUploadInfo.CreateTime = DateTime.Now.ToString();
                                fileUploadInfo.UpdateTime = DateTime.Now.ToString();
                                UpdateDataBaseInfo.InsertFileUploadInfoToDB(fileUploadInfo);
                            }
                            else if (fileUploadInfo.HasCompleted)
                            {
                                UpdateDataBaseInfo.DeleteFileUploadInfoToDB(fileUploadInfoExist);
                            }
                            else
                            {
                                fileUploadInfoExist.UpdateTime = DateTime.Now.ToString();
                                fileUploadInfoExist.HasCompleted = fileUploadInfo.HasCompleted;
                                fileUploadInfoExist.FilePath = fileUploadInfo.FilePath;
                                UpdateDataBaseInfo.UpdateFileUploadInfoToDB(fileUploadInfoExist);
                            }
                            fileUploadInfoExist = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        PririVio.SeqNlog.Logger.Default.Error($"添加或修改文件上传下载或传输记录到数据库 {fileUploadInfo+file_Trans_Log.ToString()} -----{ex.Message}------{ex.StackTrace}", ex);
                    }
                    fileUploadInfoOrDownloadInfoOrTransRecord = null;
                    file_Trans_Log = null;
                    fileUploadInfo = null;
                }
            });
        }


        /// <summary>
        /// 传输完成后添加到传输记录列表
        /// </summary>
        /// <param name="fileTransLog"></param>
        private void addDataGridViewRowToCompletedList(File_Trans_Log fileTransLog)
        {
            // Posts with BeginInvoke so the database loop does not wait for the UI. The row shows
            // the current time, not the record's create_date. The random 6-character string fills
            // the number argument.
            this.BeginInvoke(new Action(() =>
            {
                string number = ToolUtils.getRandomString(6);
                string create_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                appendFileToListViewComplete(glo_currentOpera_complete, fileTransLog.filename, create_date, fileTransLog.type, number, fileTransLog.id, fileTransLog.pi_id);
            }));
        }
        #endregion

        #region 上传监听事件
        /// <summary>
        /// Caps the percentage at 100, so 104 shows as 100. The cell colour is reset to black
        /// because SetDataGridViewUploadTip turns it red on an error. A GUID already removed makes
        /// the indexer throw, and the catch logs it.
        /// </summary>
        private void SetProgress(object sender, UploadFileProgressEventArgs args)
        {
            try
            {
                int percent = args.percent;
                percent = percent >= 100 ? 100 : percent;
                UploadFileInfoManager uploadFileInfoManager = sender as UploadFileInfoManager;

                var row = dictionary_Upload_DatagridViewRow_Guid[uploadFileInfoManager.UploadFrontEndFileArgs.Guid];
                actionInvoke(new Action(() =>
                {
                    row.Cells[3].Value = percent;//进度
                    row.Cells[3].Style.ForeColor = Color.Black;
                }));


            }
            catch (Exception ex)
            {
                PririVio.SeqNlog.Logger.Default.Error("更新文件上传进度出现异常" + ex.Message + "  " + ex.StackTrace, ex);
            }
        }

        /// <summary>
        /// Speed events for an upload that is no longer in the dictionary are ignored. An update
        /// also clears the red colour and tooltip left by an earlier status message.
        /// </summary>
        private void SetSpeed(object sender, UploadFileSpeedEventArgs args)
        {
            try
            {
                string speed = args.Speed;
                UploadFileInfoManager uploadFileInfoManager = sender as UploadFileInfoManager;

                if (dictionary_Upload_DatagridViewRow_Guid.ContainsKey(uploadFileInfoManager.UploadFrontEndFileArgs.Guid))
                {
                    var row = dictionary_Upload_DatagridViewRow_Guid[uploadFileInfoManager.UploadFrontEndFileArgs.Guid];
                    actionInvoke(new Action(() =>
                    {
                        row.Cells[4].Value = speed;//速度
                        row.Cells[4].ToolTipText = "";
                        row.Cells[4].Style.ForeColor = Color.Black;
                    }));
                }
            }
            catch (Exception ex)
            {
                PririVio.SeqNlog.Logger.Default.Error("更新文件上传速度出现异常" + ex.Message + "  " + ex.StackTrace, ex);
            }
        }

        /// <summary>
        /// 修改上传界面默认过程显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void SetDataGridViewUploadTip(object sender, UploadFileSatusEventArgs eventArgs)
        {
            UploadFileInfoManager uploadFileInfoManager = sender as UploadFileInfoManager;
            string guid = uploadFileInfoManager.UploadFrontEndFileArgs.Guid;
            var row = dictionary_Upload_DatagridViewRow_Guid[guid];
            actionInvoke(new Action(() =>
            {
                row.Cells[3].Style.ForeColor = Color.Red;
                row.Cells[4].Value = eventArgs.DataGridViewRowTip;
                row.Cells[4].ToolTipText = eventArgs.DataGridViewRowTip;
                row.Cells[4].Style.ForeColor = Color.Red;
            }));
        }

        /// <summary>
        /// Uses the "orgId" field of the JSON in datas and the project id to find the open page to
        /// refresh. When docSource is 0 or 1 and "uploadDirYes" is "true", the parent folder is
        /// first added to the main form's tree. Any exception, including a non-numeric docSource,
        /// is swallowed.
        /// </summary>
        private void updateFrontPage(string datas, string parentId, string docSource,string ProjectId)
        {
            try
            {
                FrmMain frmMain = FrmMain.GetInstance();
                string orgId = ToolUtils.getJson(datas, "orgId");
                Form formUpdate = Global.GetCurrentForm(orgId, ProjectId);
                if (datas != null)
                {
                    //当得知上传的父路径不存在时，左侧树添加父路径，并展开
                    if (int.Parse(docSource).Equals(1)|| int.Parse(docSource).Equals(0))
                    {
                        if (ToolUtils.getJson(datas, "uploadDirYes").ToLower() == "true")
                        {
                            string parentInfo = ToolUtils.getJson(datas, "parentInfo");
                            frmMain.cstoinsertTreeNode(parentId, parentInfo, formUpdate);
                        }
                    }
                    //刷新列表
                    frmMain.cstofront_addData(int.Parse(docSource), datas, formUpdate);
                    System.Console.WriteLine(datas);
                }

            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// Adapter that unpacks the event arguments for the string overload above.
        /// </summary>
        private void updateFrontPage(object sender, UpdateFrontEndPageEventArgs eventArgs)
        {
            updateFrontPage(eventArgs.Datas, eventArgs.ParentId, eventArgs.DocSource, eventArgs.ProjectId);
        }

        /// <summary>
        /// Builds the completed-transfer record for an upload. Its id is the row GUID, which the
        /// database loop uses to find and remove the row. parentpath is the local file's directory,
        /// and each userdata field becomes "" when userdata is null. IsAddToRecordList becomes the
        /// string "true" or "".
        /// </summary>
        private File_Trans_Log generateFileTransLog(UploadFileInfoManager manager)
        {
            FileInfo fi = new FileInfo(manager.UploadFrontEndFileArgs.FilePath);
            var row = new File_Trans_Log();
            row.id = manager.UploadFrontEndFileArgs.Guid;
            row.filename = manager.UploadFrontEndFileArgs.FileName;
            row.parentpath = fi.DirectoryName;
            row.create_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            row.type = manager.UploadType;
            row.proj_id = manager.UploadFrontEndFileArgs.userdata == null ? "" : manager.UploadFrontEndFileArgs.userdata.projectId;
            row.file_id = manager.UploadFrontEndFileArgs.Id;
            row.pi_id = manager.UploadFrontEndFileArgs.DocSource;
            row.proj_name = manager.UploadFrontEndFileArgs.userdata == null ? "" : manager.UploadFrontEndFileArgs.userdata.userId;
            row.orgId = manager.UploadFrontEndFileArgs.userdata == null ? "" : manager.UploadFrontEndFileArgs.userdata.orgId;
            row.orgName = manager.UploadFrontEndFileArgs.userdata == null ? "" : manager.UploadFrontEndFileArgs.userdata.orgName;
            row.userId = manager.UploadFrontEndFileArgs.userdata == null ? "" : manager.UploadFrontEndFileArgs.userdata.userId;
            row.IsAddToRecordList = manager.IsAddToRecordList ? "true" : "";
            return row;
        }

        /// <summary>
        /// 把上传文件的信息加入队列，准备添加到数据库中
        /// </summary>
        /// <param name="fileUploadInfo">文件已上传的信息</param>
        public void AddFileUploadInfoToQueueHandler(FileUploadInfo fileUploadInfo)
        {
            fileUploadDownloadBaseQueueManager.AddFileUploadDownloadBase(fileUploadInfo);
        }
        #endregion

        #region 下载
        /// <summary>
        /// 任务监控timer，每隔2秒监控下载队列和下载任务
        /// </summary>
        public static void StartCheckAddFileDownloadRowsAction(object obj)
        {
            StartCheckAddFileDownloadRows_Action?.Invoke();
        }

        private readonly TaskFactory _downloadFileTaskFactory = new TaskFactory(new LimitedConcurrencyLevelTaskScheduler(5));
        /// <summary>
        /// downloadQueueManager is the work queue read by startDownloadFile.
        /// afterInsertGridView_DownloadQueueManager is the staging queue filled by
        /// AddFileToDownQueue and TaskAddFileDownQueue.
        /// </summary>
        private readonly GalviRia.Module.filetrans.FileDowload.QueueManager<DownloadInfo> downloadQueueManager = new GalviRia.Module.filetrans.FileDowload.QueueManager<DownloadInfo>();
        private readonly GalviRia.Module.filetrans.FileDowload.QueueManager<DownloadInfo> afterInsertGridView_DownloadQueueManager = new GalviRia.Module.filetrans.FileDowload.QueueManager<DownloadInfo>();
        private readonly System.Collections.Concurrent.ConcurrentDictionary<string, DataGridViewRow> dictionary_Download_DatagridViewRow_Guid = new System.Collections.Concurrent.ConcurrentDictionary<string, DataGridViewRow>();
        private volatile bool _allCancel_Download = false;
        /// <summary>
        /// The first tick comes after 2 seconds. StartCheckAddFileDownloadRows then sets the
        /// interval to 1 second each time it finishes.
        /// </summary>
        private readonly System.Threading.Timer downloadTimer = new System.Threading.Timer(new System.Threading.TimerCallback(StartCheckAddFileDownloadRowsAction), null, 2000, 2000);
        /// <summary>
        /// 任务监控timer，每隔2秒监控下载队列和下载任务
        /// </summary>
        public void StartCheckAddFileDownloadRows()
        {
            downloadTimer.Change(-1, -1);
            int rowsCount = dgv_download.RowCount;
            int infoQueueManagerCount = afterInsertGridView_DownloadQueueManager.GetInfoCount();
            if (rowsCount < _rowsMaxCount && infoQueueManagerCount > 0)
            {
                for (int i = 0; i < (_rowsMaxCount - rowsCount); i++)
                {
                    if (afterInsertGridView_DownloadQueueManager.GetInfoCount() == 0)
                    {
                        break;
                    }
                    DownloadInfo downloadFileInfo = afterInsertGridView_DownloadQueueManager.GetInfo();
                    AddDownLoadFileToDataGridView(downloadFileInfo);
                    downloadQueueManager.AddInfoToQueue(downloadFileInfo);
                    PririVio.SeqNlog.Logger.Default.Info($"1.下载文件信息入队 {downloadFileInfo.FileName} FileId:{downloadFileInfo.FileId}", PririVio.Utils.LogCategory.DOWNLOADTASK);
                }
            }
            downloadTimer.Change(1000, 1000);
        }

        /// <summary>
        /// Picks the generic overload by runtime type: DownloadFileInfo for files from an expanded
        /// folder, DownloadFrontEndFileArgs for a single requested file.
        /// </summary>
        public void AddDownLoadFileToDataGridView(DownloadInfo downloadInfo)
        {
            DownloadFileInfo downloadFileInfo = downloadInfo as DownloadFileInfo;
            DownloadFrontEndFileArgs downloadFrontEnd = downloadInfo as DownloadFrontEndFileArgs;
            if (downloadFileInfo != null)
            {
                this.addAddDownLoadFileToDataGridView<DownloadFileInfo>(downloadFileInfo);
            }
            else
            {
                this.addAddDownLoadFileToDataGridView<DownloadFrontEndFileArgs>(downloadFrontEnd);
            }
        }
        /// <summary>
        /// Works out the local path, renames it if the file already exists, creates the
        /// DownloadFileInfoManager with its callbacks and adds the row. Folder items include their
        /// server-relative path between the base folder and the name.
        /// </summary>
        private void addAddDownLoadFileToDataGridView<T>(T downloadInfo) where T : DownloadInfo
        {
            try
            {
                string localFilePath = string.Empty;

                if (downloadInfo is DownloadFileInfo)
                {
                    GalviRia.Module.filetrans.FileDowload.DownloadFileInfo tempInfo = (downloadInfo as DownloadFileInfo);
                    localFilePath = Doc.parsePath(downloadInfo.LocalFileFloder + "/" + tempInfo.path + "/" + downloadInfo.FileName);
                }
                else
                {
                    localFilePath = Doc.parsePath(downloadInfo.LocalFileFloder + "/" + downloadInfo.FileName);
                }
                // Items whose resolved path leaves the chosen base folder, for example through
                // ".." segments, get no row and are only logged.
                if (!IsInsideFolder(downloadInfo.LocalFileFloder, localFilePath))
                {
                    PririVio.SeqNlog.Logger.Default.Error($"下载路径不在本地目录内 {localFilePath}");
                    return;
                }
                string fileId = downloadInfo.FileId.ToString();
                string pi_id = string.Empty;
                string fileName = downloadInfo.FileName;
                // The extension is the text after the last dot. A name with no dot gives index -1,
                // so the whole name is used as the type.
                int index = fileName.LastIndexOf(".");
                string fileType = fileName.Substring(index + 1);
                localFilePath = renameFile(localFilePath, fileName, fileType, downloadInfo.LocalFileFloder);
                DownloadFileInfoManager downloadFileInfoManager = new DownloadFileInfoManager(downloadInfo, localFilePath);
                string guid = System.Guid.NewGuid().ToString();
                downloadFileInfoManager.DownloadInfo.Guid = guid;
                downloadFileInfoManager.DownloadFileProgressSpeedHandler = SetDownloadProgressAndSpeed;
                downloadFileInfoManager.DataBaseInfoOperate.LoadTransRecordHandler = addDataGridViewRowToCompletedList;
                downloadFileInfoManager.MutiPartDownload.OssExceptionHandler = OssExceptionHandler;
                downloadFileInfoManager.DownloadFileStatusHadler = downloadFileStatusHadler;
                downloadFileInfoManager.DownLoadSpeedHandler += SetSpeed;

                actionInvoke(new Action(() =>
                {
                    var row = new DataGridViewRow();
                    row.CreateCells(this.dgv_download);
                    row.Cells[0].Value = "false";
                    row.Cells[1].Value = CommonClass.KiResizeImage(getDocTypeBitImage(fileType), factorWidth, false);
                    row.Cells[2].Value = fileName;
                    row.Cells[3].Value = 0;
                    row.Cells[4].Value = "下载准备中...";
                    row.Cells[5].Value = CommonClass.KiResizeImage(Resources.close_btn_1, factorWidth, false);
                    // The locate icon is active only when Source is set, is not "4" or "2", and
                    // sourceType does not contain "version". dgv_download_CellMouseClick applies
                    // the same rule before it locates a file.
                    if (downloadInfo.Source != null&&!downloadInfo.Source.Equals("4") && !downloadInfo.Source.Equals("2") && !(downloadInfo.sourceType??"").Contains("version"))
                    {
                        row.Cells[6].Value = CommonClass.KiResizeImage(Resources.locate_file, factorWidth, false);
                    }
                    else
                    {
                        row.Cells[6].Value = CommonClass.KiResizeImage(Resources.DisableLoaction, factorWidth, false);

                    }
                    row.Cells[7].Value = guid;
                    row.Tag = downloadFileInfoManager;
                    this.dgv_download.Rows.Add(row);
                    dictionary_Download_DatagridViewRow_Guid.TryAdd(guid, row);
                }));
            }
            catch (Exception ex)
            {
                PririVio.SeqNlog.Logger.Default.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Resolves both paths to full form and checks that the path starts with the base plus a
        /// separator. The separator stops "D:\dl" from matching "D:\dl2\x". An empty base means the
        /// current directory, and the comparison ignores case. For example, base "D:\dl" and path
        /// "D:\dl\..\x.txt" resolve to "D:\x.txt", so the check fails. A path equal to the base
        /// itself also fails.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            char[] separators = { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar };
            string fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder).TrimEnd(separators) + System.IO.Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path).TrimEnd(separators);
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Adds "(j)" until no file exists at the path. With Doc.getName giving "a" for "a.txt":
        /// the first clash gives "a(1).txt". The next strips 1 + 2 characters from "a(1)" and gives
        /// "a(2).txt". At j = 11 it strips 2 + 2 characters from "a(10)". The strip length follows
        /// the digits of j - 1, so the previous suffix is always removed exactly.
        /// </summary>
        private static string renameFile(string saveFilePath, string fileName, string fileType, string localFloderPath)
        {
            int j = 1;
            Alphaleonis.Win32.Filesystem.DirectoryInfo dirInfo = Alphaleonis.Win32.Filesystem.Directory.GetParent(saveFilePath);
            while (Alphaleonis.Win32.Filesystem.File.Exists(saveFilePath))
            {
                if (j <= 1)
                {
                    fileName = Doc.getName(fileName) + "(" + j.ToString() + ")" + "." + fileType;
                }
                else
                {
                    string pureName = Doc.getName(fileName);
                    fileName = pureName.Remove(pureName.Length - (j - 1).ToString().Length - 2);
                    fileName = fileName + "(" + j.ToString() + ")" + "." + fileType;
                }
                saveFilePath = Alphaleonis.Win32.Filesystem.Path.Combine(dirInfo.FullName, fileName);
                j++;
            }
            return saveFilePath;
        }

        #region 下载监听事件
        /// <summary>
        /// Only the progress cell is updated, on the UI thread. The download worker also calls this
        /// with 100 when a download succeeds. An unknown GUID makes the indexer throw, and the
        /// catch logs only the message.
        /// </summary>
        private void SetDownloadProgressAndSpeed(object sender, Module.filetrans.FileDownload.DownloadFileProgressEventArgs eventArgs)
        {
            try
            {
                var row = dictionary_Download_DatagridViewRow_Guid[eventArgs.Guid];
                actionInvoke(new Action(() =>
                {
                    row.Cells[3].Value = eventArgs.Progress;//进度
                }));
            }
            catch (Exception ex)
            {
                PririVio.SeqNlog.Logger.Default.Error("SetDownloadProgressAndSpeed" + ex.Message);
            }
        }

        /// <summary>
        /// Completed-list hook for the download manager. The time is read on the calling thread,
        /// and the row is posted with BeginInvoke.
        /// </summary>
        private void addDataGridViewRowToCompletedList(object sender, LoadTransRecordEventArgs eventArgs)
        {
            string number = ToolUtils.getRandomString(6);
            string create_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            this.BeginInvoke(new Action(() =>
            {
                appendFileToListViewComplete(glo_currentOpera_complete, eventArgs.FileName, create_date, eventArgs.TransType, number, eventArgs.FileTransRecordId, eventArgs.DocSource);
            }));
        }

        /// <summary>
        /// Shows the description of the storage error in the status column. There is no ContainsKey
        /// check, so a GUID already removed by a cancel throws back to the caller.
        /// </summary>
        private void OssExceptionHandler(TransFileInfoOssException ossException, string guid)
        {
            var row = dictionary_Download_DatagridViewRow_Guid[guid];
            actionInvoke(new Action(() =>
            {
                row.Cells[4].Value = EnumHelper.GetDescription(ossException);
            }));
        }

        /// <summary>
        /// Status hook for downloads. Unlike OssExceptionHandler, it ignores GUIDs that are no
        /// longer in the dictionary.
        /// </summary>
        private void downloadFileStatusHadler(object sender, DownloadFileSatusEventArgs eventArgs)
        {
            if (dictionary_Download_DatagridViewRow_Guid.ContainsKey(eventArgs.guid))
            {
                var row = dictionary_Download_DatagridViewRow_Guid[eventArgs.guid];
                actionInvoke(new Action(() =>
                {
                    row.Cells[4].Value = EnumHelper.GetDescription(eventArgs.DownloadFileInfoException);
                }));
            }
        }

        /// <summary>
        /// A cancelled download's last speed event is ignored, so it cannot overwrite the row. The
        /// sender must be a DownloadFileInfoManager, otherwise the cast throws and the catch logs
        /// it.
        /// </summary>
        private void SetSpeed(object sender, DownloadFileSatusEventArgs args)
        {
            //根据 通过委托，通过多线程获取速度，不同线程刷新对应的文件记录
            try
            {
                if (dictionary_Download_DatagridViewRow_Guid.ContainsKey(args.guid) && !((DownloadFileInfoManager)sender).MutiPartDownload.IsCancel)
                {
                    var row = dictionary_Download_DatagridViewRow_Guid[args.guid];
                    actionInvoke(new Action(() =>
                    {
                        row.Cells[4].Value = args.Speed;//速度
                    }));
                }
            }
            catch (Exception ex)
            {
                PririVio.SeqNlog.Logger.Default.Error("更新文件下载速度出现异常" + ex.Message + "  " + ex.StackTrace, ex);
            }
        }
        #endregion

        #region 下载事件
        /// <summary>
        /// objLock guards jishu, the number of download slots in use, which works like upjishu for
        /// uploads.
        /// </summary>
        private readonly object objLock = new object();
        private int jishu = 0;
        /// <summary>
        /// Download worker with the same slot scheme as startUploadFile. Each download runs in a
        /// synchronous task whose finally block frees the slot, so every exit frees it exactly
        /// once: early return, break or exception. The task keeps its slot for its whole retry
        /// loop.
        /// </summary>
        public void startDownloadFile()
        {
            Task.Run(() =>
            {
                while (true)
                {
                    if (jishu == updownCount)
                    {
                        Thread.Sleep(3000);
                        continue;
                    }
                    lock (objLock)
                    {
                        if (jishu == updownCount)
                        {
                            continue;
                        }
                        if (jishu < updownCount)
                            jishu++;
                    }
                    var t = downloadQueueManager.GetInfo();
                    if (t == null)
                    {
                        lock (objLock)
                        {
                            if (jishu > 0)
                                jishu--;
                        }

                        Thread.Sleep(3000);
                        continue;
                    }
                    else
                    {
                        try
                        {

                            var task = new TaskFactory().StartNew((obj) =>
                            {
                                try
                                {

                                    var _info = obj as DownloadInfo;
                                    bool downRetBool = true;
                                    bool isdowning = false;
                                    // Retries until DownloadFile returns true. The first attempt
                                    // starts at once and later ones wait 3 seconds. The row is
                                    // looked up again on each pass, so removing the row or its
                                    // GUID entry ends the loop.
                                    do
                                    {
                                        DataGridViewRow row = null;
                                        if (dictionary_Download_DatagridViewRow_Guid.ContainsKey(_info.Guid))
                                        {
                                            row = dictionary_Download_DatagridViewRow_Guid[_info.Guid];
                                        }

                                        // Index -1 means the row has been taken out of the grid,
                                        // for example by the cancel button, so the download is
                                        // abandoned.
                                        if (row == null || row.Index == -1)
                                        {
                                            return;
                                        }
                                        var _fileInfo = row?.Tag as DownloadFileInfoManager;
                                        if (_fileInfo == null)
                                        {
                                            return;
                                        }
                                        if (downRetBool)
                                        {
                                            downRetBool = false;
                                        }
                                        else
                                        {
                                            Thread.Sleep(3000);
                                        }

                                        if (CancelAllDownloadFile)
                                        {
                                            dictionary_Download_DatagridViewRow_Guid.TryRemove(_fileInfo.DownloadInfo.Guid,out row);
                                            return;
                                        }
                                        string objectName = string.Empty;
                                        _fileInfo.DownloadInfo.objectname = _fileInfo.GetObjectName(_fileInfo.DownloadInfo, ref objectName);
                                        // A GetObjectName result of "-3131" shows the
                                        // FileDownOther status and leaves the retry loop. Nothing
                                        // is downloaded, and the finally block frees the slot.
                                        if (objectName.Equals("-3131"))
                                        {
                                            OssExceptionHandler(TransFileInfoOssException.FileDownOther, _fileInfo.DownloadInfo.Guid);
                                            break;
                                        }
                                        PririVio.SeqNlog.Logger.Default.Debug("文件开始下载 " + _fileInfo.DownloadInfo.FileName);
                                        var saveFilePath = _fileInfo.SaveAsFilePath;
                                        //循环尝试3s下1次
                                        isdowning = _fileInfo.DownloadFile(_fileInfo.DownloadInfo, saveFilePath);
                                        PririVio.SeqNlog.Logger.Default.Debug($"文件下载 {_fileInfo.DownloadInfo.FileName} 结果{isdowning}");
                                        var seqid = _fileInfo.DownloadInfo.seqId;
                                        var fileinfo = _fileInfo.DownloadInfo as DownloadFrontEndFileArgs;
                                        // For single-file requests, a non-empty floderseqId
                                        // replaces the item's seqId in the message sent to the
                                        // page. A folder request keeps its own id that way.
                                        if (fileinfo != null)
                                        {
                                            //main给的值 可能是文件夹 或 文件的 （发to前端js用）
                                            if (fileinfo != null && fileinfo.floderseqId?.Length > 0)
                                            {
                                                seqid = fileinfo.floderseqId;
                                            }
                                        }


                                        // Message for the embedded page. filePath joins
                                        // LocalFileFloder and FileName with a backslash. It does
                                        // not include a folder item's relative path or a name
                                        // changed by renameFile.
                                        var socketm = new GloableChatOpenOrSaveModel()
                                        {
                                            fileversion = _fileInfo.DownloadInfo.fileversion,
                                            seqId = seqid,
                                            fileId = _fileInfo.DownloadInfo.FileId+"",
                                            rfsId = _fileInfo.DownloadInfo.rfsId,
                                            filePath = _fileInfo.DownloadInfo.LocalFileFloder + "\\" + _fileInfo.DownloadInfo.FileName,
                                            type = "0",
                                            sessionId = _fileInfo.DownloadInfo.sessionId,
                                            isChatPreview = _fileInfo.DownloadInfo.isChatPreview

                                        };
                                        var sendmsg = JsonConvert.SerializeObject(socketm);


                                        if (isdowning)
                                        {
                                            // Every backslash in the serialized JSON, including
                                            // escape pairs, becomes "//", and single quotes are
                                            // escaped. This lets the text sit inside the
                                            // single-quoted argument of the JavaScript call.
                                            CEFBrowserExtend.ExecuteJavaScriptAsync(FrmMain.GetInstance().cw.getWebBrowser(), $"PC.pcFileDownloadStatus('{sendmsg.Replace("\\","//").Replace("'", "\\'")}')");
                                            SetDownloadProgressAndSpeed(this, new Module.filetrans.FileDownload.DownloadFileProgressEventArgs { Guid = _info.Guid, Progress = 100 });
                                        }


                                        // A transfer counts as done only if it was not cancelled
                                        // and both error fields still hold NotExistException,
                                        // meaning no error was recorded. Only then is the log
                                        // record queued, which later removes the row and adds it
                                        // to the completed list.
                                        if (!_fileInfo.MutiPartDownload.IsCancel && _fileInfo.DownloadFileInfoException == Module.filetrans.FileDownload.DownloadFileInfoException.NotExistException && _fileInfo.MutiPartDownload.TransFileInfoOssException == TransFileInfoOssException.NotExistException)
                                        {
                                            File_Trans_Log file_Trans_Log = generateFileTransLog(_fileInfo);
                                            fileUploadDownloadBaseQueueManager.AddFileUploadDownloadBase(file_Trans_Log);//添加到队列中
                                            _fileInfo.StopTime();//时间统计
                                        }
                                    }
                                    while (!isdowning);
                                }
                                catch (Exception ex)
                                {
                                    PririVio.SeqNlog.Logger.Default.Error($"_downloadFileTaskFactory出现异常",ex);
                                }
                                finally
                                {
                                    lock (objLock)
                                    {
                                        jishu--;
                                    }
                                }
                            }, t);
                        }
                        catch (Exception ex) { PririVio.SeqNlog.Logger.Default.Error("下载出现异常" + ex.Message + "  " + ex.StackTrace, ex); }
                    }
                }
            });
        }

        /// <summary>
        /// Builds the completed-transfer record for a download. For folder items, parentpath is the
        /// base folder joined with the server path, with slashes turned into backslashes and one
        /// leading backslash dropped. For example, "/proj/sub" under "D:\dl" gives
        /// "D:\dl\proj\sub". For single files it is the base folder itself.
        /// </summary>
        private File_Trans_Log generateFileTransLog(DownloadFileInfoManager manager)
        {
            var tmp = manager.DownloadInfo as DownloadFrontEndFileArgs;
            string localFilePath =  manager.DownloadInfo.LocalFileFloder;

            if (tmp == null) //下载项目文档的
            {
                var tmpDFI = manager.DownloadInfo as DownloadFileInfo;
                string path = tmpDFI.path;
                path = path.Replace("//", @"\").Replace("/", @"\");
                if (path.StartsWith(@"\"))
                    path = path.Substring(@"\".Length);
                localFilePath = Path.Combine(localFilePath, path);
            }
            var row = new File_Trans_Log();
            row.id = manager.DownloadInfo.Guid;
            row.filename = manager.DownloadInfo.FileName;
            row.parentpath = localFilePath;
            row.create_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            row.type = manager.DownloadType;
            row.proj_id = manager.DownloadInfo.ProjectId.ToString();
            row.file_id = manager.DownloadInfo.FileId.ToString();
            row.pi_id = manager.DownloadInfo.Source;
            row.proj_name = manager.DownloadInfo.userdata == null ? "" : manager.DownloadInfo.userdata.userId;
            return row;
        }
        /// <summary>
        /// Same removal scheme as removeUploadRowsBySyn: blocking Invoke, static downloadObjlock,
        /// skipped during a cancel-all. A row that is still present is retried after 200 ms, up to
        /// five attempts once downloadcount has been reset.
        /// </summary>
        private void removeDownloadRowsBySyn(DataGridViewRow currentDgvr)
        {
            try
            {
                bool iscontinue = false;
                downloadcount++;
                Invoke(new Action(() =>
                {
                    lock (downloadObjlock)
                    {
                        if (dgv_download.Rows.Contains(currentDgvr) && !_allCancel_Download)
                        {
                            dgv_download.Rows.Remove(currentDgvr);
                            if (dgv_download.Rows.Contains(currentDgvr))
                            {
                                if (downloadcount < 5)
                                {
                                    Thread.Sleep(200);
                                    iscontinue = true;

                                }
                            }
                        }

                    }
                }));
                if (iscontinue) removeDownloadRowsBySyn(currentDgvr);
            }
            catch (Exception ex)
            {
                PririVio.SeqNlog.Logger.Default.Error(ex.Message, ex);
            }
        }
        private static readonly object downloadObjlock = new object();
        #endregion

        /// <summary>
        /// 导入时的列表
        /// </summary>
        /// <param name="downloadFrontEndFileArgs"></param>
        public void AddFileToDownQueue(List<DownloadFrontEndFileArgs> downloadFrontEndFileArgs)
        {
            bool isPathTooLong = false;
            GalviRia.Module.filetrans.FileDowload.DownloadFileDirProcessResult foldalldocs = null;
            CancelAllUploadFileMaxFile = false;
            for (int i = 0; i < downloadFrontEndFileArgs.Count; i++)
            {
                try
                {
                    if (CancelAllUploadFileMaxFile)
                    {
                        return;
                    }
                    // Pumps window messages between items so the window stays responsive and a
                    // cancel-all click can set CancelAllUploadFileMaxFile and stop this loop.
                    Application.DoEvents();
                    var downloadFrontEndFile = downloadFrontEndFileArgs[i];
                    int? DownEnd = downloadFrontEndFile.DocType;
                    string source = downloadFrontEndFile.Source;
                    if (DownEnd == 1)
                    {
                        if (isPathTooLong)
                        {
                            continue;//如果路径太长则继续
                        }
                        foldalldocs = initDownloadFloder(downloadFrontEndFile);
                        if (Convert.ToInt32(downloadFrontEndFile.Source) != Convert.ToInt32(UploadSource.PERSON_DOC))
                        {
                            //记录日志
                            addDownloadFileLog(downloadFrontEndFile);
                        }

                        // After the first too-long path, later folders are skipped but files are
                        // still staged. One alert is shown at the end, not one per folder.
                        if (foldalldocs.pathTooLong)
                        {
                            isPathTooLong = true;
                            continue;
                        }

                        // A network failure shows an alert and stops the loop, so the remaining
                        // items are not queued.
                        if (foldalldocs.WebException)
                        {
                            GalviRia.UC.ExAlert.GetInstance().ShowAlert("网络异常", FrmMain.GetInstance());
                            break;
                        }
                        if (foldalldocs.downloadFileInfos == null)
                        {
                            continue;
                        }
                        if (foldalldocs?.downloadFileInfos != null && foldalldocs?.downloadFileInfos.Count > 0)
                        {
                            DownloadFileInfo tempInfo = new DownloadFileInfo();
                            for (int j = 0; j < foldalldocs.downloadFileInfos.Count; j++)
                            {
                                try
                                {

                                    tempInfo = foldalldocs.downloadFileInfos[j];

                                    tempInfo.LocalFileFloder = downloadFrontEndFile.LocalFileFloder;
                                    tempInfo.ProjectId = downloadFrontEndFile.ProjectId;
                                    tempInfo.Source = downloadFrontEndFile.Source;
                                    tempInfo.userdata = downloadFrontEndFile.userdata;
                                    afterInsertGridView_DownloadQueueManager.AddInfoToQueue(tempInfo);



                                    string bah = tempInfo.path;
                                    bah = Doc.parsePath(tempInfo.LocalFileFloder) + "//" + bah;

                                }
                                catch (Exception ex)
                                {
                                    PririVio.SeqNlog.Logger.Default.Error(ex.Message, ex);
                                }

                            }
                        }
                    }
                    else
                    {
                        if (!String.IsNullOrEmpty(source) && (source == "0" || source == "1" || source == "2"))
                        {
                            //记录日志
                            addDownloadFileLog(downloadFrontEndFile);
                        }
                        afterInsertGridView_DownloadQueueManager.AddInfoToQueue(downloadFrontEndFile);
                    }
                }
                catch (Exception ex)
                {
                    PririVio.SeqNlog.Logger.Default.Error(ex.Message, ex);
                }
            }
            if (isPathTooLong)
            {
                GalviRia.UC.ExAlert.GetInstance().ShowAlert("路径名或文件名长度大于系统限制,请选择其它路径", FrmMain.GetInstance());
            }

        }
        /// <summary>
        /// Stages every file already listed in an expanded folder result, one at a time. A failure
        /// on one entry is logged and does not stop the rest. Rows appear on the next download
        /// timer pass.
        /// </summary>
        public async void TaskAddFileDownQueue(GalviRia.Module.filetrans.FileDowload.DownloadFileDirProcessResult foldalldocs)
        {
            DownloadInfo tempInfo = new DownloadInfo();
            for (int j = 0; j < foldalldocs.downloadFileInfos.Count; j++)
            {
                try
                {

                    tempInfo = foldalldocs.downloadFileInfos[j];

                    tempInfo.LocalFileFloder = foldalldocs.downloadFileInfos[j].LocalFileFloder;
                    tempInfo.ProjectId = foldalldocs.downloadFileInfos[j].ProjectId;
                    tempInfo.Source = foldalldocs.downloadFileInfos[j].Source;
                    tempInfo.userdata = foldalldocs.downloadFileInfos[j].userdata;
                    afterInsertGridView_DownloadQueueManager.AddInfoToQueue(tempInfo);

                }
                catch (Exception ex)
                {
                    PririVio.SeqNlog.Logger.Default.Error(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Switches the view to the download grid with the delete and cancel-all buttons.
        /// </summary>
        public void lb_download_Click(object sender, EventArgs e)
        {
            panel_content.BackgroundImage = Resources.download;
            btnClearAll.Visible = false;
            btnDelete.Visible = true;
            cb_complate.Visible = false;
            btnAllCancle.Visible = true;
            dgv_download.BringToFront();
            dgv_download.Visible = true;
            dgv_upload.Visible = false;
            dgv_complete.Visible = false;
        }
        #region 下载逻辑
        /// <summary>
        /// 请求服务器获取文件夹下的文件列表，并创建本地文件夹结构
        /// </summary>
        /// <param name="downloadFrontEndFile"></param>
        public static GalviRia.Module.filetrans.FileDowload.DownloadFileDirProcessResult initDownloadFloder(GalviRia.Module.filetrans.FileDowload.DownloadFrontEndFileArgs downloadFrontEndFile)
        {
            GalviRia.Module.filetrans.FileDowload.DownloadFileDirProcessResult downloadFileDirProcessResult = new Module.filetrans.FileDowload.DownloadFileDirProcessResult();
            try
            {

                GalviRia.Common.Request writer = new Common.Request();

                //请求服务器，文件或文件夹下的文件内容
                GalviRia.Module.filetrans.FileDownload.GetProjectOrPaperDocPathRequestDataArgs getProjectOrPaperDocPathRequestDataArgs =
                    new Module.filetrans.FileDownload.GetProjectOrPaperDocPathRequestDataArgs();

                BaseInputArgs getProjectOrPaperDocPathRequestArgs;
                if (Convert.ToInt32(downloadFrontEndFile.Source) != Convert.ToInt32(UploadSource.PERSON_DOC))
                {
                    getProjectOrPaperDocPathRequestArgs = new GalviRia.Module.filetrans.FileDownload.GetProjectOrPaperDocPathRequestArgs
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
                    getProjectOrPaperDocPathRequestArgs = new GalviRia.Module.filetrans.FileDownload.GetPersonNetDiskDocPathRequestArgs
                    {
                        data = downloadFrontEndFile.FileId
                    };
                }

                string url = string.Empty;
                if (downloadFrontEndFile.ApprovalId!=null)
                {
                    var approvalid = downloadFrontEndFile.ApprovalId.ToString();
                    getProjectOrPaperDocPathRequestDataArgs.ApprovalId = approvalid;
                    getProjectOrPaperDocPathRequestDataArgs.DocId = downloadFrontEndFile.Id;
                    url = ConstOperation.INFO_URL + ConstOperation.queryFileOrDirPath;
                }
                else if (Convert.ToInt32(downloadFrontEndFile.Source) != Convert.ToInt32(UploadSource.PERSON_DOC))
                {
                    getProjectOrPaperDocPathRequestDataArgs.Id = downloadFrontEndFile.Id;
                    getProjectOrPaperDocPathRequestDataArgs.Source = downloadFrontEndFile.Source;
                    url = ConstOperation.DOC_URL + ConstOperation.getProjectOrPaperDocPath;
                }
                else if (Convert.ToInt32(downloadFrontEndFile.Source) == Convert.ToInt32(UploadSource.PERSON_DOC))
                {
                    url = ConstOperation.DOC_URL + ConstOperation.PERSON_getDiskDocPath;
                }
                string getProjectOrPaperDocPath = writer.submitRequest(url, getProjectOrPaperDocPathRequestArgs, null, null, 60000, false);
                string state = ToolUtils.getJson(getProjectOrPaperDocPath, ConstOperation.KeyOfStatus);
                // An S301 status marks the result as a network failure, which makes
                // AddFileToDownQueue stop processing the remaining items.
                if (state == ServerResultStatus.S301)
                {
                    downloadFileDirProcessResult.WebException = true;
                    return downloadFileDirProcessResult;
                }

                DownloadFileInfoResponse dirInfosResult = JsonConvert.DeserializeObject<DownloadFileInfoResponse>(getProjectOrPaperDocPath);


                // Only a success code fills downloadFileInfos. Every entry first takes the
                // request's seqId and Source, which createLocalDirs reads when it renames. On any
                // other code the list stays null, and the caller skips the folder.
                if (dirInfosResult.Code == ConstOperation.SuccessCode)
                {
                    string localPath = downloadFrontEndFile.LocalFileFloder;

                    dirInfosResult.data = dirInfosResult.data.Select(r =>
                    {
                        r.seqId = downloadFrontEndFile.seqId;
                        r.Source = downloadFrontEndFile.Source;
                        return r;
                    }).ToList();//赋值
                    downloadFileDirProcessResult.downloadFileInfos = createLocalDirs(dirInfosResult, localPath);//赋值


                }
                return downloadFileDirProcessResult;

            }
            catch (PathTooLongException ex)
            {
                PririVio.SeqNlog.Logger.Default.Error(ex.Message, ex);
                downloadFileDirProcessResult.pathTooLong = true;
                return downloadFileDirProcessResult;
            }
            catch (Exception ex)
            {
                PririVio.SeqNlog.Logger.Default.Error(ex.Message, ex);
                return downloadFileDirProcessResult;
            }
        }

        /// <summary>
        /// 初始化文件夹结构
        /// </summary>
        /// <param name="dirInfosResult"></param>
        /// <param name="localPath"></param>
        public static List<GalviRia.Module.filetrans.FileDowload.DownloadFileInfo> createLocalDirs(GalviRia.Module.filetrans.FileDowload.DownloadFileInfoResponse dirInfosResult, string localPath)
        {
            // Walks the server list, creates each folder under localPath and returns only the
            // files (DocType 0). When a folder already exists it is renamed with "(j)", and the
            // paths of all entries are rewritten to match. Returns null on any exception.
            try
            {
                List<GalviRia.Module.filetrans.FileDowload.DownloadFileInfo> DownloadFileInfosList = dirInfosResult.data;
                List<GalviRia.Module.filetrans.FileDowload.DownloadFileInfo> NotcontainresultList = new List<GalviRia.Module.filetrans.FileDowload.DownloadFileInfo>();
                int? parentId = 0;
                for (int i = 0; i < DownloadFileInfosList.Count; i++)
                {
                    GalviRia.Module.filetrans.FileDowload.DownloadFileInfo one = DownloadFileInfosList[i];
                    // DownloadFileInfosList and dirInfosResult.data are the same list. A child
                    // whose FileName equals its path with every "/" removed, such as FileName "A"
                    // with path "/A", is deleted, and this shifts the entries the outer loop has
                    // not reached yet.
                    List<GalviRia.Module.filetrans.FileDowload.DownloadFileInfo> downloadInfos = dirInfosResult.data.Where(n => n.parentId == one.Id).ToList();
                    for (int j = 0; j < downloadInfos.Count; j++)
                    {
                        if (downloadInfos[j].FileName.Equals(downloadInfos[j].path.Replace("/", string.Empty)))
                        {
                            int index = dirInfosResult.data.IndexOf(downloadInfos[j]);
                            dirInfosResult.data.RemoveAt(index);
                        }
                    }
                    string path = one.path;
                    if (path.StartsWith(@"/") || path.StartsWith(@"\"))
                        path = path.Substring(1);
                    if (path.StartsWith(@"//") || path.StartsWith(@"\"))
                        path = path.Substring(2);
                    string localDirName = Path.Combine(localPath, path);

                    //文件夹
                    if (one.DocType == 1)
                    {
                        // A folder's own directory is its path plus its name, unless the path
                        // already equals the name.
                        if (!path.Equals(one.FileName))
                        {
                            path = Path.Combine(path, one.FileName);
                        }
                        localDirName = Path.Combine(localPath, path);
                        if (!IsInsideFolder(localPath, localDirName))
                        {
                            PririVio.SeqNlog.Logger.Default.Error($"下载路径不在本地目录内 {localDirName}");
                            continue;
                        }
                        // A new folder name is created directly. A name already used by a folder
                        // or a file leads to the rename branch for non-personal sources. For the
                        // personal source nothing is created, so the files go into the existing
                        // folder.
                        if (!Alphaleonis.Win32.Filesystem.Directory.Exists(localDirName) && !File.Exists(localDirName))
                        {
                            Alphaleonis.Win32.Filesystem.Directory.CreateDirectory(localDirName);
                        }
                        else
                        {
                            //重名文件夹，重命名
                            if (Convert.ToInt32(one.Source) != Convert.ToInt32(UploadSource.PERSON_DOC))
                            {
                                // Tries "(1)", "(2)" and so on until no directory has that name,
                                // then creates it. For example, if "D:\dl\A" and "D:\dl\A(1)" both
                                // exist, "D:\dl\A(2)" is created and tempPath becomes "A(2)".
                                int j = 1;
                                while (true)
                                {
                                    string tempLocalDirName = localDirName;
                                    tempLocalDirName = tempLocalDirName + "(" + j + ")";
                                    string tempPath = path + "(" + j + ")";
                                    if (!Alphaleonis.Win32.Filesystem.Directory.Exists(tempLocalDirName))
                                    {

                                        Alphaleonis.Win32.Filesystem.Directory.CreateDirectory(tempLocalDirName);
                                        List<DownloadFileInfo> tempList = dirInfosResult.data.Where(x => x.parentId == one.Id).ToList();
                                        // Rewrites every entry's path so that files under the
                                        // renamed folder point at the new name. An empty path
                                        // becomes "/" + tempPath. A path with exactly one "/" is
                                        // rewritten by source: "1" replaces the last part of the
                                        // old local directory, and "0" replaces the text before
                                        // the slash. Paths with more slashes are handled below.
                                        foreach (var dirInfo in dirInfosResult.data)
                                        {
                                            if (dirInfo.path == string.Empty)
                                            {
                                                dirInfo.path = "/" + tempPath;
                                                continue;
                                            }
                                            int tempOneIndex = dirInfo.path.IndexOf("/");
                                            int tempTwoIndex = dirInfo.path.LastIndexOf("/");
                                            if (tempOneIndex == tempTwoIndex && tempOneIndex != -1)
                                            {
                                                if (dirInfo.Source.Equals("1"))
                                                {
                                                    string[] ss = localDirName.Split('\\');
                                                    dirInfo.path = Replace(dirInfo.path, ss[ss.Length - 1], tempPath);
                                                }
                                                if (dirInfo.Source.Equals("0"))
                                                {
                                                    string old_path = dirInfo.path.Substring(0, tempOneIndex);
                                                    if (old_path == string.Empty)
                                                        dirInfo.path = "/" + tempPath;
                                                    else
                                                        dirInfo.path = dirInfo.path.Replace(old_path, tempPath);
                                                }
                                            }
                                            else
                                            {
                                                // For a path with no "/", SelectCharIndex returns
                                                // -1, so the path becomes "/" + tempPath. For source
                                                // "1" with two or more slashes, only the first
                                                // occurrence of the first folder name is replaced.
                                                tempTwoIndex = SelectCharIndex(dirInfo.path, 2, "/");
                                                if (tempTwoIndex != -1)
                                                {
                                                    if (dirInfo.Source.Equals("1"))
                                                    {
                                                        // the first folder of the path, which may start with a slash
                                                        string old_path = dirInfo.path.TrimStart('/').Split('/')[0];
                                                        dirInfo.path = Replace(dirInfo.path, old_path, tempPath);
                                                    }
                                                    if (dirInfo.Source.Equals("0"))
                                                    {
                                                        string old_path = dirInfo.path.Substring(tempOneIndex, tempTwoIndex);
                                                        dirInfo.path = Replace(dirInfo.path, old_path, tempPath);
                                                    }
                                                }
                                                else
                                                    dirInfo.path = "/" + tempPath;
                                            }
                                        }
                                        // Only a top-level entry (parentId 0) has its own path set
                                        // to the new relative name.
                                        if (one.parentId == parentId)
                                            one.path = tempPath;
                                        break;
                                    }
                                    else
                                        j++;
                                }
                            }
                        }
                    }

                    //文件才添加到返回结果中
                    if (one.DocType == 0)
                    {
                        //返回结果
                        NotcontainresultList.Add(one);
                    }
                }
                return NotcontainresultList;
            }
            catch (Exception ex)
            {
                PririVio.SeqNlog.Logger.Default.Error(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Same walk and rename rules as createLocalDirs. In addition, when the first entry in the
        /// list is renamed, renamePath receives the full path of the directory that was created.
        /// </summary>
        public static List<GalviRia.Module.filetrans.FileDowload.DownloadFileInfo> createLocalDirsTask(GalviRia.Module.filetrans.FileDowload.DownloadFileInfoResponse dirInfosResult, string localPath, ref string renamePath)
        {
            try
            {
                List<GalviRia.Module.filetrans.FileDowload.DownloadFileInfo> DownloadFileInfosList = dirInfosResult.data;
                List<GalviRia.Module.filetrans.FileDowload.DownloadFileInfo> NotcontainresultList = new List<GalviRia.Module.filetrans.FileDowload.DownloadFileInfo>();
                int? parentId = 0;
                for (int i = 0; i < DownloadFileInfosList.Count; i++)
                {
                    GalviRia.Module.filetrans.FileDowload.DownloadFileInfo one = DownloadFileInfosList[i];
                    List<GalviRia.Module.filetrans.FileDowload.DownloadFileInfo> downloadInfos = dirInfosResult.data.Where(n => n.parentId == one.Id).ToList();
                    for (int j = 0; j < downloadInfos.Count; j++)
                    {
                        if (downloadInfos[j].FileName.Equals(downloadInfos[j].path.Replace("/", string.Empty)))
                        {
                            int index = dirInfosResult.data.IndexOf(downloadInfos[j]);
                            dirInfosResult.data.RemoveAt(index);
                        }
                    }
                    string path = one.path;
                    if (path.StartsWith(@"/") || path.StartsWith(@"\"))
                        path = path.Substring(1);
                    if (path.StartsWith(@"//") || path.StartsWith(@"\"))
                        path = path.Substring(2);
                    string localDirName = Path.Combine(localPath, path);

                    //文件夹
                    if (one.DocType == 1)
                    {
                        if (!path.Equals(one.FileName))
                        {
                            path = Path.Combine(path, one.FileName);
                        }
                        localDirName = Path.Combine(localPath, path);
                        if (!IsInsideFolder(localPath, localDirName))
                        {
                            PririVio.SeqNlog.Logger.Default.Error($"下载路径不在本地目录内 {localDirName}");
                            continue;
                        }
                        if (!Alphaleonis.Win32.Filesystem.Directory.Exists(localDirName) && !File.Exists(localDirName))
                        {
                            Alphaleonis.Win32.Filesystem.Directory.CreateDirectory(localDirName);
                        }
                        else
                        {
                            //重名文件夹，重命名
                            if (Convert.ToInt32(one.Source) != Convert.ToInt32(UploadSource.PERSON_DOC))
                            {
                                int j = 1;
                                while (true)
                                {
                                    string tempLocalDirName = localDirName;
                                    tempLocalDirName = tempLocalDirName + "(" + j + ")";
                                    string tempPath = path + "(" + j + ")";
                                    if (!Alphaleonis.Win32.Filesystem.Directory.Exists(tempLocalDirName))
                                    {
                                        if (i == 0)
                                        {
                                            renamePath = tempLocalDirName;
                                        }
                                        Alphaleonis.Win32.Filesystem.Directory.CreateDirectory(tempLocalDirName);
                                        List<DownloadFileInfo> tempList = dirInfosResult.data.Where(x => x.parentId == one.Id).ToList();
                                        foreach (var dirInfo in dirInfosResult.data)
                                        {
                                            if (dirInfo.path == string.Empty)
                                            {
                                                dirInfo.path = "/" + tempPath;
                                                continue;
                                            }
                                            int tempOneIndex = dirInfo.path.IndexOf("/");
                                            int tempTwoIndex = dirInfo.path.LastIndexOf("/");
                                            if (tempOneIndex == tempTwoIndex && tempOneIndex != -1)
                                            {
                                                if (dirInfo.Source.Equals("1"))
                                                {
                                                    string[] ss = localDirName.Split('\\');
                                                    dirInfo.path = Replace(dirInfo.path, ss[ss.Length - 1], tempPath);
                                                }
                                                if (dirInfo.Source.Equals("0"))
                                                {
                                                    string old_path = dirInfo.path.Substring(0, tempOneIndex);
                                                    if (old_path == string.Empty)
                                                        dirInfo.path = "/" + tempPath;
                                                    else
                                                        dirInfo.path = dirInfo.path.Replace(old_path, tempPath);
                                                }
                                            }
                                            else
                                            {
                                                tempTwoIndex = SelectCharIndex(dirInfo.path, 2, "/");
                                                if (tempTwoIndex != -1)
                                                {
                                                    if (dirInfo.Source.Equals("1"))
                                                    {
                                                        // the first folder of the path, which may start with a slash
                                                        string old_path = dirInfo.path.TrimStart('/').Split('/')[0];
                                                        dirInfo.path = Replace(dirInfo.path, old_path, tempPath);
                                                    }
                                                    if (dirInfo.Source.Equals("0"))
                                                    {
                                                        string old_path = dirInfo.path.Substring(tempOneIndex, tempTwoIndex);
                                                        dirInfo.path = Replace(dirInfo.path, old_path, tempPath);
                                                    }
                                                }
                                                else
                                                    dirInfo.path = "/" + tempPath;
                                            }
                                        }
                                        if (one.parentId == parentId)
                                            one.path = tempPath;
                                        break;
                                    }
                                    else
                                        j++;
                                }
                            }
                        }
                    }

                    //文件才添加到返回结果中
                    if (one.DocType == 0)
                    {
                        //返回结果
                        NotcontainresultList.Add(one);
                    }
                }
                return NotcontainresultList;
            }
            catch (Exception ex)
            {
                PririVio.SeqNlog.Logger.Default.Error(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Returns the index of the n-th occurrence of chars, or -1 when there are fewer than n.
        /// For "a/b/c" with n = 2, the searches find 1 and then 3, so it returns 3. For "a/b", the
        /// second search fails and the result is -1.
        /// </summary>
        public static int SelectCharIndex(string str, int n, string chars)
        {
            int index = 0;
            for (int i = 0; i < n; i++)
            {
                index = str.IndexOf(chars, index);
                index++;
            }
            return index - 1;
        }
        /// <summary>
        /// Replaces only the first exact, case-sensitive occurrence of match and returns source
        /// unchanged when there is none. Replace("/A/B/A", "A", "A(1)") gives "/A(1)/B/A".
        /// </summary>
        public static string Replace(string source, string match, string replacement)
        {
            var sourceChars = source.ToCharArray();
            var matchChars = match.ToCharArray();
            var replacementChars = replacement.ToCharArray();
            int index = IndexOf(sourceChars, matchChars);
            if (index == -1)
            {
                return source;
            }
            return new string(sourceChars.Take(index).Concat(replacementChars).Concat(sourceChars.Skip(index + matchChars.Length)).ToArray());
        }

        /// <summary>
        /// Plain left-to-right scan for the first position where every character of match agrees.
        /// It returns -1 when there is no match or match is longer than source.
        /// </summary>
        private static int IndexOf(char[] source, char[] match)
        {
            int index = -1;
            for (int i = 0; i <= source.Length - match.Length; i++)
            {
                if (source[i] == match[0])
                {
                    bool isMatched = true;
                    for (int j = 0; j < match.Length; j++)
                    {
                        if (source[i + j] != match[j])
                        {
                            isMatched = false;
                            break;
                        }
                    }
                    if (isMatched)
                    {
                        index = i;
                        break;
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// Reports a download to the server as one log entry, and only when the item has an Id.
        /// int.Parse on Source throws for a null or non-numeric value, and the per-item catch in
        /// AddFileToDownQueue then logs it.
        /// </summary>
        private static void addDownloadFileLog(DownloadFrontEndFileArgs fileArgs)
        {
            if (!fileArgs.Id.HasValue) return;
            var updateDataBase = new UpdateDataBaseInfo();
            List<Module.filetrans.FileDownload.DownloadLog> logs = new List<Module.filetrans.FileDownload.DownloadLog>();
            logs.Add(new Module.filetrans.FileDownload.DownloadLog
            {
                DocId = fileArgs.FileId,//文档id
                Id = fileArgs.Id,//资源id
                DocType = fileArgs.DocType,//文件类型
                Version = fileArgs.Version//版本类型
            });
            Module.filetrans.FileDownload.DownloadLogRequestDataArgs dataArgs = new Module.filetrans.FileDownload.DownloadLogRequestDataArgs
            {
                DocSource = int.Parse(fileArgs.Source),//文件来源
                DownloadLogs = logs
            };
            Module.filetrans.FileDownload.DownloadLogRequestArgs requestArgs = new Module.filetrans.FileDownload.DownloadLogRequestArgs
            {
                ProjectId = fileArgs.ProjectId,
                UserId = fileArgs.userdata.userId,
                Token = Global.loginout.data.token,
                Data = dataArgs,
                userdata = fileArgs.userdata
            };
            var url = ConstOperation.SYS_URL + ConstOperation.Add_Doc_log;
            updateDataBase.AddDownloadFileLog(requestArgs, url);
        }
        #endregion
        #endregion

        #region 通用函数方法
        //设置图片
        public Bitmap getDocTypeBitImage(string doctype)
        {
            return CommonClass.getFileShowImage(doctype);
        }

        /// <summary>
        /// 上传列表点击
        /// </summary> 
        private void dgv_upload_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.RowIndex < 0)
                    return;
                if (e.ColumnIndex == 5)
                {
                    int index = e.RowIndex;
                    DataGridViewRow row = dgv_upload.Rows[index];

                    UploadFileInfoManager uploadFileInfo = row.Tag as UploadFileInfoManager;
                    removeUploadRowsBySyn(row);//移除上传列表中的值
                    uploadFileInfo.MutiPartUpload.IsCancel = true;//上传取消

                    DataGridViewRow progressTartget = dictionary_Upload_DatagridViewRow_Guid.FirstOrDefault(n => n.Key.Equals(uploadFileInfo.UploadFrontEndFileArgs.Guid)).Value;
                    if (progressTartget != null)
                    {
                        (progressTartget.Tag as UploadFileInfoManager).MutiPartUpload.IsCancel = true;
                        dictionary_Upload_DatagridViewRow_Guid.TryRemove(progressTartget.Cells[7].Value.ToString(), out row);
                    }
                }

                if (e.ColumnIndex == 6)
                {
                    int index = e.RowIndex;
                    DataGridViewRow row = dgv_upload.Rows[index];

                    UploadFileInfoManager uploadFileInfo = row.Tag as UploadFileInfoManager;
                    ExplorerFileExt.ExplorerFile(uploadFileInfo.FilePath);
                }
            }
            catch (FileNotFoundException fe)
            {
                GalviRia.UC.ExAlert.GetInstance().ShowAlert("文件不存在", FrmMain.GetInstance());
                PririVio.SeqNlog.Logger.Default.Error(fe.Message,fe);
            }
            catch(NullReferenceException nre)
            {
                PririVio.SeqNlog.Logger.Default.Error(nre.Message, nre);
            }
            catch(Exception ex)
            {
                PririVio.SeqNlog.Logger.Default.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// 下载列表点击
        /// </summary> 
        private void dgv_download_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex < 0)
                return;
            if (e.ColumnIndex == 5)
            {
                int index = e.RowIndex;
                DataGridViewRow row = dgv_download.Rows[index];
                DownloadFileInfoManager downloadFile = row.Tag as DownloadFileInfoManager;
                this.Invoke(new Action(() =>
                {
                    removeDownloadRowsBySyn(row);

                }));
                
                downloadFile.MutiPartDownload.IsCancel = true;

                IEnumerable<KeyValuePair<string, DataGridViewRow>> temp = dictionary_Download_DatagridViewRow_Guid.Where(n => n.Value.Equals(row));
                if (temp != null)
                {
                    dictionary_Download_DatagridViewRow_Guid.TryRemove(temp.FirstOrDefault().Key, out row);
                }
            }

            if (e.ColumnIndex == 6)
            {
                int index = e.RowIndex;
                DataGridViewRow row = dgv_download.Rows[index];
                DownloadFileInfoManager downloadFile = row.Tag as DownloadFileInfoManager;
                if (!(downloadFile.DownloadInfo.Source != null && !downloadFile.DownloadInfo.Source.Equals("4") && !downloadFile.DownloadInfo.Source.Equals("2")) || (downloadFile.DownloadInfo.sourceType ?? "").Contains("version"))
                {
                    ExAlert.GetInstance().ShowAlert("该类型文件暂不支持定位!", FrmMain.GetInstance());
                    return;
                }

                JObject jObject =new JObject();
                jObject.Add("fileId", downloadFile.DownloadInfo.Id);
                jObject.Add("projectId", downloadFile.DownloadInfo.ProjectId);
                jObject.Add("source", downloadFile.DownloadInfo.Source);
                jObject.Add("chatOrMsg", 0);
                jObject.Add("fileName", downloadFile.DownloadInfo.FileName);
                jObject.Add("orgId", downloadFile.DownloadInfo.userdata.orgId);
                jObject.Add("userId", downloadFile.DownloadInfo.userdata.userId);
                jObject.Add("docId", downloadFile.DownloadInfo.Id);
                FrmMain frmMain = FrmMain.GetInstance();
                // This window is sent back and the main form is restored and brought forward
                // before the page call, so the user sees where the file is located.
                this.SendToBack();
                if (frmMain.MinimizeBox)
                {
                    frmMain.WindowState = FormWindowState.Normal;
                    frmMain.Activate();
                    frmMain.Show();
                }
                frmMain.BringToFront();
                CEFBrowserExtend.ExecuteJavaScriptAsync(frmMain.cw.getWebBrowser(), $"PC.fixPosition('{JsonConvert.SerializeObject(jObject).Replace("'", "\\'")}')");

            }
        }

        /// <summary>
        /// 列表取消操作
        /// </summary> 
        private void lbAllCancel_Click(object sender, EventArgs e)
        {
            if (dgv_upload.Visible)
            {
                allCancelUpload();
            }
            else
            {
                allCancelDownload();
            }
        }

        /// <summary>
        /// The order matters. The flag is set first so uploads that start now drop out. Both queues
        /// are emptied so nothing new starts. Every tracked upload is marked cancelled. Then the
        /// grid and dictionary are cleared together on the UI thread. The flag is cleared at the
        /// end, so uploads checked later find no row and free their slot.
        /// </summary>
        private void allCancelUpload()
        {
            try
            {
                CancelAllUploadFile = true;
                //把所有上传前方的队列取消掉
                afterInsertGridView_UploadQueueManager.ClearUploadFrontEndFileArgs();
                uploadQueueManager.ClearUploadFrontEndFileArgs();

                foreach (KeyValuePair<string, DataGridViewRow> kvp in dictionary_Upload_DatagridViewRow_Guid)
                {
                    DataGridViewRow row = kvp.Value;
                    UploadFileInfoManager uploadFileInfo = row.Tag as UploadFileInfoManager;
                    uploadFileInfo.MutiPartUpload.IsCancel = true;//上传取消
                }
                this.Invoke(new Action(() =>
                {
                    dgv_upload.Rows.Clear();
                    dictionary_Upload_DatagridViewRow_Guid.Clear();
                }));
            }
            catch (Exception ex)
            {
                PririVio.SeqNlog.Logger.Default.Error(ex.Message, ex);
            }
            CancelAllUploadFile = false;
        }

        /// <summary>
        /// Same order as allCancelUpload for downloads. It also sets CancelAllUploadFileMaxFile,
        /// which stops AddFileToDownQueue, and leaves that flag set until the next call to
        /// AddFileToDownQueue.
        /// </summary>
        private void allCancelDownload()
        {
            try
            {
                CancelAllDownloadFile = true;
                CancelAllUploadFileMaxFile = true;
                //把所有下载前方的队列取消掉
                downloadQueueManager.ClearInfoQueue();
                afterInsertGridView_DownloadQueueManager.ClearInfoQueue();

                foreach (KeyValuePair<string, DataGridViewRow> kvp in dictionary_Download_DatagridViewRow_Guid)
                {
                    DataGridViewRow row = kvp.Value;
                    DownloadFileInfoManager downloadFile = row.Tag as DownloadFileInfoManager;

                    downloadFile.MutiPartDownload.IsCancel = true;
                }
                //清除界面和字典
                this.Invoke(new Action(() =>
                {
                    dgv_download.Rows.Clear();
                    dictionary_Download_DatagridViewRow_Guid.Clear();
                }));
            }
            catch (Exception ex)
            {
                PririVio.SeqNlog.Logger.Default.Error(ex.Message, ex);
            }
            CancelAllDownloadFile = false;
        }
        /// <summary>
        /// Only a click inside the horizontal bounds of the column-5 button counts. The record is
        /// loaded by the row's id, and Single throws unless exactly one matches, which the catch
        /// logs. Records with pi_id "2" or empty do nothing. An upload asks the page to show the
        /// file, and a download opens parentpath joined with filename.
        /// </summary>
        private void dgv_complete_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.RowIndex < 0 || e.ColumnIndex < 0)
                    return;
                DataGridViewRow curRow = dgv_complete.Rows[e.RowIndex];
                var dataCell = dgv_complete.Rows[e.RowIndex].Cells[e.ColumnIndex];

                if (dataCell.ColumnIndex == 5)
                {
                    //点击了定位按钮
                    var bm = dataCell.ContentBounds;
                    int left = bm.X;//按钮定位左坐标
                    int right = left + bm.Width;//按钮定位右坐标
                                                //点击范围
                    if (!IsOnClick(e.Location.X, left, right))
                        return;
                    if (dataCell.Tag == null)
                        return;
                    if (curRow.Tag == null)
                        return;
                    var jObj = (JObject)curRow.Tag;
                    var guid = ((JValue)jObj["id"]).ToString();
                    var single = PersonalDB.Query<File_Trans_Log>().Single(m => m.id == guid);

                    if (single != null && single.pi_id != "2")
                    {
                        if (string.IsNullOrEmpty(single.pi_id))
                            return;

                        var type = single.type;
                        if (type.Equals("upload"))
                        {
                            var jObject = new JObject();
                            jObject.Add("fileId", single.file_id);
                            jObject.Add("projectId", single.proj_id);
                            jObject.Add("source", single.pi_id);
                            jObject.Add("chatOrMsg", 0);
                            jObject.Add("fileName", single.filename);
                            jObject.Add("orgId", single.orgId);
                            jObject.Add("userId", single.userId);
                            jObject.Add("docId", single.file_id);
                            FrmMain frmMain = FrmMain.GetInstance();
                            this.SendToBack();
                            if (frmMain.MinimizeBox)
                            {
                                frmMain.WindowState = FormWindowState.Normal;
                                frmMain.Activate();
                                frmMain.Show();
                            }
                            frmMain.BringToFront();
                            CEFBrowserExtend.ExecuteJavaScriptAsync(frmMain.cw.getWebBrowser(), $"PC.fixPosition('{JsonConvert.SerializeObject(jObject).Replace("'", "\\'")}')");



                        }
                        else if (type.Equals("download"))
                        {
                            var path = Path.Combine(single.parentpath, single.filename);
                            Global.OpenFolder(path, "1");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PririVio.SeqNlog.Logger.Default.Error(ex.Message, ex);
            }
        }

        #region 加载传输记录信息
        /// <summary>
        /// 加载传输记录信息 
        /// </summary> 
        private void bw_showlog_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker bw = sender as BackgroundWorker;

            var query = string.Format(" select * from File_Trans_Log where proj_name ={0} ORDER BY create_date desc limit 200 offset 0", Global.loginout.data.userinfo.id);

            query = string.Format(" select * from File_Trans_Log ORDER BY create_date desc limit 200 offset 0");
            var data = SqlMapper.Query<File_Trans_Log>(PersonalDB.DbConnecttion, query).ToList();
            if (data == null || data.Count <= 0)
                return;
            data = data.OrderBy(r => r.create_date).ToList();
            string[] userstate = null;
            string number = "";
            File_Trans_Log translog = null;
            for (int i = 0; i < data.Count; i++)
            {
                translog = data[i];
                number = ToolUtils.getRandomString(6);
                userstate = new string[]{
                    translog.filename,
                    translog.create_date,
                    translog.type,
                    number,
                    translog.id
                    ,translog.pi_id};
                bw.ReportProgress(10, userstate);
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// 加载文件传输记录
        /// </summary> 
        private void bw_showlog_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            int percent = e.ProgressPercentage;
            if (percent < 100)
            {
                string[] userstate = e.UserState as string[];
                if (userstate == null || userstate.Length == 0)
                {
                    return;
                }
                string filename = userstate[0];
                string date = userstate[1];
                string type = userstate[2];
                string number = userstate[3];
                string id = userstate[4];
                string docSource = userstate[5];
                //添加文件列表
                appendFileToListViewComplete(glo_currentOpera_complete, filename, date, type, number, id, docSource);
            }
        }

        /// <summary>
        /// 公共加载传输记录方法
        /// </summary> 
        public void LoadTransLog()
        {
            dgv_complete.Rows.Clear();

            var query = string.Format(" select * from File_Trans_Log where proj_name ={0} ORDER BY create_date desc limit 200 offset 0", Global.loginout.data.userinfo.id);
            query = string.Format(" select * from File_Trans_Log  ORDER BY create_date desc limit 200 offset 0");
            var data = SqlMapper.Query<File_Trans_Log>(PersonalDB.DbConnecttion, query).ToList();
            if (data == null || data.Count <= 0)
                return;
            data = data.OrderBy(r => r.create_date).ToList();
            string number = "";
            File_Trans_Log translog = null;
            for (int i = 0; i < data.Count; i++)
            {
                translog = data[i];
                number = ToolUtils.getRandomString(6);
                this.Invoke(new Action(() =>
                {
                    appendFileToListViewComplete(glo_currentOpera_complete, translog.filename, translog.create_date, translog.type, number, translog.id, translog.pi_id);
                }));
            }
        }

        /// <summary>
        /// 添加文件到完成记录
        /// </summary>
        /// <param name="operatype"></param>
        /// <param name="filename"></param>
        /// <param name="create_date"></param>
        /// <param name="type"></param>
        /// <param name="number"></param>
        /// <param name="dbid"></param>
        /// <param name="docSource"></param>
        public void appendFileToListViewComplete(String operatype, String filename, String create_date, String type, String number, String dbid, string docSource = "")
        {
            String doctype = Doc.getDocType(filename);

            JObject jobject = new JObject();
            jobject.Add("filename", filename);
            jobject.Add("create_date", create_date);
            jobject.Add("type", type);
            jobject.Add("id", dbid);
            jobject.Add("status", status_ready);

            int count = dgv_complete.Rows.Count;
            if (count >=200)
            {
                dgv_complete.Rows.RemoveAt(count - 1);
            }

            DataGridViewRow row = new DataGridViewRow();
            row.CreateCells(this.dgv_complete);
            row.Cells[0].Value = "false";
            row.Cells[1].Value = CommonClass.KiResizeImage(getDocTypeBitImage(doctype), factorWidth, false);
            row.Cells[2].Value = filename;
            row.Cells[3].Value = create_date;
            Bitmap locationBitmap = null;
            string locationText = "";
            if (type.Equals(glo_currentOpera_upload))
            {
                row.Cells[4].Value = "上传完成";
                locationBitmap = Resources.locate_file;
                locationText = "定位到文件";
            }
            else if (type.Equals(glo_currentOpera_download))
            {
                row.Cells[4].Value = "下载完成";
                locationBitmap = Resources.open_file;
                locationText = "打开本地文件夹";
            }

            // An empty docSource or source 2 gets the Resources.定位 icon with no tooltip. Any other
            // value must be numeric, or int.Parse throws to the caller. The cell Tag holds the
            // type, and a null Tag makes the click handler ignore the cell.
            if (String.IsNullOrEmpty(docSource) || int.Parse(docSource) == 2)
            {
                locationBitmap = Resources.定位;
                row.Cells[5].Value = CommonClass.KiResizeImage(locationBitmap, factorWidth, false);
                row.Cells[5].Tag = type;
            }
            else
            {
                row.Cells[5].ToolTipText = locationText;
                row.Cells[5].Value = CommonClass.KiResizeImage(locationBitmap, factorWidth, false);
                row.Cells[5].Tag = type;
            }
            row.Tag = jobject;
            dgv_complete.Rows.Insert(0,row);
        }
        #endregion

        #endregion

        #region UI组件触发事件
        /// <summary>
        /// Draws the window border, which the form's own frame does not provide.
        /// </summary>
        private void NewTransForm_Paint(object sender, PaintEventArgs e)
        {
            BaseDraw.drawBorder(e, new Rectangle(0, 0, this.Width, this.Height), ConstOperation.borderColor);
        }


        /// <summary>
        /// Switches to the completed list. The select-all box replaces the delete and cancel-all
        /// buttons.
        /// </summary>
        private void lb_complete_Click(object sender, EventArgs e)
        {
            panel_content.BackgroundImage = Resources.complete;
            btnClearAll.Visible = false;
            btnDelete.Visible = false;
            cb_complate.Visible = true;
            btnAllCancle.Visible = false;
            dgv_complete.BringToFront();
            cb_complate.BringToFront();
            dgv_complete.Visible = true;
            dgv_upload.Visible = false;
            dgv_download.Visible = false;
        }

        private void ll_delete_Click(object sender, EventArgs e)
        {
            bool istask = !dgv_complete.Visible;
            if (!istask)
            {
                int count = dgv_complete.Rows.Count;
                if (count <= 0)
                {
                    return;
                }
                if (isDoingDelete)
                {
                    return;
                }

                isDoingDelete = true;
                var list = new List<JObject>();
                for (int i = count - 1; i >= 0; i--)
                {
                    DataGridViewRow dgvrows = dgv_complete.Rows[i];
                    object value = dgvrows.Cells[0].Value;
                    // A cell starts as the string "false" and becomes a bool once edited or set by
                    // select-all. Lower-casing ToString() treats both "false" and False as
                    // unchecked.
                    var bl = value.ToString().ToLower().Equals("false");
                    if (bl)
                        continue;
                    list.Add(dgvrows.Tag as JObject);
                    dgv_complete.Rows.RemoveAt(i);
                }
            
                cb_complate.Checked = false;
                if (list.Count <= 0)
                {
                    //clear all!
                    string query = $" delete from  File_Trans_Log   ";
                    SqlMapper.Execute(PersonalDB.DbConnecttion, query);
                    isDoingDelete = false;
                    return;
                }
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        var ids = list.Select(item => ((JValue)item["id"]).ToString()).ToArray();
                        string sql = " delete from  File_Trans_Log  where id in @ids ";
                        SqlMapper.Execute(PersonalDB.DbConnecttion, sql, new { ids });
                    }
                    catch (Exception ex)
                    {
                        PririVio.SeqNlog.Logger.Default.Error(ex.Message, ex);
                    }
                    finally
                    {
                        isDoingDelete = false;
                    }
                });
            }
            else
            {
                try
                {
                    List<DataGridViewRow> deleteRows = new List<DataGridViewRow>();
                    DataGridViewRow curDataGridViewRow = null;
                    if (dgv_upload.Visible == true)
                    {
                        for (int i = dgv_upload.Rows.Count - 1; i >= 0; i--)
                        {
                            curDataGridViewRow = dgv_upload.Rows[i];
                            // EditedFormattedValue also includes a checkbox change that has not
                            // been committed yet, so the box the user just clicked counts.
                            bool isTrueBoolean = (bool)curDataGridViewRow.Cells[0].EditedFormattedValue;
                            if (isTrueBoolean)
                            {
                                deleteRows.Add(curDataGridViewRow);
                            }
                        }
                        deleteRows.ForEach(temprow =>
                        {
                            //取消上传
                            UploadFileInfoManager uploadFileInfo = temprow.Tag as UploadFileInfoManager;
                            uploadFileInfo.MutiPartUpload.IsCancel = true;
                            removeUploadRowsBySyn(temprow);
                        });
                    }
                    else
                    {
                        for (int i = dgv_download.Rows.Count - 1; i >= 0; i--)
                        {
                            curDataGridViewRow = dgv_download.Rows[i];
                            bool isTrueBoolean = (bool)curDataGridViewRow.Cells[0].EditedFormattedValue;
                            if (isTrueBoolean)
                            {
                                deleteRows.Add(curDataGridViewRow);
                            }
                        }
                        deleteRows.ForEach(temprow =>
                        {
                            //取消下载
                            DownloadFileInfoManager downloadfileinfo = temprow.Tag as DownloadFileInfoManager;
                            downloadfileinfo.MutiPartDownload.IsCancel = true;
                            this.Invoke(new Action(() =>
                            {
                                removeDownloadRowsBySyn(temprow);
                            }));
                        });
                    }
                }
                catch (NullReferenceException nre)
                {
                    PririVio.SeqNlog.Logger.Default.Error(nre.Message, nre);
                }
                catch (Exception ex)
                {
                    PririVio.SeqNlog.Logger.Default.Error(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Set while a completed-list delete is running, so a second click cannot start another
        /// until the background delete's finally clears it.
        /// </summary>
        private bool isDoingDelete = false;

        /// <summary>
        /// 判断点击是否在按钮所在范围
        /// </summary>
        /// <param name="clickX"></param>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        private bool IsOnClick(int clickX, int left, int right)
        {
            bool isOnClick = false;
            if (clickX > left && clickX < right)
            {
                isOnClick = true;
            }

            return isOnClick;
        }

        /// <summary>
        /// Hides instead of closing, so the single instance, its timers and its worker loops live
        /// on and GetInstance_Trans keeps returning the same window.
        /// </summary>
        private void NewTransForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = true;
            this.Hide();
            this.BringToFront();
        }

        /// <summary>
        /// Resizes the button to the measured size of its text, so a longer caption is not cut off.
        /// </summary>
        private void btnDelete_TextChanged(object sender, EventArgs e)
        {
            using (Graphics g = this.CreateGraphics())
            {
                SizeF sz = g.MeasureString(btnDelete.Text, btnDelete.Font);
                btnDelete.Size = sz.ToSize();
            }
        }
        #endregion

        /// <summary>
        /// Only records the new scale when AutoScaleFactor width is not 1. Column widths and row
        /// heights are not recalculated here.
        /// </summary>
        private void FrmNewTransForm_SizeChanged(object sender, EventArgs e)
        {
            var factor = this.AutoScaleFactor;
            if (factor.Width == 1)
                return; //不处理

            factorWidth = factor.Width;
        }
       
        /// <summary>
        /// Draws merged headers over columns 0-2, 3, 4 and 5-7, then a light border on the left,
        /// right and bottom sides only. ControlPaint.DrawBorder takes the sides in the order left,
        /// top, right, bottom.
        /// </summary>
        private void dgv_upload_Paint(object sender, PaintEventArgs e)
        {
            DataGridView curdgv = sender as DataGridView;
            CommonClass.MeragHeader(curdgv, 0, 2, e, "文件名", StringAlignment.Center);
            CommonClass.MeragHeader(curdgv, 3, 3, e, "进度", StringAlignment.Center);
            CommonClass.MeragHeader(curdgv, 4, 4, e, "速度", StringAlignment.Center);
            CommonClass.MeragHeader(curdgv, 5, 7, e, "操作", StringAlignment.Center);
            ControlPaint.DrawBorder(e.Graphics, curdgv.ClientRectangle, color, 1
            , ButtonBorderStyle.Solid, color, 0, ButtonBorderStyle.None, color, 1, ButtonBorderStyle.Solid, color, 1, ButtonBorderStyle.Solid);
        }

        /// <summary>
        /// The completed grid merges columns 0-2 and shows single headers for 3 and 4, with the
        /// same three-sided border.
        /// </summary>
        private void dgv_complete_Paint(object sender, PaintEventArgs e)
        {
            DataGridView curdgv = sender as DataGridView;
            CommonClass.MeragHeader(curdgv, 0, 2, e, "文件名", StringAlignment.Center);
            CommonClass.MeragHeader(curdgv, 3, 3, e, "完成时间", StringAlignment.Center);
            CommonClass.MeragHeader(curdgv, 4, 4, e, "传输方式", StringAlignment.Center);

            ControlPaint.DrawBorder(e.Graphics, curdgv.ClientRectangle, color, 1
                , ButtonBorderStyle.Solid, color, 0, ButtonBorderStyle.None, color, 1, ButtonBorderStyle.Solid, color, 1, ButtonBorderStyle.Solid);
        }

        /// <summary>
        /// Same header layout and border as the upload grid.
        /// </summary>
        private void dgv_down_Paint(object sender, PaintEventArgs e)
        {
            DataGridView curdgv = sender as DataGridView;
            CommonClass.MeragHeader(curdgv, 0, 2, e, "文件名", StringAlignment.Center);
            CommonClass.MeragHeader(curdgv, 3, 3, e, "进度", StringAlignment.Center);
            CommonClass.MeragHeader(curdgv, 4, 4, e, "速度", StringAlignment.Center);
            CommonClass.MeragHeader(curdgv, 5, 7, e, "操作", StringAlignment.Center);
            ControlPaint.DrawBorder(e.Graphics, curdgv.ClientRectangle, color, 1
                , ButtonBorderStyle.Solid, color, 0, ButtonBorderStyle.None, color, 1, ButtonBorderStyle.Solid, color, 1, ButtonBorderStyle.Solid);
        }

        /// <summary>
        /// Light grey shared by all three grid borders.
        /// </summary>
        private readonly Color color = Color.FromArgb(228, 228, 228);
        /// <summary>
        /// Sets every completed row's checkbox to the box's state, and the tooltip switches between
        /// the select-all and select-none wording.
        /// </summary>
        private void cb_complate_CheckedChanged(object sender, EventArgs e)
        {
            var ischecked = cb_complate.Checked;

            foreach (DataGridViewRow dgvrow in dgv_complete.Rows)
            {
                dgvrow.Cells[0].Value = ischecked;
            }

            toolTip1.SetToolTip(cb_complate, ischecked ? "全不选" : "全选");
        }

        /// <summary>
        /// Suppresses the grid's default error dialog when a cell value cannot be formatted or
        /// parsed.
        /// </summary>
        private void dgv_upload_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.Cancel = true;
            e.ThrowException = false;
        }

        /// <summary>
        /// Runs the action on the UI thread and waits for it. Background callers therefore know
        /// that rows and dictionary entries exist once it returns, while UI-thread callers run it
        /// directly.
        /// </summary>
        private void actionInvoke(Action action)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(action);

            }
            else action.Invoke();
        }
        /// <summary>
        /// 获取两个时间相差的秒数
        /// </summary>
        /// <param name="dateBegin"></param>
        /// <param name="dateEnd"></param>
        /// <returns></returns>
        public static string ExecDateDiff(DateTime dateBegin, DateTime dateEnd)
        {
            TimeSpan ts1 = new TimeSpan(dateBegin.Ticks);
            TimeSpan ts2 = new TimeSpan(dateEnd.Ticks);
            TimeSpan ts3 = ts1.Subtract(ts2).Duration();
            return (ts3.TotalMilliseconds / 1000).ToString();
        }
    }
}
