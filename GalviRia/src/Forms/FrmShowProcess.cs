/*
 * Shows a small borderless progress dialog that runs one download, file-open, update or
 * new-version upload on a BackgroundWorker, then closes itself when that work reports a final
 * state. Callers fill the public fields (operaType, filepath, len_path, len_rev, pi_id and so on)
 * before the form loads. The Load handler starts the worker. DoWork stores an outcome string in
 * result under the operaType key and reports progress with one of the state strings.
 * ProgressChanged runs on the UI thread, reads both the state and that outcome, updates the label
 * and closes the form. The cancel label requests cancellation, may back the file up to the desktop
 * or delete it, and closes the form.
 */
using GalviRia.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GalviRia.model.fileinfo;
using System.IO;

namespace GalviRia.Forms
{
    /// <summary>
    /// Because FormBorderStyle is None, the form draws its own border in Paint and moves itself
    /// when dragged with the left mouse button.
    /// </summary>
    public class FrmShowProcess : Form
    {


        /// <summary>
        /// These state strings travel as the UserState of ReportProgress, and ProgressChanged
        /// compares them with Equals, so each value must stay distinct.
        /// </summary>
        public static String upload_doing = "upload_doing";
        public static String upload_true = "upload_true";
        public static String upload_false = "upload_false";
        public static String upload_cancel = "upload_cancel";

        /// <summary>
        /// The download counterparts are matched only in the download/openfile branch of
        /// ProgressChanged.
        /// </summary>
        public static String down_doing = "down_doing";
        public static String down_true = "down_true";
        public static String down_false = "down_false";
        public static String down_cancel = "down_cancel";


        /// <summary>
        /// Callers must fill the public fields below before the form is shown, because Load and
        /// DoWork read them once the dialog appears.
        /// </summary>
        public string RfsId = string.Empty;
        public UpLoadComplete onUpLoadComplete;
        /// <summary>
        /// Must hold every key that submitRdCloudUpdateInfo reads (modify_user, modify_time, pi_id,
        /// proj_id, file_id, path, size, doc_type, hashcode, descript). A missing key throws, and
        /// that method's catch block swallows the exception.
        /// </summary>
        public Dictionary<string, string> dic_UpdateInfo = new Dictionary<string, string>();
        public String updateInfoResult = "";
        public Boolean isloadothertxt = false;
        public Boolean isLockOpen = false;
        /// <summary>
        /// Set by DoWork to "download" or "upload" and compared in label2_Click. It is separate
        /// from operaType, which picks the branch.
        /// </summary>
        public String opera_type = "";
        /// <summary>
        /// Set only by the cancel label, before CancelAsync is called.
        /// </summary>
        public Boolean iscancel = false;
        public string url = "";
        public string filepath = "";
        /// <summary>
        /// Selects the branch in DoWork and in ProgressChanged ("download", "openfile", "update",
        /// "upVersion"). The cancel handler also compares it, and it is the key used to read
        /// result.
        /// </summary>
        public string operaType = "";
        /// <summary>
        /// Outcome text per operation, keyed by operaType. ProgressChanged indexes
        /// result[operaType] whenever the dictionary is not empty, so DoWork adds the entry before
        /// its first ReportProgress call.
        /// </summary>
        public Dictionary<string, String> result = new Dictionary<string, string>();
        public String filename = "";

        public String pi_id = "";
        public String proj_id = "";
        public String file_id = "";
        public String size = "";
        /// <summary>
        /// Latches after the first network failure, so each form instance shows the network alert
        /// at most once.
        /// </summary>
        public bool isNetError = false;

        /// <summary>
        /// Server-side path and revision of the file. len_rev also names the temp buffer folder
        /// used by the download branches.
        /// </summary>
        public String len_path = "";
        public String len_rev = "";


        /// <summary>
        /// 4 * 1024 * 1024 = 4,194,304 bytes.
        /// </summary>
        public int down_size = 4 * 1024 * 1024;

        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lb_info;
        /// <summary>
        /// Public so that callers can reach the worker. Its DoWork, ProgressChanged and
        /// RunWorkerCompleted handlers are wired in InitializeComponent.
        /// </summary>
        public System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// FormFontSet.SetFont must run after InitializeComponent, because it walks this.Controls,
        /// and those controls exist only once InitializeComponent has run.
        /// </summary>
        public FrmShowProcess()
        {
            InitializeComponent();
            FormFontSet.SetFont(this.Controls);
            //设置为最前面
            this.BringToFront();

            //使用了SetStyle 暂停系统层的 擦除（默认白色）  不是擦除自定义绘制
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>
        /// Sets the texts for the operation and starts the worker. If the file name from filepath
        /// is empty, it returns before RunWorkerAsync, so no work starts.
        /// </summary>
        private void ShowProcess_Load(object sender, EventArgs e)
        {
            if ("update".Equals(operaType))
            {
                label2.Text = "取消并备份";
            }
            filename = Util.Doc.getFullName(filepath);
            if (string.IsNullOrEmpty(filename)) return;
            // Strips FilePreview.qianStrs from the displayed name, then caps the name at 20
            // characters. For example, a 25-character name becomes its first 20 characters plus "
            // ...".
            filename = filename.Replace(FilePreview.qianStrs, "");
            if (filename.Length >= 20)
            {
                filename = filename.Substring(0, 20) + " ...";
            }
            if (isloadothertxt)
            {
                lb_info.Text = "上次未保存文件正在上传：" + filename;
            }
            else
            {
                if (isLockOpen)
                    lb_info.Text = "正在只读打开...请稍候";
                else
                    lb_info.Text = "正在努力加载...请稍候";
            }
            // RunWorkerAsync throws if the worker is already busy, so Load must start it only once
            // per form.
            backgroundWorker1.RunWorkerAsync();


            int indexNumbers = 1;
            // Raises the dialog in front of other windows four times, 500 ms apart, for about 2
            // seconds. indexNumbers runs 1 to 4 and the loop returns at 5. Switching TopMost on
            // and straight off brings the form forward without leaving it topmost.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    if (indexNumbers == 5)
                    {
                        return;
                    }
                    try
                    {
                        // BeginInvoke marshals the change onto the UI thread. It can throw once
                        // the form's handle is gone, for example after the dialog closed early, so
                        // the error is ignored and the loop simply ends.
                        this.BeginInvoke(new Action(() =>
                        {
                            TopMost = true;
                            BringToFront();
                            TopMost = false;
                        }));
                    }
                    catch (Exception)
                    {
                    }
                    System.Threading.Thread.Sleep(500);
                    indexNumbers++;
                }
            });
        }
        /// <summary>
        /// 更新信息
        /// </summary>
        /// <param name="json"></param>
        public void submitRdCloudUpdateInfo(string json)
        {
            try
            {

                String statusStr = Util.ToolUtils.getJson(json, "result");
                if (statusStr == "success")
                {
                    //节约时间 直接从回调函数获得rev
                    String rev = Util.ToolUtils.getJson(json, "rev");//rev
                    String[,] vals = {
                        {"modify_user",  dic_UpdateInfo["modify_user"]},
                    {"modify_time", dic_UpdateInfo["modify_time"]},
                                    {"pi_id", dic_UpdateInfo["pi_id"]}, 
                                    {"proj_id", dic_UpdateInfo["proj_id"]}, 
                                    {"file_id", dic_UpdateInfo["file_id"]},
                                   { "rev",rev}, 
                                    {"path",dic_UpdateInfo["path"]}, 
                                    {"size", dic_UpdateInfo["size"]}, 
                                    {"doc_type", dic_UpdateInfo["doc_type"]},
                                    {"hashcode", dic_UpdateInfo["hashcode"]}, 
                                    {"descript", dic_UpdateInfo["descript"]}
                    };
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Draws a silver one-pixel-style frame around the whole client area, since the form has no
        /// system border.
        /// </summary>
        private void ShowProcess_Paint(object sender, PaintEventArgs e)
        {
            BaseDraw.drawBorder(e, new Rectangle(0, 0, this.Width, this.Height), Color.Silver);
        }

        /// <summary>
        /// Moving the text to the bottom while the mouse is held gives the label a pressed-button
        /// look. MouseUp restores the centred text.
        /// </summary>
        private void label2_MouseDown(object sender, MouseEventArgs e)
        {
            label2.TextAlign = ContentAlignment.BottomCenter;
        }

        private void label2_MouseUp(object sender, MouseEventArgs e)
        {
            label2.TextAlign = ContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// The cancel handler. It sets iscancel, asks the worker to stop, and then blocks the UI
        /// thread for 500 ms before it backs up or deletes the file.
        /// </summary>
        private void label2_Click(object sender, EventArgs e)
        {
            if (opera_type.Equals("upload"))
            { }
            else if (opera_type.Equals("download"))
            { }
            this.iscancel = true;
            backgroundWorker1.CancelAsync();
            // CancelAsync only sets CancellationPending, and the update loop checks that flag only
            // at the top of each pass, so the worker may still be running at this point.
            System.Threading.Thread.Sleep(500);
            //取消更新
            if (operaType.Equals("update"))
            {
                try
                {
                    // For an update, the local file is copied to the desktop before the dialog
                    // closes, so that the user keeps the unsaved copy.
                    this.saveFileToDesk();
                }
                catch (Exception)
                {
                }
            }
            // For these five operation types, the local file at filepath is kept. Any other
            // operaType deletes it, and a failed delete is ignored.
            if (!(operaType.Equals("uploadcustemplate") ||
                operaType.Equals("update") ||
                operaType.Equals("uploadConnFile") ||
                operaType.Equals("openfile") ||
                operaType.Equals("upVersion")))
            {
                try
                {
                    Alphaleonis.Win32.Filesystem.File.Delete(filepath);
                }
                catch (Exception)
                {
                }
            }
            // The form is disposed and then closed. ProgressChanged uses the same pattern wherever
            // it ends the dialog.
            base.Dispose();
            Close();
        }


        //后台线程
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {

            // Runs on a thread-pool thread, so it must not touch controls. It passes results back
            // only through the result dictionary and ReportProgress. Removing any old entry first
            // lets the later result.Add calls succeed on a rerun.
            BackgroundWorker mBackgroundWorker = (BackgroundWorker)sender;
            if (result.ContainsKey(operaType))
            {
                result.Remove(operaType);
            }


            if (operaType.Equals("download"))
            {
                opera_type = "download";
                string localFilePathBuf = Global.getBufferPath(ConstOperation.file + "\\" + ConstOperation.temp + "\\" + len_rev);

                bool isDo = false;

                Dictionary<string, Object> vals = new Dictionary<string, Object>();
                vals.Add("filePath", len_path);
                vals.Add("rev", len_rev);
                vals.Add("localPath", filepath);
                vals.Add("size", size);
                vals.Add("pi_id", pi_id);
                vals.Add("proj_id", proj_id);
                vals.Add("file_id", file_id);

                // The entry starts as "download". TimeAllow(15) decides between keeping that value
                // and storing "RequestTimeTooSkewed", which ProgressChanged turns into the
                // clock-mismatch message when the download fails.
                if (!result.ContainsKey("download")) { result.Add("download", "download"); }
                if (!Util.ToolUtils.TimeAllow(15))
                {
                    isDo = false;
                    result["download"] = "RequestTimeTooSkewed";
                }
                else
                {
                    result["download"] = "download";
                }


                // A single 100% report ends the download. down_true closes the form with a success
                // text, and down_false shows a failure text for 2 seconds before closing.
                if (isDo)
                {
                    mBackgroundWorker.ReportProgress(100, down_true);
                }
                else
                {
                    mBackgroundWorker.ReportProgress(100, down_false);
                }

            }
            else if (operaType.Equals("openfile"))
            {
                //业务文件在线预览
                opera_type = "download";
                // Same steps as "download", but keyed under "openfile" so that ProgressChanged
                // reads the matching result entry.
                string localFilePathBuf = Global.getBufferPath(ConstOperation.file + "\\" + ConstOperation.temp + "\\" + len_rev);

                bool isDo = false;

                Dictionary<string, Object> vals = new Dictionary<string, Object>();
                vals.Add("filePath", len_path);
                vals.Add("rev", len_rev);
                vals.Add("localPath", filepath);
                vals.Add("size", size);
                vals.Add("pi_id", pi_id);
                vals.Add("proj_id", proj_id);
                vals.Add("file_id", file_id);

                if (!result.ContainsKey("openfile")) { result.Add("openfile", "openfile"); }
                if (!Util.ToolUtils.TimeAllow(15))
                {
                    isDo = false;
                    result["openfile"] = "RequestTimeTooSkewed";
                }
                else
                {
                    result["openfile"] = "openfile";
                }


                if (isDo)
                {
                    mBackgroundWorker.ReportProgress(100, down_true);
                }
                else
                {
                    mBackgroundWorker.ReportProgress(100, down_false);
                }
            }

            else if (operaType.Equals("update"))
            {

                opera_type = "upload";
                String back = "";
                // Retries every 2 s until the result is "success" or "cancel", or the form is
                // cancelled. A failure reports 0% with upload_false, which the update branch
                // shows as a retry message without closing.
                while (!mBackgroundWorker.CancellationPending)
                {


                    Dictionary<string, object> vals = new Dictionary<string, object>();
                    vals.Add("sys_path", len_path);
                    vals.Add("localpath", filepath);
                    // The "update" entry is replaced on every pass, so ProgressChanged always sees
                    // the latest reply text.
                    if (result.ContainsKey("update"))
                    {
                        result.Remove("update");
                    }
                    result.Add("update", back);
                    String res = Util.ToolUtils.getJson(back, "result");
                    // On success, the worker reports 99% first so that the label shows the
                    // uploading text. It then submits the update info and reports 100%, which
                    // closes the form.
                    if (res.Equals("success"))
                    {
                        mBackgroundWorker.ReportProgress(99, upload_doing);
                        submitRdCloudUpdateInfo(back);
                        mBackgroundWorker.ReportProgress(100, upload_true);
                        break;
                    }
                    //取消
                    else if (res.Equals("cancel"))
                    {
                        mBackgroundWorker.ReportProgress(100, upload_cancel);
                        break;
                    }
                    else if (res.Equals("failed"))
                    {
                        mBackgroundWorker.ReportProgress(0, upload_false);
                    }
                    else
                    {
                        mBackgroundWorker.ReportProgress(0, upload_false);
                    }
                    // Waits 2 seconds between attempts. This sleep is on the worker thread, so the
                    // UI stays responsive.
                    System.Threading.Thread.Sleep(2000);
                }


            }
            else if (operaType.Equals("upVersion"))
            {
                //上传新版本操作

                opera_type = "upload";
                // Makes a single attempt with no retry loop. Every outcome reports 100%, and
                // ProgressChanged closes the form on each final state.
                Dictionary<string, object> vals = new Dictionary<string, object>();
                vals.Add("sys_path", len_path);
                vals.Add("localpath", filepath);
                String backs = "";
                result.Add("upVersion", backs);
                String res = Util.ToolUtils.getJson(backs, "result");

                if (res.Equals("success"))
                {
                    backgroundWorker1.ReportProgress(99, upload_doing);

                    // upload_true is reported only when a completion callback is attached. The
                    // callback runs on the worker thread, not the UI thread.
                    if (onUpLoadComplete != null)
                    {
                        onUpLoadComplete();
                        mBackgroundWorker.ReportProgress(100, upload_true);
                    }

                }
                else if (res.Equals("cancel"))
                {
                    mBackgroundWorker.ReportProgress(100, upload_cancel);
                }
                else if (res.Equals("failed"))
                {
                    mBackgroundWorker.ReportProgress(100, upload_false);
                }
                else
                {
                    mBackgroundWorker.ReportProgress(100, upload_false);
                }
            }

        }


        /// <summary>
        /// Runs on the UI thread for each ReportProgress call. The percentage is clamped so that
        /// values above 100 never reach the ProgressBar, whose default maximum is 100.
        /// </summary>
        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            string ss = e.UserState.ToString();
            int p = e.ProgressPercentage;
            if (p > 100) { p = 100; }
            progressBar1.Show();
            progressBar1.Value = p;
            // For download and openfile, an outcome containing "error" while CheckNetWork reports
            // offline shows a network message. The alert is raised at most once through
            // isNetError, the local file is deleted, and the form closes.
            if (result.Count > 0 && !operaType.Equals("upVersion")
                && !operaType.Equals("update")
                 && result[operaType].IndexOf("error") > -1
                 && !Util.CheckNetWork.current_status)
            {
                lb_info.Text = "网络连接异常！";
                try
                {
                    if (!this.isNetError)
                    {
                        this.isNetError = true;
                        GalviRia.UC.ExAlert.GetInstance().ShowAlert("网络连接失败!", FrmMain.GetInstance());
                    }
                }
                catch (Exception)
                {

                }
                try
                {
                    Alphaleonis.Win32.Filesystem.File.Delete(filepath);
                }
                catch (Exception)
                {

                }
                base.Dispose();
                Close();
            }
            if (operaType.Equals("upVersion"))
            {

                // An upVersion outcome containing "error" always ends the dialog. It shows the
                // clock message if the outcome mentions RequestTimeTooSkewed, and a generic upload
                // failure otherwise.
                if (result.Count > 0 && result[operaType].IndexOf("error") > -1)
                {
                    String strTemp = "上传失败！";
                    if (result[operaType].IndexOf("RequestTimeTooSkewed") >= 0)
                    {
                        strTemp = "计算机时间与服务器时间误差较大，请修改本地时间后重试";
                    }
                    lb_info.Text = strTemp;
                    GalviRia.UC.ExAlert.GetInstance().ShowAlert("上传新版本失败!", FrmMain.GetInstance());
                    base.Dispose();
                    Close();
                }
                else
                {
                    // Otherwise, every upVersion state except upload_doing closes the form after
                    // setting its text.
                    if (ss.Equals(upload_doing))
                    {
                        lb_info.Text = "请勿取消，正在上传 " + filename;
                    }
                    else if (ss.Equals(upload_false))
                    {
                        lb_info.Text = "上传失败！";
                        base.Dispose();
                        Close();

                    }
                    else if (ss.Equals(upload_true))
                    {
                        lb_info.Text = "上传完成！";
                        base.Dispose();
                        Close();
                    }
                    else if (ss.Equals(upload_cancel))
                    {
                        lb_info.Text = "您已取消！";
                        base.Dispose();
                        Close();
                    }
                }
            }

            if (operaType.Equals("download") || operaType.Equals("openfile"))
            {
                if (ss.Equals(down_doing))
                {
                    lb_info.Text = "正在下载文件 " + filename;
                }
                else if (ss.Equals(down_true))
                {
                    lb_info.Text = "文件下载完成！";
                    base.Dispose();
                    Close();
                }
                else if (ss.Equals(down_false))
                {
                    String ssbuf = "下载失败！";
                    String info = result[operaType];
                    if (info.Equals("RequestTimeTooSkewed"))
                    {
                        ssbuf = "计算机时间与服务器时间误差较大，请修改本地时间后重试";
                    }
                    lb_info.Text = ssbuf;
                    // DoEvents lets the failure text paint before the 2-second sleep blocks the UI
                    // thread, so the user can read it before the form closes.
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(2000);
                    base.Dispose();
                    Close();

                }
                else if (ss.Equals(down_cancel))
                {
                    lb_info.Text = "您已取消！";
                    base.Dispose();
                    Close();
                }
            }
            // For update, an "error" outcome or upload_false only changes the text and keeps the
            // dialog open, because DoWork keeps retrying. Only upload_true and upload_cancel close
            // it.
            if (operaType.Equals("update"))
            {
                if (result.Count > 0 && result[operaType].IndexOf("error") > -1)
                {
                    String strTemp = "正在努力上传...请稍候..." + filename;
                    if (result[operaType].IndexOf("RequestTimeTooSkewed") >= 0)
                    {
                        strTemp = "计算机时间与服务器时间误差较大，请修改本地时间后重试";
                    }
                    lb_info.Text = strTemp;
                    try
                    {
                        if (!this.isNetError)
                        {
                            this.isNetError = true;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    if (ss.Equals(upload_doing))
                    {
                        lb_info.Text = "正在努力上传...请稍候..." + filename;
                    }
                    else if (ss.Equals(upload_false))
                    {
                        lb_info.Text = "网络不稳定...正在努力上传..." + filename;

                    }
                    else if (ss.Equals(upload_true))
                    {
                        lb_info.Text = "更新版本完成！";
                        base.Dispose();
                        Close();
                    }
                    else if (ss.Equals(upload_cancel))
                    {
                        lb_info.Text = "您已取消！";
                        base.Dispose();
                        Close();
                    }
                }
            }

        }

        /// <summary>
        /// Left empty. Closing is driven entirely from ProgressChanged.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// With no title bar, pressing the left mouse button anywhere on the form lets RenderHelper
        /// drag it.
        /// </summary>
        private void ShowProcess_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                RenderHelper.MoveWindow(this);
            }
        }




        private void savebutton_Click(object sender, EventArgs e)
        {
            saveFileToDesk();
        }

        /// <summary>
        /// Copies filepath to the desktop under the name "备份文件" + ToolUtils.getTime() + "_" + the
        /// original file name, overwriting any existing file. It then opens Explorer with that file
        /// selected. Failures are swallowed, so the cancel path never throws from here.
        /// </summary>
        private void saveFileToDesk()
        {
            try
            {
                string desktopDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                string oldPath = filepath;
                string filePath = "备份文件" + Util.ToolUtils.getTime().ToString() + "_" + Util.Doc.getFullName(filepath);
                string outPath = Alphaleonis.Win32.Filesystem.Path.Combine(desktopDirectory, filePath);

                Alphaleonis.Win32.Filesystem.File.Copy(oldPath, outPath,true);

                //显示保存文件
                if (Alphaleonis.Win32.Filesystem.File.Exists(outPath))
                {
                    //保存成功
                    System.Diagnostics.Process.Start("Explorer.exe", "/select,\"" + (outPath) + "\"");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Disposes the designer components container, which may be null, before the base Form
        /// cleans up its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// WorkerReportsProgress and WorkerSupportsCancellation must stay true. Without them,
        /// ReportProgress in DoWork and CancelAsync in the cancel handler would throw
        /// InvalidOperationException.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label2 = new System.Windows.Forms.Label();
            this.lb_info = new System.Windows.Forms.Label();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.BackColor = System.Drawing.Color.White;
            this.progressBar1.ForeColor = System.Drawing.Color.CornflowerBlue;
            this.progressBar1.Location = new System.Drawing.Point(12, 41);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(307, 24);
            this.progressBar1.TabIndex = 10;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.FromArgb(21, 123, 249);
            this.label2.Font = new System.Drawing.Font("微软雅黑", 11F);
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(337, 41);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(106, 24);
            this.label2.TabIndex = 11;
            this.label2.Text = "取 消";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label2.Click += new System.EventHandler(this.label2_Click);
            this.label2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.label2_MouseDown);
            this.label2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.label2_MouseUp);
            // 
            // lb_info
            // 
            this.lb_info.AutoEllipsis = true;
            this.lb_info.Font = new System.Drawing.Font("微软雅黑", 11F);
            this.lb_info.Location = new System.Drawing.Point(12, 9);
            this.lb_info.Name = "lb_info";
            this.lb_info.Size = new System.Drawing.Size(407, 23);
            this.lb_info.TabIndex = 12;
            this.lb_info.Text = "正在努力加载...请稍后";
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerReportsProgress = true;
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // FrmShowProcess
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(473, 85);
            this.Controls.Add(this.lb_info);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.progressBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrmShowProcess";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ShowProcess";
            this.Load += new System.EventHandler(this.ShowProcess_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ShowProcess_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ShowProcess_MouseDown);
            this.ResumeLayout(false);
        }

    }
}
