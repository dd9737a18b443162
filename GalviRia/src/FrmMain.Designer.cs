using GalviRia.Common;
using GalviRia.Extend;
using GalviRia.Extend.CEF;
using GalviRia.Forms;
using GalviRia.model.filetrans;
using GalviRia.Module.login;
using GalviRia.Module.msginfo;
using GalviRia.Module.Popup;
using GalviRia.Properties;
using GalviRia.UpdateChecked;
using GalviRia.Util;
using PririVio.Common;
using PririVio.Model;
using PririVio.SeqNlog;
using PririVio.TransferBoard;
using PririVio.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace GalviRia
{
    public partial class FrmMain : Form
    {
        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Main_Load(object sender, EventArgs e)
        {
            try
            {
                ShowtheWait();
                System.Threading.Tasks.Task.Run(async () =>
                {
                    //初始化数据库
                    InitDataBase();
                    //初始化传输数据库
                    InitFileDataBase();
                    LoginRecord.saveLoginRecord(main_userId);
                });

                //初始化消息缓存数据
                CachMessage.Instance.Init();
                //检测客户端更新
                TimingDetection timingDetection = new TimingDetection();
                timingDetection.RdUpdate();
                //窗口显示为正常大小
                SetMainFrmNormalSize();
                pb_max_Click(null, null); //主窗口最大化
                width = 1680;  //记录窗口宽
                height = 960;  //记录窗口高
                initTuoPanMsgPop();    //初始化通知

                panel_more.BringToFront();
                //获取ChromNew控件的唯一实例
                cw = ChromWeb.Instance;

                panel_center.Controls.Add(cw.Chrome);
                Task.Run(() =>
                {
                    LoadAvatarAndName();
                });

                //初始化系统配置
                if (!bw_initSystem.IsBusy)
                {
                    bw_initSystem.RunWorkerAsync();
                }
                //内存优化
                if (!bw_memory_clear.IsBusy)
                {
                    bw_memory_clear.RunWorkerAsync();
                }
                //初始化成员邀请
                ServerInviteTip.GetInstance().Run();
                icon_tuopan.ContextMenuStrip.Opening += ContextMenuStrip_Opening;

                if (null != ConstOperation.NewTransform && (bool)ConstOperation.NewTransform)
                {
                    new GalviRia.Extend.Mapper.MapperConfig().Initialize();
                    PririVio.WPF.Common.ControllerProxy.UploadCmdExecutor = Trasnfer.Controllers.UploadController.Instance;
                    PririVio.WPF.Common.ControllerProxy.DownloadCmdExecutor = Trasnfer.Controllers.DownloadController.Instance;
                    PririVio.WPF.Common.ControllerProxy.FinishedItemCmdExecutor = Trasnfer.Controllers.FinishedController.Instance;

                    SetTransferWindowWakeup();
                }
                else {
                    var tf = Forms.FrmNewTransForm.GetInstance_Trans();
                    tf.Show();
                    tf.Visible = false;
                }
                picCustomerlog.Visible = IsCustomer;
                labLinestate.Visible = IsCustomer;
                timer_update.Stop();
                timer_update.Start();
                Task.Run(async () =>
                    {
                        await Task.Delay(200);
                        cw.addCSharpToJsEventHandler("PC.CefSharpReady", new object[] { IsSelfUpdate });
                    });
                GalviRia.FrmMain.GetInstance().CreateTuoPan();

                return;
            }
            catch (Exception err)
            {
                Logger.Default.Error(err.Message, err);
            }
            finally
            {
                System.Threading.Tasks.Task.Run(() =>
                {
                    Module.ComputerModel.ComputerModel computerMsg = ToolUtils.GetComputerMsg();
                    if (computerMsg != null)
                    {
                        ServerOperation.LoginComputer(computerMsg);
                    }
                });
            }
        }
        /// <summary>
        /// 新传输窗口（WPF）收到唤醒消息时交给WakeupHelper
        /// </summary>
        private void SetTransferWindowWakeup()
        {
            TransferWindow transferWindow = TransferWindow.Instance;
            transferWindow.WakeupAction = Common.WakeupHelper.Wakeup;
        }

        /// <summary>
        /// 打开新传输窗口（WPF）
        /// </summary>
        public static void ShowTransferWindow(int? pageNo)
        {
            TransferWindow.Instance.ExShow(pageNo);
        }

        /// <summary>
        /// 关闭新传输窗口（WPF）
        /// </summary>
        private void CloseTransferWindow()
        {
            PririVio.TransferBoard.TransferWindow.Instance.Close();
        }
        /// <summary>
        /// 右键菜单弹出位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            Rectangle rec = NotifyIconHelper.GetIconRect(icon_tuopan);
            int left = rec.X - cms_contextmenu.Width / 2;
            int top = rec.Y - cms_contextmenu.Height;
            icon_tuopan.ContextMenuStrip.Show(new Point(left, top));
        }
        /// <summary>
        /// 更多功能菜单栏（主窗体上面的）
        /// </summary>
        public Panel panelMore
        {
            get
            {
                return panel_more;
            }
        }
        /// <summary>
        /// 托盘是否可见
        /// </summary>
        public bool SetTuopanVisuble
        {
            set
            {
                this.Invoke(new Action(() =>
                {
                    icon_tuopan.Visible = value;
                    icon_tuopan.ContextMenuStrip = cms_contextmenu;
                    icon_tuopan.Text = "智享云盘";
                }));
            }
        }
        /// <summary>
        /// 文件传输面板弹出、关闭
        /// </summary>
        public bool UploadFileReading
        {
            set
            {
                this.Invoke(new Action(() =>
                {
                    if (value)
                    {
                        cw.Chrome.Enabled = false;
                        pnlUploadFileReading.Visible = true;
                    }
                    else
                    {
                        cw.Chrome.Enabled = true;
                        pnlUploadFileReading.Visible = false;
                    }
                    pnlUploadFileReading.Size = new System.Drawing.Size(540, 260);
                    int width = this.Width - pnlUploadFileReading.Width;
                    int hight = this.Height - pnlUploadFileReading.Height;
                    pictureBox1.Image = Resources.loading_100;
                    pnlUploadFileReading.Location = new Point(width / 2, hight / 2);
                    label8.Text = "文件上传准备中，请耐心等待…";
                    pbxCloseReading.Visible = false;            
                    foreach (var item in pnlUploadFileReading.Controls)
                    {
                        if (item is PictureBox || item is Label)
                        {
                            (item as Control).Location = new Point((pnlUploadFileReading.Width - (item as Control).Width) / 2,
                        (item as Control).Location.Y);
                        }
                    }
                    pbxCloseReading.Location = new Point(pnlUploadFileReading.Width - 50, 10);
                }));
            }
        }
        /// <summary>
        /// 文件传输面板弹出、关闭
        /// </summary>
        public bool UpdownFileReading
        {
            set
            {
                this.Invoke(new Action(() =>
                {
                    if (value)
                    {
                        cw.Chrome.Enabled = false;
                        pnlUploadFileReading.Visible = true;
                    }
                    else
                    {
                        cw.Chrome.Enabled = true;
                        pnlUploadFileReading.Visible = false;
                    }
                    pnlUploadFileReading.Size = new System.Drawing.Size(540, 260);
                    int width = this.Width - pnlUploadFileReading.Width;
                    int hight = this.Height - pnlUploadFileReading.Height;
                    pictureBox1.Image = Resources.loading_100;
                    pnlUploadFileReading.Location = new Point(width / 2, hight / 2);
                    label8.Text = "文件下载准备中，请耐心等待…";
                    pbxCloseReading.Visible = false;
                    foreach (var item in pnlUploadFileReading.Controls)
                    {
                        if (item is PictureBox || item is Label)
                        {
                            (item as Control).Location = new Point((pnlUploadFileReading.Width - (item as Control).Width) / 2,
                        (item as Control).Location.Y);
                        }
                    }
                    pbxCloseReading.Location = new Point(pnlUploadFileReading.Width - 50, 10);
                }));
            }
        }
        /// <summary>
        /// 初始化系统配置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bw_initSystem_DoWork(object sender, DoWorkEventArgs e)
        {
            SystemConfig.initSystemConfig();
        }
        protected override void OnActivated(EventArgs e)
        {
            
            IsActivated = true;
            if (cw != null && Common.Global.IsChromeBack)
            {
                CEFMessage cefMsg = new CEFMessage();
                cefMsg.targetWindow = "main";
                cefMsg.functionName = "windowFocusListen";
                cefMsg.payload = "{\"isFocus\": \"true\",\"focusWindow\":\"0\"}";
                ChromeMain.Instance.Value.sendMessage(cefMsg);
            }
            base.OnActivated(e);
        }

        protected override void OnDeactivate(EventArgs e)
        {
            IsActivated = false;
            TopMost = false;
            if (cw != null && Common.Global.IsChromeBack)
            {
                CEFMessage cefMg = new CEFMessage();
                cefMg.targetWindow = "main";
                cefMg.functionName = "windowFocusListen";
                cefMg.payload = "{\"isFocus\": \"false\",\"focusWindow\":\"0\"}";
                ChromeMain.Instance.Value.sendMessage(cefMg);
            }
            base.OnDeactivate(e);
        }

        /// <summary>
        /// 弹出提示FlahLoad加载画面
        /// </summary>
        /// <param name="showloading">是否弹出loadnwf界面</param>
        public void ShowLoadFlash(bool showloading = true)
        {
            this.Invoke(new Action(() =>
             {
                 if (showloading)
                 {
                     pb_loading.Size = new System.Drawing.Size(120, 120);
                     lb_load_info.Visible = false;
                     lb_load_info.Text = "正在加载中...";
                     pnlDragDrop.Visible = true;
                     pnlDragDrop.BringToFront();
                     pnlDragDrop.Dock = DockStyle.Fill;
                     pnlDragDrop.BackColor = Color.White;
                     int width = pnlDragDrop.Width / 2 - pb_loading.Width / 2;
                     int height = pnlDragDrop.Height / 2 - pb_loading.Height / 2;
                     pb_loading.Location = new Point(width, height);
                     lb_load_info.Location = new Point((pnlDragDrop.Width - lb_load_info.Width) / 2, height + pb_loading.Height + 10);
                     lb_load_prompt.Location = new Point(width - 65, height + pb_loading.Height -20);
                     pb_loading.Visible = true;
                     pb_loading.BringToFront();

                     var lbsize = lb_load_info.Size;
                     pb_loading.Size = lb_load_info.Size = new Size(0, 0);
                     pb_loading.Show();
                     lb_load_info.Size = lbsize;
                     pb_loading.Size = new System.Drawing.Size(120, 120);
                 }
                 else
                 {
                     pnlDragDrop.Visible = false;
                     pnlDragDrop.SendToBack();
                     pb_loading.Visible = false;
                     pb_loading.SendToBack();
                     lb_load_info.Hide();
                     pnlDragDrop.Dock = DockStyle.None;
                 }
             }));
        }
        #region 刷新
        private void pb_refresh_MouseDown(object sender, MouseEventArgs e)
        { 
        }

        private void pb_refresh_MouseMove(object sender, MouseEventArgs e)
        {
            int locationX = panel9.Location.X + 14;
            locationX = (int)(locationX / zlevel);
            if (!Hotupdate.HotupdateManger.IsHotUpdate)
            {
                cw.addCSharpToJsEventHandler("PC.iconTipHandle", new object[] { "show", locationX, "刷新" });
            }
            else
            {
                cw.addCSharpToJsEventHandler("PC.iconTipHandle", new object[] { "show", locationX - 35, "发现新版本，点击更新" });
            }
        }

        private void pb_refresh_MouseLeave(object sender, EventArgs e)
        {
            if (!Hotupdate.HotupdateManger.IsHotUpdate)
            {
                cw.addCSharpToJsEventHandler("PC.iconTipHandle", new object[] { "hide", 0, "刷新" });
            }
            else
            {
                cw.addCSharpToJsEventHandler("PC.iconTipHandle", new object[] { "hide", 0, "发现新版本，点击更新" });
            }
        }

        private void pb_refresh_Click(object sender, EventArgs e)
        {
            ShowLoadFlash(true);
            Precodition precodition = new Precodition();
            if (ChromWeb.Instance.Chrome.Address.Contains("HotError.html"))
            {
                LoadChrome(false);

            }
            else if (Hotupdate.HotupdateManger.IsHotUpdate && precodition.LocalConnectionStatus())
            {
                LoadChrome(false);
                Hotupdate.HotupdateManger.IsHotUpdate = false;
            }
            else
            {
                ReFlashLoad(false);
            }
        }

        public void ReFlashLoad(bool reLagion)
        {
            if (!reLagion)
            {
                Hotupdate.HotupdateManger.IsHotUpdateFiest = reLagion;
                Isloading = reLagion;
                Common.Global.IsChromeBack = false;
            }
                GalviRia.Extend.CEF.CEFBrowserExtend.ExecuteJavaScriptAsync(cw.Chrome, "PC.handlerefresh('')");
                ChromWeb.Instance.Chrome.GetBrowser().Reload();
                FrmPicturePreview.Instance.Value.Visible = false;
                ChromWeb.Instance.ImagePrivew.GetBrowser().Reload();
            
        }
        #endregion
        public void SetMenuVisbleFalse()
        {
            this.Invoke(new Action(() =>
            {
                pnlCustomerStatus.Visible = false;
                panel_more.Visible = false;
                pnlAccountStatus.Visible = false;
            }));
        }
        #region 拖拽上传
        private void panel_drop_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop)) e.Effect = DragDropEffects.Copy;
            else e.Effect = DragDropEffects.None;
            DropFiles = e.Data.GetData(DataFormats.FileDrop, false) as string[];
        }

        private void panel_drop_DragDrop(object sender, DragEventArgs e)
        {
            dropPanel.Visible = false;
            if (Common.Global.dropModel.uploadData.docsource == "0")
            {
                if (!string.IsNullOrEmpty(Common.Global.dropModel.uploadData.isSearchRoot) && bool.Parse(Common.Global.dropModel.uploadData.isSearchRoot))
                {
                    UC.ExAlert.GetInstance().ShowAlert("搜索结果页不允许上传", this);
                    return;
                }
                if (!Common.Global.dropModel.press)
                {
                    UC.ExAlert.GetInstance().ShowAlert("当前无权限", this);
                    return;
                }
            }

            if (Common.Global.dropModel.uploadData.docsource == "1")
            {
                if (Common.Global.dropModel.uploadData.parentId == "0" || string.IsNullOrEmpty(Common.Global.dropModel.uploadData.parentId))
                {
                    UC.ExAlert.GetInstance().ShowAlert("左侧暂无目录，无法进行上传操作", this);
                    return;
                }
                if (!Common.Global.dropModel.press)
                {
                    UC.ExAlert.GetInstance().ShowAlert("当前无权限", this);
                    return;
                }
                if(!Common.Global.dropModel.isCheckedStage)//不是搜阶段上传 提示不上传文件夹
                {
                    string Paths = Newtonsoft.Json.JsonConvert.SerializeObject((string[])e.Data.GetData(DataFormats.FileDrop));
                    
                    GetInstance().cw.addCSharpToJsEventHandler("PC.pcDragStage", new object[] { Paths });
                    return;
                }
            }

            if (Common.Global.dropModel.uploadData.docsource == "2")
            {
                if (!Common.Global.dropModel.press)
                {
                    UC.ExAlert.GetInstance().ShowAlert("当前无权限", this);
                    return;
                }
            }

            //返回附件内容
            try
            {
                List<string> filename = new List<string>();
                if(!Common.Global.dropModel.isCheckedStage && Common.Global.dropModel.uploadData.docsource == "1") //文件夹上传阶段
                {
                    filename = Common.Global.dropModel.filepath;
                }
                else
                {
                    filename = ((string[])e.Data.GetData(DataFormats.FileDrop)).Cast<string>().ToList();
                }
                
                if (filename != null && filename.Count() > 0)
                {
                    filename = filename.Where(r => {
                        if ((Directory.Exists(r) && Tools.DirectIsCanRead(r)) || File.Exists(r))
                            return true;
                        else
                            return false;
                    }).ToList();
                }
                if (filename == null || filename.Count() == 0)
                    return;
                TransmissionService service = TransmissionService.GetInstance();
                service.UploadFrontFileArgs = new Module.filetrans.UploadFrontEndFileArgs()
                {
                    ParentId = Common.Global.dropModel.uploadData.parentId,
                    ProjectId = Common.Global.dropModel.userdata == null ? Common.Global.dropModel.uploadData.projId : Common.Global.dropModel.userdata.projectId,
                    DocSource = Common.Global.dropModel.uploadData.docsource,
                    SourceName = Common.Global.dropModel.uploadData.sourceName,
                    ProjectName = Common.Global.dropModel.uploadData.projectName,
                    PaperFlag = Common.Global.dropModel.uploadData.paperFlag,
                    UserId = Common.Global.dropModel.userdata == null ? Common.Global.loginout.data.userinfo.id : Common.Global.dropModel.userdata.userId,
                    Token = ConstOperation.ParaTokenValue,
                    CrmId = Common.Global.dropModel.uploadData.crmId,
                    CrmType = Common.Global.dropModel.uploadData.crmType,
                    userdata = Common.Global.dropModel.userdata
                };
                service.UploadDragDrop(filename.ToList(), null);
            
            }
            catch (Exception es)
            {
                Logger.Default.Error(@"拖拽上传异常：panel_drop_DragDrop：：" + es.Message + "  " + es.StackTrace, es);
            }
            finally
            {
                dropPanel.Visible = false;
            }

        }

        /// <summary>
        /// 拖拽上传文件
        /// </summary>
        public void panel_drop_DragDropStage(PririVio.Model.DropModel dropmodel)//上传阶段
        {
             
            List<string> filename = new List<string>();
            if (dropmodel.isCheckedStage)
            {
                filename = dropmodel.filepath;
            }
            for (int i =0;i< filename.Count;i++)
            {
                filename[i] = filename[i].Replace("//", "\\");
            }
            //返回附件内容
            TransmissionService service = TransmissionService.GetInstance();
            service.UploadFrontFileArgs = new Module.filetrans.UploadFrontEndFileArgs()
            {

                ParentId = dropmodel.uploadData.parentId,
                ProjectId = dropmodel.userdata == null ? dropmodel.uploadData.projId : dropmodel.userdata.projectId,
                DocSource = dropmodel.uploadData.docsource,
                SourceName = dropmodel.uploadData.sourceName,
                ProjectName = dropmodel.uploadData.projectName,
                PaperFlag = dropmodel.uploadData.paperFlag,
                UserId = dropmodel.userdata == null ? Common.Global.loginout.data.userinfo.id : dropmodel.userdata.userId,
                Token = ConstOperation.ParaTokenValue,
                CrmId = dropmodel.uploadData.crmId,
                CrmType = dropmodel.uploadData.crmType,
                userdata = dropmodel.userdata    };
            service.UploadDragDrop(filename.ToList(), null);
        }
        /// <summary>
        /// 拖拽悬浮panel隐藏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void panel_drop_DragLeave(object sender, EventArgs e)
        {
            dropPanel.Visible = false;
        }
        #endregion
        public string accountStatus
        {
            set
            {
                this.Invoke(new Action(() =>
                {
                    switch (value)
                    {
                        case "0":
                            pbxAccountStatus.Image = pbxfree.Image;
                            break;
                        case "1":
                            pbxAccountStatus.Image = pbxbusy.Image;
                            break;

                    }
                }));
            }
        }
        //0(在线) 1(忙碌) 2(离线)
        public string CustumerStatus
        {
            set
            {
                this.Invoke(new Action(() =>
                {
                    switch (value)
                    {
                        case "0":
                            picCustomerlog.Image = Properties.Resources.customerOnline1;
                            labLinestate.Text = "在线";
                            break;
                        case "1":
                            picCustomerlog.Image = Properties.Resources.customerBusy1;
                            labLinestate.Text = "忙碌";
                            break;
                        case "2":
                            picCustomerlog.Image = Properties.Resources.live;
                            labLinestate.Text = "离线";
                            break;

                    }
                }));
            }
        }
        public bool pbxVisble
        {
            set
            {
                this.Invoke(new Action(() =>
                {
                    pbxAccountStatus.Visible = value;
                }));
            }
        }

        private void pbxAccountStatus_Click(object sender, EventArgs e)
        {
            try
            {
                panel_more.Visible = false;
                pnlAccountStatus.Visible = pnlAccountStatus.Visible ? false : true;
                pnlCustomerStatus.Visible = false;
                SetUserStateLocation();
            }
            catch (Exception es)
            {
                Logger.Default.Error(es.Message, es);
            }
        }

        private void pnlAccountStatus_Click(object sender, EventArgs e)
        {
            try
            {
                Label label = sender as Label;
                if (label != null)
                {
                    var tag = label.Tag?.ToString() ?? "";
                    if (!string.IsNullOrEmpty(tag))
                    {
                        if (Common.Global.loginout != null)
                        {
                            Common.RequestArgs.inputArgs.EditStatusInputArgs inputArgs = new Common.RequestArgs.inputArgs.EditStatusInputArgs()
                            {
                                token = Common.Global.loginout.data.token,
                                userId = Common.Global.loginout.data.userinfo.id == null ? "0" : Common.Global.loginout.data.userinfo.id,
                                projectId = Common.Global.loginout.data.projectId == null ? "0" : Common.Global.loginout.data.projectId,
                                data = new Common.RequestArgs.inputArgs.StatusData()
                                {
                                    crmId = GalviRia.Common.Global.loginout.data.userinfo.crmId == null ? "0" : GalviRia.Common.Global.loginout.data.userinfo.crmId,
                                    status = tag
                                }
                            };
                            var str = ServerOperation.UpdateAccountStatus(inputArgs);
                            string code = ToolUtils.getJson(str, ConstOperation.KeyOfCode);
                            if (code.Equals(ServerResultCodes.C0))
                            {
                                accountStatus = tag;
                                pbxAccountStatus_Click(null, null);
                            }
                            else
                            {
                                pnlAccountStatus.Visible = false;
                            }
                        }
                    }
                }
                Logger.Default.Info("end");

            }
            catch (Exception es)
            {
                Logger.Default.Error(es.Message, es);
            }

        }

        private void pnlAccountStatus_Paint(object sender, PaintEventArgs e)
        {
            BaseDraw.drawBorder(e, pnlAccountStatus.ClientRectangle, Color.Silver);

        }

        private void pbxCloseReading_Click(object sender, EventArgs e)
        {
            UploadFileReading = false;
        }

        private void bt_ok_Click(object sender, EventArgs e)
        {
            relogin();
        }
        private void setMoveControls(Control ctl)
        {
            ctl.MouseMove += ctlMouseMove;
            ctl.MouseDown += ctlMouseDown;
            ctl.MouseUp += Ctl_MouseUp;
            foreach (Control ctlmething in ctl.Controls)
            {
                ctlmething.MouseMove += ctlMouseMove;
                ctlmething.MouseDown += ctlMouseDown;
                ctlmething.MouseUp += Ctl_MouseUp;
            }
        }
        private void Ctl_MouseUp(object sender, MouseEventArgs e)
        {
            screenname = System.Windows.Forms.Screen.FromControl(this).DeviceName;
            Rectangle myTrueRect = System.Windows.Forms.Screen.GetWorkingArea(this);
            if (myTrueRect.Width != this.Width || myTrueRect.Height != this.Height)
            {
                isMax = false;
                toolTip1.SetToolTip(pb_max, "最大化");
                pb_max.Image = Properties.Resources.pc_max;
            }
        }
        private void ctlMouseDown(object sender, MouseEventArgs e)
        {
            mPoint = new Point(e.X, e.Y);
        }
        //鼠标移动的时候当前窗体重置显示大小
        private void ctlMouseMove(object sender, MouseEventArgs e)
        {

            if (e.Button == MouseButtons.Left)
            {
                Location = new Point(Location.X + e.X - mPoint.X, Location.Y + e.Y - mPoint.Y);
                //屏幕最大化后，拖动窗口最大高为050↑实现固定窗口大小
                if ((Location.X == 0 && Location.Y == 0))
                {
                    return;
                }
                if (WindowMax())
                {
                    if (this.Height > height || this.Width > width)
                    {
                        this.Height = height;
                        this.Width = width;
                    }
                    else
                    {
                        this.Height -= 50;
                        this.Width -= 100;
                    }
                }
            }
        }

        private bool WindowMax()
        {
            Rectangle myTrueRect = System.Windows.Forms.Screen.GetWorkingArea(this);
            if (this.Height == myTrueRect.Height && this.Width == myTrueRect.Width)
                return true;
            else
                return false;
        }

        private void pnlFrmWSizeChange_MouseEnter(object sender, EventArgs e)
        {
            if (WindowMax())
                return;
            pnlFrmWSizeChange.Cursor = Cursors.SizeWE;
        }
        private void pnlFrmSizeChange_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }
        private void pnlFrmWSizeChange_MouseMove(object sender, MouseEventArgs e)
        {
            if (WindowMax())
                return;
            if (e.Button == MouseButtons.Left)
            {
                this.Width += e.X - mPoint.X;
                width = this.Width;
            }
        }

        private void pnlFrmHSizeChange_MouseEnter(object sender, EventArgs e)
        {
        }
        private void pnlFrmHSizeChange_MouseMove(object sender, MouseEventArgs e)
        {
            if (WindowMax())
                return;
            string str = "";
            if (e.Location.X > this.Width - 10)
            {
                this.Cursor = Cursors.SizeNWSE;
                str = "LeftDeclining";
            }
            else if (e.Location.X < 10)
            {
                this.Cursor = Cursors.SizeNESW;
                str = "RightDeclining";
            }
            else
            {
                this.Cursor = Cursors.SizeNS;
                str = "Vertical";
            }
            if (e.Button == MouseButtons.Left)
            {

                ResizeWindow(str);
            }
        }

    }
}
