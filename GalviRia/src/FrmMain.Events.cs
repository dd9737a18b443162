/*
 * Handles the main form's UI events and hands file-editing requests off to background work.
 * Toolbar icon hovers send show/hide tooltip calls to the embedded web page through
 * cw.addCSharpToJsEventHandler, with x positions divided by zlevel, which SetZoom derives from
 * DpiX and ScaleX. Layout helpers move the loading indicators, badges and search panel, and
 * marshal onto the UI thread with Invoke when needed. The file-open entry points parse JSON sent
 * from the page and track open-file state in shared dictionaries keyed
 * "orgId-projectId-fileId-docId". The actual open runs on a BackgroundWorker, whose progress
 * report tells the page the key through cstojs_Updatefile.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GalviRia.Common;
using GalviRia.ExceptionFileTable;
using System.Drawing;
using GalviRia.Forms;
using System.Threading;
using GalviRia.model.fileinfo;
using GalviRia.model.filetrans;
using GalviRia.Util;
using PririVio.TransferBoard;
using PririVio.Model.EventModels.Transfer;
using GalviRia.Properties;
using PririVio.Model;
using GalviRia.Module;
using GalviRia.Module.onlinebrowser;
using GalviRia.UC;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using System.ComponentModel;
using Alphaleonis.Win32.Filesystem;
using System.Threading.Tasks;
using GalviRia.Extend.CEF;
using PririVio.Model.Emun;
using Newtonsoft.Json;

namespace GalviRia
{
    public partial class FrmMain
    {
        /// <summary>
        /// Launches the consultation page on a separate thread, so Process.Start never blocks the
        /// caller. Any exception is swallowed, so a failed launch shows nothing to the user.
        /// </summary>
        public void consult()
        {
            new Thread(() =>
            {
                try
                {
                    // When Faqrobot_Url is null or empty, a default is written back into the
                    // shared field, so later calls reuse it without reaching this branch again.
                    if (ConstOperation.Faqrobot_Url is null || !(ConstOperation.Faqrobot_Url.Length > 0))
                    {
                        ConstOperation.Faqrobot_Url = "http://v3.faqrobot.org/robot/chat1.html?sysNum=YOUR_FAQROBOT_SYSNUM";
                    }
                    Process.Start(ConstOperation.Faqrobot_Url);
                }
                catch (Exception)
                {
                }
            }).Start();
        }

        public void skipToRenewUrl()
        {
        }

        private void panel_drop_DragOver(object sender, DragEventArgs e)
        {

        }

        public void HideMore()
        {
            panel_more.Hide();
        }

        /// <summary>
        /// Loops with no exit on the worker thread. It sleeps one hour (3600 * 1000 ms) and then
        /// calls ToolUtils.ClearMemory. An exception from a clear only skips to the next hourly
        /// cycle.
        /// </summary>
        private void bw_memory_clear_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            while (true)
            {
                int m = 3600 * 1000;
                Thread.Sleep(m);
                try
                {
                    ToolUtils.ClearMemory();
                }
                catch (Exception)
                {
                    continue;
                }
            }
        }
        private void bw_memory_clear_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
        }

        private void bw_memory_clear_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Polling starts at whatever Interval the timer already has. Once ClearTempFile.AutoClear
        /// returns true, the interval is set to 30 minutes (1,800,000 ms). A false result leaves
        /// the interval as it was.
        /// </summary>
        private void timer_update_Tick(object sender, EventArgs e)
        {
            //执行很慢的操作不要放在这里
            {
                if (ClearTempFile.AutoClear())
                    timer_update.Interval = 30 * 60 * 1000;
            }
        }

        private void pb_close_MouseMove(object sender, MouseEventArgs e)
        {

        }

        private void pb_close_MouseDown(object sender, MouseEventArgs e)
        {

        }

        private void pb_close_MouseLeave(object sender, EventArgs e)
        {
        }

        private void pb_max_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void pb_max_MouseLeave(object sender, EventArgs e)
        {
        }

        private void pb_max_MouseDown(object sender, MouseEventArgs e)
        {

        }

        private void pb_lockwin_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void pb_lockwin_MouseLeave(object sender, EventArgs e)
        {
        }

        private void pb_lockwin_MouseDown(object sender, MouseEventArgs e)
        {

        }

        private void pb_audit_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void pb_audit_MouseLeave(object sender, EventArgs e)
        {
        }

        private void pb_audit_MouseDown(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// The tooltip payload is [action, x, text]. The panel's X in form pixels is divided by
        /// zlevel to reach the page's coordinate space; for example, X = 1200 at zlevel 1.5 gives
        /// 800.
        /// </summary>
        private void pb_updown_MouseMove(object sender, MouseEventArgs e)
        {
            var x = panel10.Location.X;
            x = (int)(x / zlevel);
            cw.addCSharpToJsEventHandler("PC.iconTipHandle", new object[] { "show", x, "传输列表" });
        }

        /// <summary>
        /// Hide sends x as 0 because only the action and text matter for hiding. The text must
        /// match the one sent on show.
        /// </summary>
        private void pb_updown_MouseLeave(object sender, EventArgs e)
        {
            cw.addCSharpToJsEventHandler("PC.iconTipHandle", new object[] { "hide", 0, "传输列表" });

        }

        private void pb_updown_MouseDown(object sender, MouseEventArgs e)
        {

        }

        private void picBoxCheckTreasure_Click(object sender, EventArgs e)
        {
            SystemConfig.DirectCheckTreasure("0");
        }

        private void picBoxCheckTreasure_MouseHover(object sender, EventArgs e)
        {
            // The -50 offset is applied in form pixels before scaling, so it shrinks with zlevel.
            // The other icons use their own offsets in the same way.
            var x = panel6.Location.X - 50; ;
            x = (int)(x / zlevel);
            cw.addCSharpToJsEventHandler("PC.iconTipHandle", new object[] { "show", x, "呕心沥血难保错误少 智能核查示例新法宝" });
        }

        private void picBoxCheckTreasure_MouseLeave(object sender, EventArgs e)
        {
            cw.addCSharpToJsEventHandler("PC.iconTipHandle", new object[] { "hide", 0, "呕心沥血难保错误少 智能核查示例新法宝" });

        }

        /// <summary>
        /// Opens the address supplied by the login response (Global.loginout.Urls) in an
        /// OnlineBrowser instance.
        /// </summary>
        private void pb_elangs_Click(object sender, EventArgs e)
        {
            OnlineBrowser browser = new OnlineBrowser();
            browser.StartBroswerOne(Global.loginout.Urls.eLangShenUrl);
        }

        private void pb_elangs_MouseLeave(object sender, EventArgs e)
        {
            cw.addCSharpToJsEventHandler("PC.iconTipHandle", new object[] { "hide", 0, "信披搜索、数据中心一键直达" });

        }

        private void pb_elangs_MouseMove(object sender, MouseEventArgs e)
        {
            var x = panel5.Location.X - 20;
            x = (int)(x / zlevel);
            cw.addCSharpToJsEventHandler("PC.iconTipHandle", new object[] { "show", x, "信披搜索、数据中心一键直达" });
        }

        private void pictureBox2_MouseLeave(object sender, EventArgs e)
        {
            cw.addCSharpToJsEventHandler("PC.iconTipHandle", new object[] { "hide", 0, "App下载" });
        }

        private void pictureBox2_MouseMove(object sender, MouseEventArgs e)
        {
            var x = panel8.Location.X + 14;
            x = (int)(x / zlevel);
            cw.addCSharpToJsEventHandler("PC.iconTipHandle", new object[] { "show", x, "App下载" });
        }

        private void picOnlineServer_MouseLeave(object sender, EventArgs e)
        {
            cw.addCSharpToJsEventHandler("PC.iconTipHandle", new object[] { "hide", 0, "咨询服务" });
        }

        private void picOnlineServer_MouseMove(object sender, MouseEventArgs e)
        {
            var x = panel7.Location.X - 20;
            x = (int)(x / zlevel);
            // Unlike the other icons, here 50 is added after the division. That shift is therefore
            // in page units and is not scaled by zlevel.
            cw.addCSharpToJsEventHandler("PC.iconTipHandle", new object[] { "show", x + 50, "咨询服务" });

        }

        /// <summary>
        /// Asks the page's PC.onlineOpen function to open the service. Errors from the script call
        /// are ignored.
        /// </summary>
        private void picOnlineServer_Click(object sender, EventArgs e)
        {
            try
            {
                cw.getWebBrowser().ExecuteJavaScriptAsync(string.Format("PC.onlineOpen();"));
            }
            catch (Exception ex)
            { }



        }

        private void pictureFile_MouseLeave(object sender, EventArgs e)
        {
            cw.addCSharpToJsEventHandler("PC.iconTipHandle", new object[] { "hide", 0, "文件处理列表" });
        }

        private void pictureFile_MouseMove(object sender, MouseEventArgs e)
        {
            var x = panel11.Location.X - 15;
            x = (int)(x / zlevel);
            cw.addCSharpToJsEventHandler("PC.iconTipHandle", new object[] { "show", x, "文件处理列表" });
        }

        /// <summary>
        /// Walks up the parent chain and adds each Location.X until the parent is the form itself,
        /// giving the control's x within the form. For example, a button at X = 10 inside a panel
        /// at X = 200 that sits directly on the form gives 210. The control must be a descendant of
        /// this form, or ctl.Parent becomes null inside the loop.
        /// </summary>
        private int getControlLocationX(Control ctl)
        {
            int xx = ctl.Location.X;

            while (ctl.Parent != this)
            {
                xx += ctl.Parent.Location.X;
                ctl = ctl.Parent;
            }
            return xx;
        }

        private void pictureBox2_Click(object sender, EventArgs e)
        {
            OnlineBrowser browser = new OnlineBrowser();
            browser.StartBroswerOne("http://www.vendor.example/extend");
        }

        /// <summary>
        /// Builds the address as protocol + server IP + the relative url passed from the caller.
        /// Any exception, including one from getServerIp, is discarded silently.
        /// </summary>
        public void clickedOffice(string url)
        {
            try
            {
                string uri = ConstOperation.protocol + ToolUtils.getServerIp() + url;
                if (string.IsNullOrEmpty(uri))
                {
                    ExAlert.GetInstance().ShowAlert("没有获取到在线服务地址...", this);
                    return;
                }
                OnlineBrowser browser = new OnlineBrowser();
                browser.StartBroswerOne(uri);
            }
            catch (Exception ex)
            {

            }

        }

        private void pbCheck_cilck(object sender, EventArgs e)
        {
            try
            {
                OnlineBrowser browser = new OnlineBrowser();
                browser.StartBroswerOne("https://check.vendor.example/");
            }
            catch (Exception ex)
            {

            }

        }

        private void picBoxOnlineServer_Click(object sender, EventArgs e)
        {
            OnlineBrowser browser = new OnlineBrowser();
            browser.StartBroswerOne(Global.loginout.Urls.onlineServer);
        }

        /// <summary>
        /// Re-centres the loading visuals inside pnlDragDrop. For example, an 800x600 panel with a
        /// 100x100 loading image puts the image at (350, 250). The info label is then centred
        /// horizontally, VERTRES below the image. The prompt label is placed 65 left of the image
        /// and 20 above its bottom edge.
        /// </summary>
        private void Main_SizeChanged(object sender, EventArgs e)
        {
            {
                if (pb_loading.Visible)
                {
                    int x = pnlDragDrop.Width / 2 - pb_loading.Width / 2;
                    int y = pnlDragDrop.Height / 2 - pb_loading.Height / 2;
                    pb_loading.Location = new Point(x, y);
                }
                if (lb_load_info.Visible)
                {
                    int x = pnlDragDrop.Width / 2 - pb_loading.Width / 2;
                    int y = pnlDragDrop.Height / 2 - pb_loading.Height / 2;
                    lb_load_info.Location = new Point((pnlDragDrop.Width - lb_load_info.Width) / 2, y + pb_loading.Height + VERTRES);
                }
                if (lb_load_prompt.Visible)
                {
                    int x = pnlDragDrop.Width / 2 - pb_loading.Width / 2;
                    int y = pnlDragDrop.Height / 2 - pb_loading.Height / 2;
                    lb_load_prompt.Location = new Point(x - 65, y + pb_loading.Height - 20);
                }
                // After the loading visuals, the red badge is re-anchored to pictureFile. The
                // search panel is centred horizontally at y = 8 and brought to front so other
                // controls never cover it.
                SetExceptionTableLocation();
                var width = (this.Width - panelSearch.Width) / 2;
                panelSearch.Location = new Point(width, 8);
                panelSearch.BringToFront();
            }
        }
        private void SetZoom()
        {
            // The effective scale is the DPI ratio times ScaleX; for example, DpiX 144 with ScaleX
            // 1 gives 1.5. Formatting with "0.00" and parsing back rounds zlevel to two decimals,
            // and the tooltip code divides by that value.
            var w = DpiX / 96f * ((float)ScaleX);
            if (cw != null)
            {
                var _value = w.ToString("0.00");
                switch (_value)
                {
                    case "1.75":
                        {
                            break;
                        }
                    case "1.50":
                        {
                            break;
                        }
                    case "1.25":
                        {
                            break;
                        }
                    default:
                        break;
                }
                float.TryParse(_value, out zlevel);
                var _minus = (100 - zlevel * 100) / 25;
                if (tlptitle.InvokeRequired)
                    tlptitle.Invoke(new Action(() =>
                    {
                        // The title bar's base height of 42 is scaled by zlevel, so at 1.5 it
                        // becomes 63. The height is set on the UI thread when called from
                        // elsewhere.
                        tlptitle.Height = (int)(42 * zlevel);
                    }));
                else
                    tlptitle.Height = (int)(42 * zlevel);
                SetPanelControlsAlign(pnlLog);
            }
        }

        /// <summary>
        /// Re-invokes itself on the UI thread if needed, then overlaps the status badge with the
        /// bottom-right corner of the user image. For example, an image at (10, 10) sized 40x40
        /// with a 12x12 badge gives x = 10 + 40 - 18 + 5 = 37 and y = 10 + 40 - 18 + 6 = 38.
        /// </summary>
        private void SetUserStateLocation()
        {
            if (pbxAccountStatus.InvokeRequired)
                pbxAccountStatus.Invoke(new Action(SetUserStateLocation));
            else
                pbxAccountStatus.Location = new Point(pbUserImage.Location.X + pbUserImage.Width - pbxAccountStatus.Width * 3 / 2 + 5, pbUserImage.Location.Y + pbUserImage.Height - pbxAccountStatus.Height * 3 / 2 + 6);
        }
        /// <summary>
        /// Uses the same corner placement as SetUserStateLocation for the red badge over
        /// pictureFile, but without the +5/+6 nudge.
        /// </summary>
        private void SetExceptionTableLocation()
        {
            if (pictureFileRed.InvokeRequired)
                pictureFileRed.Invoke(new Action(SetExceptionTableLocation));
            else
                pictureFileRed.Location = new Point(pictureFile.Location.X + pictureFile.Width - pictureFileRed.Width * 3 / 2, pictureFile.Location.Y + pictureFile.Height - pictureFileRed.Height * 3 / 2);
        }
        private delegate void SetDelgate(Panel pnl);
        /// <summary>
        /// Multiplies each child's current size by ScaleX, so every call applies the factor again.
        /// Each child is then centred vertically in pnl while its X is kept. For example, with
        /// ScaleX 1.25 a 32x32 icon in a 42-high panel becomes 40x40 at y = 1.
        /// </summary>
        private void SetPanelControlsAlign(Panel pnl)
        {
            if (pnl.InvokeRequired)
                pnl.Invoke(new SetDelgate(SetPanelControlsAlign), pnl);
            else
                foreach (Control c in pnl.Controls)
                {
                    // The two badges are skipped because SetUserStateLocation and
                    // SetExceptionTableLocation place them relative to their host images.
                    if (c != null && !c.Name.Equals("pictureFileRed") && !c.Name.Equals("pbxAccountStatus"))
                    {
                        c.Height = (int)(c.Height * ScaleX);
                        c.Width = (int)(c.Width * ScaleX);
                        c.Location = new Point(c.Location.X, (pnl.Height - c.Height) / 2);
                    }
                }
        }

        private void pb_url_Click(object sender, EventArgs e)
        {
            if (!hideAllNoRight(e))
            {

            }
        }

        /// <summary>
        /// Acts only when hideAllNoRight returns true. ConstOperation.NewTransform chooses between
        /// ShowTransferWindow and the FrmNewTransForm singleton, which is shown via BeginInvoke.
        /// </summary>
        private void pb_updown_Click(object sender, EventArgs e)
        {
            if (hideAllNoRight(e))
            {
                if (ConstOperation.NewTransform == true)

                {
                    ShowTransferWindow(null);
                }
                else
                {
                    this.BeginInvoke(new Action(() =>
                   {
                       FrmNewTransForm t = FrmNewTransForm.GetInstance_Trans();
                       t.Show();
                       t.BringToFront();
                       // LoadTransLog is called only when hasInstance_Trans reports false after
                       // the instance has been fetched and shown.
                       if (!FrmNewTransForm.hasInstance_Trans())
                       {
                           t.LoadTransLog();
                       }
                    }));
                }
            }
        }
        public int UploadCount { get; private set; }
        public int DownloadCount { get; private set; }
        /// <summary>
        /// Stores the Activated count for the message's task type; other types change neither
        /// count. The icon swaps to the transfer image only when CallCount is 0, and CallCount
        /// rises on each active update. For example, upload 2 switches the icon (CallCount 1), then
        /// download 1 only bumps the count. The upload image returns, and CallCount resets, only
        /// once both counts are 0.
        /// </summary>
        private void RefreshCount(TransferCountChangedMessage x)
        {
            switch (x.Type)
            {
                case TaskType.Download:
                    DownloadCount = x.Activated;
                    break;
                case TaskType.Upload:
                    UploadCount = x.Activated;
                    break;
                default:
                    break;
            }
            if (UploadCount + DownloadCount > 0)
            {
                if (CallCount == 0)
                {
                    if (pb_updown.Image != GalviRia.Properties.Resources.传输)
                    {
                        pb_updown.Image = GalviRia.Properties.Resources.传输;
                    }

                }
                CallCount++;
            }
            else
            {
                if (pb_updown.Image != GalviRia.Properties.Resources.pc_upload)
                {
                    pb_updown.Image = GalviRia.Properties.Resources.pc_upload;
                }
                CallCount = 0;
            }
        }
        /// <summary>
        /// 引导页使隐藏项目的不隐藏
        /// </summary>
        /// <param name="isGuidePage"></param>
        public void GuidePage(bool isGuidePage)
        {
            // Invoke is synchronous, so the caller waits until the panels have been toggled on the
            // UI thread.
            this.Invoke(new Action(() =>
            {
                panel7.Visible = !isGuidePage;
                panel8.Visible = !isGuidePage;
                panel9.Visible = !isGuidePage;
                panel10.Visible = !isGuidePage;
                panel11.Visible = !isGuidePage;
                // The handler is removed first and then re-added only outside the guide page.
                // Repeated calls therefore never attach pb_more_Click more than once; removing a
                // handler that is not attached does nothing.
                pbUserImage.Click -= pb_more_Click;
                if (!isGuidePage) pbUserImage.Click += pb_more_Click;

            }));
        }
        /// <summary>
        /// Refuses new text editors once openFrmTxtModifyNowSize reaches openFrmTxtModifyMaxSize,
        /// and gives no message in that case. A path missing from openFrmTxtModify counts as not
        /// open. This method only increments the counter; it does not write to the dictionary.
        /// </summary>
        public void openTxtFile(string localPath, JObject joFileInfo, UserDataInfo userData)
        {
            if (ConstOperation.openFrmTxtModifyNowSize < ConstOperation.openFrmTxtModifyMaxSize)
            {
                bool used = ConstOperation.openFrmTxtModify.ContainsKey(localPath) ? ConstOperation.openFrmTxtModify[localPath] : false;
                if (used)
                {
                    ExAlert.GetInstance().ShowAlert("该文件已被打开!", GetInstance());
                }
                else
                {
                    FrmTxtModify frmTxtModify = new FrmTxtModify();
                    frmTxtModify.IseditEnd = true;
                    frmTxtModify.UserData = userData;
                    frmTxtModify.fileName = localPath;
                    frmTxtModify.joFileInfo = joFileInfo;
                    frmTxtModify.transmitFileOpen();
                    frmTxtModify.Show();
                    ConstOperation.openFrmTxtModifyNowSize++;

                }
            }
        }


        /// <summary>
        /// 检查文件名是否符合规范
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private bool checkEditingFile(string fileName,string projId, string fileId,string userId,string orgId)
        {
            // Rejects names containing the characters Doc.hasSpecialStr flags. Otherwise it builds
            // the edit-copy path from crmId, user, org, project and file ids, and fails if
            // ToolUtils.IsPathTooLong rejects that path.
            FilePreview fp = new FilePreview();
            if (Doc.hasSpecialStr(fileName))
            {
                ExAlert.GetInstance().ShowAlert(StaticOperation.GetShortFileName(fileName.ToString()) + "文件名不支持特殊字符，请重命名后再操作！", this);
                return false;
            }
            else
            {
                string modifyPath = fp.GetModifyUniqueFolderName(Global.loginout.data.userinfo.crmId, userId, orgId, projId, fileId);
                string editFileName = fp.parseEditFileName(modifyPath, fileName);
                if (ToolUtils.IsPathTooLong(editFileName))
                {
                    ExAlert.GetInstance().ShowAlert("路径名或文件名长度大于系统限制,请选择其它路径", GetInstance());
                    return false;

                }
                else return true;
            }
        }
        /// <summary>
        /// 获取文档类型位置
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public int GetDocTypeIndex(string filePath)
        {
            // FileInfo here comes from Alphaleonis.Win32.Filesystem. The extension is lower-cased
            // before lookup, so "Report.DOCX" gives ".docx" and index 1. A name with no extension
            // gives "" and -1; callers only test for -1.
            FileInfo fileInfo = new FileInfo(filePath);
            string[] suport = new string[] { ".docm", ".docx", ".doc", ".html", ".mht", ".rtf", ".wps", ".xml", ".pdf", ".xps", ".wtf", ".txt", ".xls", ".xlsx" };
            string extension = fileInfo.Extension.ToLower();
            int index = Array.IndexOf(suport, extension);
            return index;
        }

        /// <summary>
        /// 全局聊天上传文件
        /// </summary>
        /// <param name="webstr"></param>
        public void UploadGlobalChatFiles(string webstr)
        {
            // Delegates to the TransmissionService singleton, passing true together with the raw
            // string from the page.
            TransmissionService tService = TransmissionService.GetInstance();
            tService.UploadGlobalChatFiles(true, webstr);
        }
        /// <summary>
        /// 文件解锁检查文件
        /// </summary>
        /// <param name="fileStr"></param>
        public void FileUnLockCheck(string fileStr)
        {

            //单文件
            JObject jo = ToolUtils.getJsonObj(fileStr);
            // Each lookup expects the key to exist: a missing key makes the indexer return null,
            // and ToString then throws.
            string docId = jo["docId"].ToString();
            var userdata = jo["userdata"];
            string projectId = userdata["projectId"].ToString();
            string fileId = jo["id"].ToString();
            string orgid = userdata["orgId"].ToString();
            string type = jo["type"].ToString();
            // For txt files, the message depends on whether any text editor is open at all, not on
            // whether this particular file is open.
            if (type.Equals("txt"))
            {
                if (ConstOperation.openFrmTxtModify.Count > 0)
                {
                    FrmAlert.ShowWarning(Global.GetCurrentForm(orgid, projectId), "正在编辑中，请保存并关闭文件！");
                }
                else
                {
                    FrmAlert.ShowWarning(Global.GetCurrentForm(orgid, projectId), "上次未正常保存，请重新打开并保存文件！");
                }
            }
            else
            {
                // The key joins org, project, file and doc ids with dashes; for example, 3, 12, 45
                // and 678 give "3-12-45-678". openFileToPersion and its worker build the same
                // format.
                string modifyFileLifeId = orgid + "-" + projectId + "-" + fileId + "-" + docId;
                if (FilePreview.ModifyFileLifeDic.ContainsKey(modifyFileLifeId))
                {
                    // Entries in ModifyFileLifeDic are string arrays whose index 4 holds the local
                    // path of the edit copy.
                    string[] fileArray = (string[])(FilePreview.ModifyFileLifeDic[modifyFileLifeId]);
                    string localPath = fileArray[4];
                    //判断是否解锁
                    FileInfo fileInfo = new FileInfo(localPath);
                    int index = GetDocTypeIndex(localPath);
                    if (index != -1)
                    {
                        // For supported types, when Doc.canLockLocalFile returns false the warning
                        // is shown and the file is also opened again through the shell. A lockable
                        // file, or an unsupported type, gets the warning only.
                        bool canLock = Doc.canLockLocalFile(localPath);
                        if (!canLock)
                        {
                            try
                            {
                                FrmAlert.ShowWarning(Global.GetCurrentForm(orgid, projectId), "正在编辑中，请保存并关闭文件！");
                                Process.Start(fileInfo.FullName);
                            }
                            catch (Exception ex)
                            {
                                PririVio.SeqNlog.Logger.Default.Error(ex.Message, ex);
                            }
                        }
                        else
                        {
                            FrmAlert.ShowWarning(Global.GetCurrentForm(orgid, projectId), "正在编辑中，请保存并关闭文件！");
                        }
                    }
                    else
                    {
                        FrmAlert.ShowWarning(Global.GetCurrentForm(orgid, projectId), "正在编辑中，请保存并关闭文件！");
                    }
                }
                else
                {
                    FrmAlert.ShowWarning(Global.GetCurrentForm(orgid, projectId), "上次未正常保存，请重新打开并保存文件！");
                }
            }
        }

        /// <summary>
        /// 修改个人文件
        /// </summary>
        /// <param name="modifyArgs"></param>
        public void modifyProjectPaperFile(string modifyArgs)
        {
            // FileEditChecked fills Is and objArgs through ref parameters. This works because the
            // lambda hoists both locals into its closure. FileEditOperation runs only if the check
            // passes and objArgs is non-null. The caller returns as soon as the task starts.
            object[] objArgs = new object[7];
            bool Is = true;
            Task tk = new Task(() =>
            {
                FileEditChecked openCheck = new FileEditChecked(modifyArgs);
                openCheck.FileStartCheked(ref Is, ref objArgs);
                if (Is && objArgs != null)
                {
                    FileEditOperation openFile = new FileEditOperation(objArgs);
                    openFile.OpenFileChecked();
                }
            });
            tk.Start();
        }
        /// <summary>
        /// 修改CRM文件前置函数
        /// </summary>
        /// <param name="FileJson"></param>
        public void modifyProjectCrmFile(string FileJson)
        {
            object[] objArgs = new object[7];
            bool Is = true;
            // Follows the same check-then-open flow as modifyProjectPaperFile, started with
            // Task.Run instead of new Task plus Start.
            Task.Run(() =>
            {
                FileEditChecked openCheck = new FileEditChecked(FileJson);
                openCheck.FileStartCheked(ref Is, ref objArgs);
                if (Is && objArgs != null)
                {
                    FileEditOperation openFile = new FileEditOperation(objArgs);
                    openFile.OpenFileChecked();
                }
            });
        }
        /// <summary>
        /// 打开个人文件
        /// </summary>
        /// <param name="modifyArgs"></param>
        public void openFileToPersion(string modifyArgs)
        {
            //单文件
            JObject jo = ToolUtils.getJsonObj(modifyArgs);
            var docId = jo["docId"].ToString();
            FilePreview fp = new FilePreview();
            string filePath = jo["filePath"].ToString();
            string fileName = jo["docName"].ToString();
            var userdata = jo["userdata"];
            string projectId = userdata["projectId"].ToString();
            string fileId = jo["id"].ToString();
            string usertId = userdata["userId"].ToString();
            // The key is built from the original id, so the docId fallback below affects only the
            // path check and not the key.
            string modifyFileLifeId = userdata["orgId"].ToString() + "-" + projectId + "-" + fileId + "-" + docId;
            if (null != fileName)
            {
                if (fileId == string.Empty)
                {
                    fileId = docId;
                }
                // orgId is passed as null here, so the edit-copy path is built without an org id.
                bool file = checkEditingFile(fileName, projectId, fileId, usertId, null);
                if (!file)
                    return;
            }
            // On first open, an empty-string value is stored as an in-progress marker. A later
            // call that finds the empty value warns and stops.
            if (!FilePreview.ModifyFileLifeDicToPersion.ContainsKey(modifyFileLifeId))
            {
                FilePreview.ModifyFileLifeDicToPersion.TryAdd(modifyFileLifeId, string.Empty);
            }
            else
            {
                string str = FilePreview.ModifyFileLifeDicToPersion[modifyFileLifeId].ToString();
                if (null == str || str.Length == 0)
                {
                    FrmAlert.ShowWarning(Global.GetCurrentForm(userdata["orgId"].ToString(), projectId), "正在编辑此文件！");
                    return;
                }
                else
                {
                    // A non-empty value is read as an array with the local path at index 4. An
                    // unlockable file in a supported format is relaunched through the shell;
                    // otherwise a warning is shown. Every path in this branch returns without
                    // starting a new open, and exceptions here are discarded.
                    try
                    {
                        string[] fileArray = (string[])(FilePreview.ModifyFileLifeDicToPersion[modifyFileLifeId]);
                        string localPath = fileArray[4];
                        FileInfo info = new FileInfo(localPath);
                        int index = GetDocTypeIndex(localPath);
                        string procesName = info.Extension.ToLower();
                        if (index != -1)
                        {
                           bool canLock = Doc.canLockLocalFile(localPath);
                            if (!canLock)
                            {
                                try
                                {
                                    Process.Start(info.FullName);
                                }
                                catch (Exception ex)
                                {

                                    PririVio.SeqNlog.Logger.Default.Error(ex.Message, ex);
                                }
                            }
                            else
                            {
                                FrmAlert.ShowWarning(Global.GetCurrentForm(userdata["orgId"].ToString(), projectId), "您正在编辑此文件！");
                                return;
                            }
                        }
                        else
                        {
                            FrmAlert.ShowWarning(Global.GetCurrentForm(userdata["orgId"].ToString(), projectId), "您正在编辑此文件！");
                            return;
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                    return;
                }

            }
            fp.PersonalDB = PersonalDB;
            Object[] args = new Object[1];
            args[0] = jo;
            // orgId becomes 0 when Global.orgid does not parse.
            int.TryParse(Global.orgid, out int orgId);
            #region 埋点
            try
            {
                // Telemetry runs on its own task. It posts the model with type 1; if the response
                // has "data", it stores that as dataId and switches type to 2. It then records the
                // model under the file key in BuryData. The surrounding try covers only creating
                // and starting the task, so exceptions inside it stay with the task.
                new Task(() =>
                {
                    int.TryParse(jo["docSource"].ToString(), out int docSource);
                    //文件打开埋点
                    Extend.BuryPoint.FileBuryPointModel fileBuryPointModel = new Extend.BuryPoint.FileBuryPointModel();
                    fileBuryPointModel.docId = Convert.ToInt32(jo["docId"].ToString());
                    fileBuryPointModel.fileId = Convert.ToInt32(jo["id"].ToString());
                    fileBuryPointModel.crmId = Convert.ToInt32(Global.loginout.data.userinfo.crmId);
                    fileBuryPointModel.orgId = orgId;
                    fileBuryPointModel.source = Convert.ToInt32(jo["docSource"].ToString());
                    fileBuryPointModel.docName = jo["docName"].ToString();
                    fileBuryPointModel.type = 1;
                    fileBuryPointModel.fileCurrVersion = Convert.ToInt32(jo["versionNum"].ToString());
                    fileBuryPointModel.fileCurrCreateTime = jo["updateTime"].ToString();
                    Common.Request request = new Common.Request();
                    var response = request.HttpPost(ConstOperation.GetFileBuryPointUrl(), JsonConvert.SerializeObject(new { model = fileBuryPointModel, pointType = 1, fileType = 10, isUpdate = false }),"application/json");
                    if (JObject.Parse(response).TryGetValue("data", out JToken data))
                    {
                        fileBuryPointModel.dataId = data.ToString();
                        fileBuryPointModel.type = 2;
                    }

                    Extend.BuryPoint.BuryPointInfoCollection.BuryData.AddOrUpdate(modifyFileLifeId, s => fileBuryPointModel, (s, newmodel) => fileBuryPointModel);

                }).Start();
            }
            catch (Exception ex) { }
            #endregion
            // RunWorkerAsync captures the current synchronization context. When this runs on the
            // UI thread, ProgressChanged and RunWorkerCompleted are raised there, so the worker's
            // handlers can touch cw directly.
            BackgroundWorker bw = new BackgroundWorker();
            bw.WorkerReportsProgress = true;
            bw.WorkerSupportsCancellation = true;
            //开启后台线程执行open
            bw.DoWork += new DoWorkEventHandler(modifybwToPersion_DoWork);
            bw.ProgressChanged += new ProgressChangedEventHandler(modifybwToPersion_ProgressChanged);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(modifybwToPersion_RunWorkerCompleted);
            bw.RunWorkerAsync(args);
        }

        /// <summary>
        /// 修改个人文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void modifybwToPersion_DoWork(object sender, DoWorkEventArgs e)
        {
            // A null JObject reports progress 100 with an empty string, so the page is still
            // notified, but with an empty key.
            BackgroundWorker bw = (BackgroundWorker)sender;
            Object[] args = (Object[])e.Argument;
            JObject jo = (JObject)args[0];
            if (null == jo)
            {
                bw.ReportProgress(100, "");
                return;
            }

            FilePreview openFile = new FilePreview();
            openFile.CommonDB = CommonDB;
            openFile.PersonalDB = PersonalDB;
            string fileId = jo["id"].ToString();

            JToken userdata = jo["userdata"];
            string orgid = userdata["orgId"].ToString();
            string projectId = userdata["projectId"].ToString();
            var docId = jo["docId"].ToString();
            // Rebuilds the same key format the caller used, so the page can match the notification
            // to the file.
            var modifyFileLifeId = orgid + "-" + projectId + "-" + fileId + "-" + docId;

            try
            {
                // On failure, the error is logged and an alert is shown, and the method returns
                // without setting Result or reporting progress, so the page gets no update.
                openFile.openFileToPersion(jo);
            }
            catch (Exception ex)
            {
                PririVio.SeqNlog.Logger.Default.Error(ex.Message, ex);
                ExAlert.GetInstance().ShowAlert("程序异常!", Global.GetCurrentForm(userdata["orgId"].ToString(), projectId));
                return;
            }
            // Result carries the key to RunWorkerCompleted. ReportProgress(10) raises the
            // ProgressChanged handler that notifies the page.
            e.Result = modifyFileLifeId;
            bw.ReportProgress(10, modifyFileLifeId);
        }

        /// <summary>
        /// 通知edit
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void modifybwToPersion_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Forwards the key to the page's cstojs_Updatefile handler as a single-element array.
            string modifyFileLifeId = e.UserState.ToString();
            cw.addCSharpToJsEventHandler("cstojs_Updatefile", new string[] { modifyFileLifeId });
        }
    }
}
