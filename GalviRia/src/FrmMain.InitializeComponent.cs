using GalviRia.Properties;
using GalviRia.UC;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GalviRia
{
    /// <summary>
    /// 主窗体的设计器部分：创建 FrmMain 声明的控件和组件，并挂上各部分定义的事件处理。
    /// </summary>
    public partial class FrmMain
    {
        /// <summary>
        /// 自更新后启动（启动时发现 PririVio_new.exe 被替换）时为 true，页面就绪时告诉页面。
        /// </summary>
        public static bool IsSelfUpdate = false;

        private void InitializeComponent()
        {
            this.components = new Container();
            this.icon_tuopan = new NotifyIcon(this.components);
            this.cms_contextmenu = new ContextMenuStrip(this.components);
            this.tsm_show = new ToolStripMenuItem();
            this.tsm_exit = new ToolStripMenuItem();
            this.folder_downfile = new FolderBrowserDialog();
            this.msg_selectimg = new OpenFileDialog();
            this.file_upload = new OpenFileDialog();
            this.upLoadFolder = new FolderBrowserDialog();
            this.bw_downmsgimg = new BackgroundWorker();
            this.bw_chrome_load = new BackgroundWorker();
            this.bw_initSystem = new BackgroundWorker();
            this.bw_memory_clear = new BackgroundWorker();
            this.toolTip1 = new ToolTip(this.components);
            this.timer_update = new Timer(this.components);
            this.pb_loading = new PictureBox();
            this.lb_load_info = new Label();
            this.lb_load_prompt = new Label();
            this.pnlDragDrop = new Panel();
            this.panel_more = new RanudPanl();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.label5 = new Label();
            this.label6 = new Label();
            this.label9 = new Label();
            this.label12 = new Label();
            this.label13 = new Label();
            this.lblOrgInfo = new Label();
            this.lblSwitchBackground = new Label();
            this.uCUserInfo = new UCoptionUserInfo();
            this.ucSplitLabel1 = new UCSplitLabel();
            this.ucSplitLabel2 = new UCSplitLabel();
            this.ucSplitLabel3 = new UCSplitLabel();
            this.ucSplitLabel4 = new UCSplitLabel();
            this.pnlAccountStatus = new Panel();
            this.pbxfree = new PictureBox();
            this.pbxbusy = new PictureBox();
            this.label10 = new Label();
            this.label7 = new Label();
            this.pnlCustomerStatus = new Panel();
            this.pictureBox4 = new PictureBox();
            this.pictureBox5 = new PictureBox();
            this.pictureBox6 = new PictureBox();
            this.label16 = new Label();
            this.label17 = new Label();
            this.label18 = new Label();
            this.dropPanel = new ExMyPanel();
            this.panel_center = new Panel();
            this.pnlUploadFileReading = new Panel();
            this.ranudPanl1 = new RanudPanl();
            this.pictureBox1 = new PictureBox();
            this.label8 = new Label();
            this.label11 = new Label();
            this.pbxCloseReading = new PictureBox();
            this.pnlFrmHSizeChange = new OpacityPanel();
            this.pnlFrmWSizeChange = new OpacityPanel();
            this.leftPanel = new OpacityPanel();
            this.topPanel = new OpacityPanel();
            this.tlptitle = new TableLayoutPanel();
            this.label14 = new Label();
            this.panlLine = new Panel();
            this.picCustomerlog = new PictureBox();
            this.labLinestate = new Label();
            this.pnlLog = new Panel();
            this.panel1 = new Panel();
            this.panel2 = new Panel();
            this.panel3 = new Panel();
            this.panel4 = new Panel();
            this.panel5 = new Panel();
            this.panel6 = new Panel();
            this.panel7 = new Panel();
            this.panel8 = new Panel();
            this.panel9 = new Panel();
            this.panel10 = new Panel();
            this.panel11 = new Panel();
            this.pb_min = new PictureBox();
            this.pb_max = new PictureBox();
            this.pb_close = new PictureBox();
            this.pbUserImage = new CircleCornorPicutureBox();
            this.pbxAccountStatus = new PictureBox();
            this.LabErlangGod = new Label();
            this.labCheckedTreasure = new Label();
            this.LabOnline = new Label();
            this.pictureBox2 = new PictureBox();
            this.pb_refresh = new PictureBox();
            this.HtoPic = new PictureBox();
            this.pb_updown = new PictureBox();
            this.pictureFile = new PictureBox();
            this.pictureFileRed = new PictureBox();
            this.panelSearch = new Panel();
            this.lbFullSearch = new Label();
            this.SuspendLayout();
            //
            // 托盘及右键菜单
            //
            this.tsm_show.Text = "显示窗口";
            this.tsm_show.Click += new System.EventHandler(this.tsm_show_click);
            this.tsm_exit.Text = "退出";
            this.tsm_exit.Click += new System.EventHandler(this.tsm_exit_click);
            this.cms_contextmenu.Items.AddRange(new ToolStripItem[] { this.tsm_show, this.tsm_exit });
            this.icon_tuopan.Icon = Resources.normal;
            this.icon_tuopan.ContextMenuStrip = this.cms_contextmenu;
            this.icon_tuopan.DoubleClick += new System.EventHandler(this.notifyIcon1_DoubleClick);
            this.msg_selectimg.Filter = "图片|*.jpg;*.jpeg;*.png;*.gif;*.bmp";
            this.file_upload.Multiselect = true;
            //
            // 后台任务和定时器
            //
            this.bw_chrome_load.WorkerReportsProgress = true;
            this.bw_chrome_load.DoWork += new DoWorkEventHandler(this.bw_chrome_load_DoWork);
            this.bw_chrome_load.ProgressChanged += new ProgressChangedEventHandler(this.bw_chrome_load_ProgressChanged);
            this.bw_chrome_load.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.bw_chrome_load_RunWorkerCompleted);
            this.bw_initSystem.DoWork += new DoWorkEventHandler(this.bw_initSystem_DoWork);
            this.bw_memory_clear.WorkerReportsProgress = true;
            this.bw_memory_clear.DoWork += new DoWorkEventHandler(this.bw_memory_clear_DoWork);
            this.bw_memory_clear.ProgressChanged += new ProgressChangedEventHandler(this.bw_memory_clear_ProgressChanged);
            this.bw_memory_clear.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.bw_memory_clear_RunWorkerCompleted);
            this.timer_update.Interval = 60 * 1000;
            this.timer_update.Tick += new System.EventHandler(this.timer_update_Tick);
            //
            // 标题栏：左边标题，客户状态，右边图标
            //
            this.label14.Dock = DockStyle.Fill;
            this.label14.TextAlign = ContentAlignment.MiddleLeft;
            this.label14.Font = new Font("微软雅黑", 12F);
            this.label14.Click += new System.EventHandler(this.label14_Click);
            this.picCustomerlog.Image = Resources.customerOnline1;
            this.picCustomerlog.SizeMode = PictureBoxSizeMode.Zoom;
            this.picCustomerlog.Bounds = new Rectangle(4, 12, 18, 18);
            this.picCustomerlog.Click += new System.EventHandler(this.picCustomerlog_Click);
            this.labLinestate.Text = "在线";
            this.labLinestate.Bounds = new Rectangle(26, 12, 50, 18);
            this.labLinestate.Click += new System.EventHandler(this.picCustomerlog_Click);
            this.panlLine.Dock = DockStyle.Fill;
            this.panlLine.Controls.Add(this.picCustomerlog);
            this.panlLine.Controls.Add(this.labLinestate);
            SetTitleIcon(this.panel5, this.LabErlangGod, Resources.pc_erlangshen, 40);
            this.LabErlangGod.Click += new System.EventHandler(this.pb_elangs_Click);
            this.LabErlangGod.MouseMove += new MouseEventHandler(this.pb_elangs_MouseMove);
            this.LabErlangGod.MouseLeave += new System.EventHandler(this.pb_elangs_MouseLeave);
            SetTitleIcon(this.panel6, this.labCheckedTreasure, Resources.pc_hechebao, 40);
            this.labCheckedTreasure.Click += new System.EventHandler(this.picBoxCheckTreasure_Click);
            this.labCheckedTreasure.MouseHover += new System.EventHandler(this.picBoxCheckTreasure_MouseHover);
            this.labCheckedTreasure.MouseLeave += new System.EventHandler(this.picBoxCheckTreasure_MouseLeave);
            SetTitleIcon(this.panel7, this.LabOnline, Resources.pc_online, 40);
            this.LabOnline.Click += new System.EventHandler(this.picOnlineServer_Click);
            this.LabOnline.MouseMove += new MouseEventHandler(this.picOnlineServer_MouseMove);
            this.LabOnline.MouseLeave += new System.EventHandler(this.picOnlineServer_MouseLeave);
            SetTitleIcon(this.panel8, this.pictureBox2, Resources.pc_APP, 40);
            this.pictureBox2.Click += new System.EventHandler(this.pictureBox2_Click);
            this.pictureBox2.MouseMove += new MouseEventHandler(this.pictureBox2_MouseMove);
            this.pictureBox2.MouseLeave += new System.EventHandler(this.pictureBox2_MouseLeave);
            SetTitleIcon(this.panel9, this.pb_refresh, Resources.pc_reflash, 40);
            this.HtoPic.BackColor = Color.Red;
            this.HtoPic.Bounds = new Rectangle(26, 8, 8, 8);
            this.HtoPic.Visible = false;
            this.HtoPic.Paint += new PaintEventHandler(this.HtoPic_Paint);
            this.panel9.Controls.Add(this.HtoPic);
            this.HtoPic.BringToFront();
            this.pb_refresh.Click += new System.EventHandler(this.pb_refresh_Click);
            this.pb_refresh.MouseDown += new MouseEventHandler(this.pb_refresh_MouseDown);
            this.pb_refresh.MouseMove += new MouseEventHandler(this.pb_refresh_MouseMove);
            this.pb_refresh.MouseLeave += new System.EventHandler(this.pb_refresh_MouseLeave);
            SetTitleIcon(this.panel10, this.pb_updown, Resources.pc_upload, 40);
            this.pb_updown.Click += new System.EventHandler(this.pb_updown_Click);
            this.pb_updown.MouseDown += new MouseEventHandler(this.pb_updown_MouseDown);
            this.pb_updown.MouseMove += new MouseEventHandler(this.pb_updown_MouseMove);
            this.pb_updown.MouseLeave += new System.EventHandler(this.pb_updown_MouseLeave);
            SetTitleIcon(this.panel11, this.pictureFile, Resources.pc_File, 40);
            this.pictureFileRed.BackColor = Color.Red;
            this.pictureFileRed.Bounds = new Rectangle(26, 8, 8, 8);
            this.pictureFileRed.Name = "pictureFileRed";
            this.pictureFileRed.Visible = false;
            this.pictureFileRed.Paint += new PaintEventHandler(this.pictureFileRed_Paint);
            this.panel11.Controls.Add(this.pictureFileRed);
            this.pictureFileRed.BringToFront();
            this.pictureFile.Click += new System.EventHandler(this.PocExpationTable_Click);
            this.pictureFile.MouseMove += new MouseEventHandler(this.pictureFile_MouseMove);
            this.pictureFile.MouseLeave += new System.EventHandler(this.pictureFile_MouseLeave);
            SetTitleIcon(this.panel4, this.pbUserImage, Resources.normal_userimage, 44);
            this.pbUserImage.Click += new System.EventHandler(this.pb_more_Click);
            this.pbxAccountStatus.Name = "pbxAccountStatus";
            this.pbxAccountStatus.Image = Resources.free;
            this.pbxAccountStatus.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbxAccountStatus.Bounds = new Rectangle(28, 26, 12, 12);
            this.pbxAccountStatus.Click += new System.EventHandler(this.pbxAccountStatus_Click);
            this.pbxAccountStatus.Paint += new PaintEventHandler(this.PbxAccountStatus_Paint);
            this.panel4.Controls.Add(this.pbxAccountStatus);
            this.pbxAccountStatus.BringToFront();
            SetTitleIcon(this.panel1, this.pb_min, Resources.pc_min, 40);
            this.pb_min.Click += new System.EventHandler(this.pb_min_Click);
            SetTitleIcon(this.panel2, this.pb_max, Resources.pc_max, 40);
            this.pb_max.Click += new System.EventHandler(this.pb_max_Click);
            this.pb_max.MouseDown += new MouseEventHandler(this.pb_max_MouseDown);
            this.pb_max.MouseMove += new MouseEventHandler(this.pb_max_MouseMove);
            this.pb_max.MouseLeave += new System.EventHandler(this.pb_max_MouseLeave);
            SetTitleIcon(this.panel3, this.pb_close, Resources.pc_Close, 40);
            this.pb_close.Click += new System.EventHandler(this.pb_close_Click);
            this.pb_close.MouseDown += new MouseEventHandler(this.pb_close_MouseDown);
            this.pb_close.MouseMove += new MouseEventHandler(this.pb_close_MouseMove);
            this.pb_close.MouseLeave += new System.EventHandler(this.pb_close_MouseLeave);
            this.pnlLog.Dock = DockStyle.Fill;
            this.pnlLog.Controls.AddRange(new Control[] { this.panel5, this.panel6, this.panel7, this.panel8, this.panel9,
                this.panel10, this.panel11, this.panel4, this.panel1, this.panel2, this.panel3 });
            this.tlptitle.Dock = DockStyle.Top;
            this.tlptitle.Height = 42;
            this.tlptitle.ColumnCount = 3;
            this.tlptitle.RowCount = 1;
            this.tlptitle.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlptitle.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F));
            this.tlptitle.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 480F));
            this.tlptitle.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tlptitle.Controls.Add(this.label14, 0, 0);
            this.tlptitle.Controls.Add(this.panlLine, 1, 0);
            this.tlptitle.Controls.Add(this.pnlLog, 2, 0);
            //
            // 全局搜索
            //
            this.lbFullSearch.Text = "    搜索 (Ctrl+Shift+F)";
            this.lbFullSearch.Dock = DockStyle.Fill;
            this.lbFullSearch.TextAlign = ContentAlignment.MiddleLeft;
            this.lbFullSearch.BackColor = Color.Transparent;
            this.panelSearch.BackgroundImage = Resources.search_nomal;
            this.panelSearch.BackgroundImageLayout = ImageLayout.Stretch;
            this.panelSearch.Size = new Size(320, 28);
            this.panelSearch.Controls.Add(this.lbFullSearch);
            //
            // 更多菜单（头像点击弹出）
            //
            this.uCUserInfo.Dock = DockStyle.Top;
            this.lblSwitchBackground.Text = "  后台管理";
            SetMenuLabel(this.lblSwitchBackground, "SwitchBackground");
            SetMenuLabel(this.label3, "PersonInfo");
            this.label3.Text = "  个人信息";
            SetMenuLabel(this.label13, "copyToken");
            this.label13.Text = "  复制令牌";
            SetMenuLabel(this.label1, "SystemSetting");
            this.label1.Text = "  系统设置";
            SetMenuLabel(this.label5, "groupToos");
            this.label5.Text = "  安全中心";
            SetMenuLabel(this.label2, "SystemHelp");
            this.label2.Text = "  帮助中心";
            SetMenuLabel(this.label9, "about");
            this.label9.Text = "  关于";
            SetMenuLabel(this.label4, "AddOrCreate");
            this.label4.Text = "  加入/创建组织";
            SetMenuLabel(this.label12, "OranInfo");
            this.label12.Text = "  组织信息";
            SetMenuLabel(this.lblOrgInfo, "OranInfo");
            this.lblOrgInfo.Text = "  管理的机构";
            SetMenuLabel(this.label6, "Exist");
            this.label6.Text = "  退出登录";
            this.ucSplitLabel1.Dock = this.ucSplitLabel2.Dock = this.ucSplitLabel3.Dock = this.ucSplitLabel4.Dock = DockStyle.Top;
            this.panel_more.BackColor = Color.White;
            this.panel_more.Size = new Size(200, 300);
            this.panel_more.Visible = false;
            this.panel_more.Paint += new PaintEventHandler(this.Panel_more_Paint);
            //
            // 账号状态、客户状态弹出框
            //
            this.pbxfree.Image = Resources.free;
            this.pbxfree.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbxfree.Bounds = new Rectangle(10, 9, 12, 12);
            this.pbxbusy.Image = Resources.busy;
            this.pbxbusy.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbxbusy.Bounds = new Rectangle(10, 39, 12, 12);
            SetStatusLabel(this.pnlAccountStatus, this.label10, "在线", "0", 0, this.pnlAccountStatus_Click);
            SetStatusLabel(this.pnlAccountStatus, this.label7, "忙碌", "1", 30, this.pnlAccountStatus_Click);
            this.pnlAccountStatus.Controls.Add(this.pbxfree);
            this.pnlAccountStatus.Controls.Add(this.pbxbusy);
            this.pnlAccountStatus.BackColor = Color.White;
            this.pnlAccountStatus.Size = new Size(100, 60);
            this.pnlAccountStatus.Visible = false;
            this.pnlAccountStatus.Paint += new PaintEventHandler(this.pnlAccountStatus_Paint);
            this.pictureBox4.Image = Resources.customerOnline1;
            this.pictureBox5.Image = Resources.customerBusy1;
            this.pictureBox6.Image = Resources.live;
            this.pictureBox4.SizeMode = this.pictureBox5.SizeMode = this.pictureBox6.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox4.Bounds = new Rectangle(10, 9, 12, 12);
            this.pictureBox5.Bounds = new Rectangle(10, 39, 12, 12);
            this.pictureBox6.Bounds = new Rectangle(10, 69, 12, 12);
            SetStatusLabel(this.pnlCustomerStatus, this.label16, "在线", "0", 0, this.pnlCustomerStatus_Click);
            SetStatusLabel(this.pnlCustomerStatus, this.label17, "忙碌", "1", 30, this.pnlCustomerStatus_Click);
            SetStatusLabel(this.pnlCustomerStatus, this.label18, "离线", "2", 60, this.pnlCustomerStatus_Click);
            this.pnlCustomerStatus.Controls.AddRange(new Control[] { this.pictureBox4, this.pictureBox5, this.pictureBox6 });
            this.pnlCustomerStatus.BackColor = Color.White;
            this.pnlCustomerStatus.Size = new Size(100, 90);
            this.pnlCustomerStatus.Visible = false;
            this.pnlCustomerStatus.Paint += new PaintEventHandler(this.pnlCustomerStatus_Paint);
            //
            // 加载中遮罩
            //
            this.pb_loading.Size = new Size(120, 120);
            this.pb_loading.SizeMode = PictureBoxSizeMode.StretchImage;
            this.lb_load_info.AutoSize = true;
            this.lb_load_info.Text = "正在加载中...";
            this.lb_load_prompt.AutoSize = true;
            this.lb_load_prompt.Visible = false;
            this.pnlDragDrop.Controls.AddRange(new Control[] { this.pb_loading, this.lb_load_info, this.lb_load_prompt });
            this.pnlDragDrop.BackColor = Color.White;
            this.pnlDragDrop.Visible = false;
            //
            // 文件上传/下载准备中面板
            //
            this.pictureBox1.Bounds = new Rectangle(230, 60, 80, 80);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            this.label8.AutoSize = true;
            this.label8.Location = new Point(170, 160);
            this.label8.Text = "文件上传准备中，请耐心等待…";
            this.label11.AutoSize = true;
            this.label11.Location = new Point(200, 190);
            this.pbxCloseReading.Image = Resources.close;
            this.pbxCloseReading.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbxCloseReading.Size = new Size(20, 20);
            this.pbxCloseReading.Click += new System.EventHandler(this.pbxCloseReading_Click);
            this.ranudPanl1.Dock = DockStyle.Fill;
            this.ranudPanl1.BackColor = Color.White;
            this.pnlUploadFileReading.Controls.AddRange(new Control[] { this.pictureBox1, this.label8, this.label11, this.pbxCloseReading, this.ranudPanl1 });
            this.pnlUploadFileReading.Size = new Size(540, 260);
            this.pnlUploadFileReading.Visible = false;
            //
            // 拖拽上传面板
            //
            this.dropPanel.AllowDrop = true;
            this.dropPanel.BackColor = Color.Transparent;
            this.dropPanel.Size = new Size(200, 100);
            this.dropPanel.Visible = false;
            this.dropPanel.Click += new System.EventHandler(this.dropPanel_Click);
            this.dropPanel.DragEnter += new DragEventHandler(this.panel_drop_DragEnter);
            this.dropPanel.DragDrop += new DragEventHandler(this.panel_drop_DragDrop);
            this.dropPanel.DragOver += new DragEventHandler(this.panel_drop_DragOver);
            this.dropPanel.DragLeave += new System.EventHandler(this.panel_drop_DragLeave);
            //
            // 窗体边缘拉伸
            //
            this.topPanel.Dock = DockStyle.Top;
            this.topPanel.Height = 4;
            this.topPanel.Opacity = 0;
            this.leftPanel.Dock = DockStyle.Left;
            this.leftPanel.Width = 4;
            this.leftPanel.Opacity = 0;
            this.pnlFrmWSizeChange.Dock = DockStyle.Right;
            this.pnlFrmWSizeChange.Width = 4;
            this.pnlFrmWSizeChange.Opacity = 0;
            this.pnlFrmWSizeChange.MouseDown += new MouseEventHandler(this.ctlMouseDown);
            this.pnlFrmWSizeChange.MouseEnter += new System.EventHandler(this.pnlFrmWSizeChange_MouseEnter);
            this.pnlFrmWSizeChange.MouseMove += new MouseEventHandler(this.pnlFrmWSizeChange_MouseMove);
            this.pnlFrmWSizeChange.MouseLeave += new System.EventHandler(this.pnlFrmSizeChange_MouseLeave);
            this.pnlFrmHSizeChange.Dock = DockStyle.Bottom;
            this.pnlFrmHSizeChange.Height = 4;
            this.pnlFrmHSizeChange.Opacity = 0;
            this.pnlFrmHSizeChange.MouseEnter += new System.EventHandler(this.pnlFrmHSizeChange_MouseEnter);
            this.pnlFrmHSizeChange.MouseMove += new MouseEventHandler(this.pnlFrmHSizeChange_MouseMove);
            this.pnlFrmHSizeChange.MouseLeave += new System.EventHandler(this.pnlFrmSizeChange_MouseLeave);
            //
            // 浏览器区域
            //
            this.panel_center.Dock = DockStyle.Fill;
            this.panel_center.Paint += new PaintEventHandler(this.panel_center_Paint);
            //
            // FrmMain
            //
            this.AllowDrop = true;
            this.BackColor = Color.White;
            this.ClientSize = new Size(1100, 600);
            this.MinimumSize = new Size(1100, 600);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "FrmMain";
            this.Icon = Resources.normal;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Controls.Add(this.panel_center);
            this.Controls.Add(this.tlptitle);
            this.Controls.Add(this.pnlFrmHSizeChange);
            this.Controls.Add(this.pnlFrmWSizeChange);
            this.Controls.Add(this.leftPanel);
            this.Controls.Add(this.topPanel);
            this.Controls.Add(this.pnlDragDrop);
            this.Controls.Add(this.pnlUploadFileReading);
            this.Controls.Add(this.dropPanel);
            this.Controls.Add(this.panelSearch);
            this.Controls.Add(this.panel_more);
            this.Controls.Add(this.pnlAccountStatus);
            this.Controls.Add(this.pnlCustomerStatus);
            this.panel_more.Location = new Point(this.ClientSize.Width - 220, 42);
            this.pnlAccountStatus.Location = new Point(this.ClientSize.Width - 320, 42);
            this.pnlCustomerStatus.Location = new Point(this.ClientSize.Width - 640, 42);
            this.panel_more.Anchor = this.pnlAccountStatus.Anchor = this.pnlCustomerStatus.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.panel_more.BringToFront();
            this.Load += new System.EventHandler(this.Main_Load);
            this.FormClosing += new FormClosingEventHandler(this.Main_FormClosing);
            this.FormClosed += new FormClosedEventHandler(this.FrmMain_FormClosed);
            this.Resize += new System.EventHandler(this.FrmMain_Resize);
            this.SizeChanged += new System.EventHandler(this.Main_SizeChanged);
            this.Paint += new PaintEventHandler(this.FrmMain_Paint);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 标题栏上的一个图标：一个靠右的面板里放一个居中的图标控件。
        /// </summary>
        private static void SetTitleIcon(Panel panel, Control icon, Image image, int width)
        {
            panel.Dock = DockStyle.Right;
            panel.Width = width;
            icon.Bounds = new Rectangle((width - 24) / 2, 9, 24, 24);
            icon.Cursor = Cursors.Hand;
            if (icon is PictureBox pb)
            {
                pb.Image = image;
                pb.SizeMode = PictureBoxSizeMode.Zoom;
            }
            else
            {
                icon.BackgroundImage = image;
                icon.BackgroundImageLayout = ImageLayout.Zoom;
            }
            panel.Controls.Add(icon);
        }

        /// <summary>
        /// 更多菜单中的一项：Tag 决定 menu_Click 做什么。
        /// </summary>
        private void SetMenuLabel(Label label, string tag)
        {
            label.Tag = tag;
            label.Dock = DockStyle.Top;
            label.Height = 30;
            label.TextAlign = ContentAlignment.MiddleLeft;
            label.Cursor = Cursors.Hand;
            label.Click += new System.EventHandler(this.menu_Click);
            label.MouseMove += new MouseEventHandler(this.menu_MouseMove);
            label.MouseLeave += new System.EventHandler(this.menu_MouseLeave);
        }

        /// <summary>
        /// 状态弹出框中的一项：Tag 是发给服务端的状态值。
        /// </summary>
        private static void SetStatusLabel(Panel panel, Label label, string text, string tag, int top, System.EventHandler click)
        {
            label.Text = text;
            label.Tag = tag;
            label.Bounds = new Rectangle(30, top, 70, 30);
            label.TextAlign = ContentAlignment.MiddleLeft;
            label.Cursor = Cursors.Hand;
            label.Click += click;
            panel.Controls.Add(label);
        }
    }
}
