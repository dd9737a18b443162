namespace GalviRia.Forms
{
    partial class FrmNewTransForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmNewTransForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle14 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle15 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle16 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle17 = new System.Windows.Forms.DataGridViewCellStyle();
            this.bw_upload = new System.ComponentModel.BackgroundWorker();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.panel_content = new System.Windows.Forms.Panel();
            this.cb_complate = new System.Windows.Forms.CheckBox();
            this.btnDelete = new GalviRia.UC.ExButton();
            this.dgv_upload = new System.Windows.Forms.DataGridView();
            this.up_checkbox = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.up_typeimg = new System.Windows.Forms.DataGridViewImageColumn();
            this.up_filename = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.up_progressbar = new DataGridViewProgress.DataGridViewProgressColumn();
            this.up_speed = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.up_opera = new System.Windows.Forms.DataGridViewImageColumn();
            this.Location = new System.Windows.Forms.DataGridViewImageColumn();
            this.FileID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.guid = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnClearAll = new GalviRia.UC.ExButton();
            this.btnAllCancle = new GalviRia.UC.ExButton();
            this.lb_complete = new System.Windows.Forms.Label();
            this.lb_download = new System.Windows.Forms.Label();
            this.lb_upload = new System.Windows.Forms.Label();
            this.dgv_download = new System.Windows.Forms.DataGridView();
            this.down_checkbox = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.down_typeimage = new System.Windows.Forms.DataGridViewImageColumn();
            this.down_filename = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.down_progressbar = new DataGridViewProgress.DataGridViewProgressColumn();
            this.down_speed = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.down_opera = new System.Windows.Forms.DataGridViewImageColumn();
            this.focuFile = new System.Windows.Forms.DataGridViewImageColumn();
            this.down_guid = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgv_complete = new System.Windows.Forms.DataGridView();
            this.com_checkbox = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.com_typeimage = new System.Windows.Forms.DataGridViewImageColumn();
            this.com_filename = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.com_time = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.com_transtype = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.com_opera = new System.Windows.Forms.DataGridViewImageColumn();
            this.bw_download = new System.ComponentModel.BackgroundWorker();
            this.bw_showlog = new System.ComponentModel.BackgroundWorker();
            this.dataGridViewCheckBoxColumn1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
            this.dataGridViewImageColumn2 = new System.Windows.Forms.DataGridViewImageColumn();
            this.dataGridViewCheckBoxColumn2 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dataGridViewImageColumn3 = new System.Windows.Forms.DataGridViewImageColumn();
            this.dataGridViewProgressColumn1 = new DataGridViewProgress.DataGridViewProgressColumn();
            this.dataGridViewImageColumn4 = new System.Windows.Forms.DataGridViewImageColumn();
            this.dataGridViewCheckBoxColumn3 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dataGridViewImageColumn5 = new System.Windows.Forms.DataGridViewImageColumn();
            this.dataGridViewProgressColumn2 = new DataGridViewProgress.DataGridViewProgressColumn();
            this.dataGridViewImageColumn6 = new System.Windows.Forms.DataGridViewImageColumn();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pb_close)).BeginInit();
            this.panel_content.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_upload)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_download)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_complete)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(1, 0);
            this.splitContainer1.Panel1.BackColor = System.Drawing.Color.FromArgb(0, 128, 255);
            this.splitContainer1.Panel2.Controls.Add(this.panel_content);
            this.splitContainer1.Size = new System.Drawing.Size(857, 506);
            this.splitContainer1.SplitterDistance = 34;
            // 
            // lblTitle
            // 
            this.lblTitle.Text = "传输列表";
            // 
            // pb_close
            // 
            this.pb_close.Location = new System.Drawing.Point(818, 8);
            // 
            // panel_content
            // 
            this.panel_content.AutoSize = true;
            this.panel_content.BackColor = System.Drawing.Color.FromArgb(248, 248, 248);
            this.panel_content.BackgroundImage = GalviRia.Properties.Resources.trans_upload_bg;
            this.panel_content.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel_content.Controls.Add(this.cb_complate);
            this.panel_content.Controls.Add(this.btnDelete);
            this.panel_content.Controls.Add(this.btnClearAll);
            this.panel_content.Controls.Add(this.btnAllCancle);
            this.panel_content.Controls.Add(this.lb_complete);
            this.panel_content.Controls.Add(this.lb_download);
            this.panel_content.Controls.Add(this.lb_upload);
            this.panel_content.Controls.Add(this.dgv_download);
            this.panel_content.Controls.Add(this.dgv_complete);
            this.panel_content.Controls.Add(this.dgv_upload);
            this.panel_content.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_content.Location = new System.Drawing.Point(0, 0);
            this.panel_content.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panel_content.Name = "panel_content";
            this.panel_content.Size = new System.Drawing.Size(857, 471);
            this.panel_content.TabIndex = 8;
            // 
            // cb_complate
            // 
            this.cb_complate.AutoSize = true;
            this.cb_complate.Location = new System.Drawing.Point(36, 118);
            this.cb_complate.Name = "cb_complate";
            this.cb_complate.Size = new System.Drawing.Size(15, 14);
            this.cb_complate.TabIndex = 13;
            this.toolTip1.SetToolTip(this.cb_complate, "全选");
            this.cb_complate.UseVisualStyleBackColor = true;
            this.cb_complate.Visible = false;
            this.cb_complate.CheckedChanged += new System.EventHandler(this.cb_complate_CheckedChanged);
            // 
            // btnDelete
            // 
            this.btnDelete.BackColor = System.Drawing.Color.White;
            this.btnDelete.BorderColor = System.Drawing.Color.FromArgb(235, 235, 235);
            this.btnDelete.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDelete.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(193, 206, 222);
            this.btnDelete.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(231, 244, 253);
            this.btnDelete.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(231, 244, 253);
            this.btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDelete.Font = new System.Drawing.Font("微软雅黑", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnDelete.ForeColor = System.Drawing.Color.FromArgb(90, 99, 120);
            this.btnDelete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDelete.InvalidTime = 2500;
            this.btnDelete.Location = new System.Drawing.Point(21, 68);
            this.btnDelete.Margin = new System.Windows.Forms.Padding(0);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.ShowBorder = true;
            this.btnDelete.Size = new System.Drawing.Size(80, 28);
            this.btnDelete.TabIndex = 11;
            this.btnDelete.Text = "删除";
            this.btnDelete.UseVisualStyleBackColor = false;
            this.btnDelete.TextChanged += new System.EventHandler(this.btnDelete_TextChanged);
            this.btnDelete.Click += new System.EventHandler(this.ll_delete_Click);
            // 
            // dgv_upload
            // 
            this.dgv_upload.AllowUserToAddRows = false;
            this.dgv_upload.AllowUserToDeleteRows = false;
            this.dgv_upload.AllowUserToResizeColumns = false;
            this.dgv_upload.AllowUserToResizeRows = false;
            this.dgv_upload.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgv_upload.BackgroundColor = System.Drawing.Color.FromArgb(247, 249, 253);
            this.dgv_upload.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgv_upload.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgv_upload.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("微软雅黑", 10.5F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.FromArgb(90, 99, 120);
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_upload.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgv_upload.ColumnHeadersHeight = 46;
            this.dgv_upload.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgv_upload.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.up_checkbox,
            this.up_typeimg,
            this.up_filename,
            this.up_progressbar,
            this.up_speed,
            this.up_opera,
            this.Location,
            this.FileID,
            this.guid});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("微软雅黑", 10.5F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.FromArgb(90, 99, 120);
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.FromArgb(90, 99, 120);
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv_upload.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgv_upload.EnableHeadersVisualStyles = false;
            this.dgv_upload.GridColor = System.Drawing.Color.FromArgb(232, 237, 243);
            this.dgv_upload.Location = new System.Drawing.Point(21, 100);
            this.dgv_upload.MinimumSize = new System.Drawing.Size(0, 300);
            this.dgv_upload.Name = "dgv_upload";
            this.dgv_upload.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("微软雅黑", 10.5F);
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_upload.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgv_upload.RowHeadersVisible = false;
            this.dgv_upload.RowHeadersWidth = 30;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.FromArgb(247, 249, 253);
            dataGridViewCellStyle4.Font = new System.Drawing.Font("微软雅黑", 11F);
            this.dgv_upload.RowsDefaultCellStyle = dataGridViewCellStyle4;
            this.dgv_upload.RowTemplate.Height = 36;
            this.dgv_upload.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dgv_upload.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgv_upload.ShowCellErrors = false;
            this.dgv_upload.ShowRowErrors = false;
            this.dgv_upload.Size = new System.Drawing.Size(817, 353);
            this.dgv_upload.TabIndex = 7;
            this.dgv_upload.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgv_upload_CellMouseClick);
            this.dgv_upload.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgv_upload_DataError);
            this.dgv_upload.Paint += new System.Windows.Forms.PaintEventHandler(this.dgv_upload_Paint);
            // 
            // up_checkbox
            // 
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("微软雅黑", 11F);
            dataGridViewCellStyle5.NullValue = false;
            this.up_checkbox.DefaultCellStyle = dataGridViewCellStyle5;
            this.up_checkbox.FillWeight = 76.14214F;
            this.up_checkbox.HeaderText = " ";
            this.up_checkbox.MinimumWidth = 6;
            this.up_checkbox.Name = "up_checkbox";
            this.up_checkbox.Width = 60;
            // 
            // up_typeimg
            // 
            this.up_typeimg.FillWeight = 80F;
            this.up_typeimg.HeaderText = " ";
            this.up_typeimg.MinimumWidth = 6;
            this.up_typeimg.Name = "up_typeimg";
            this.up_typeimg.Width = 60;
            // 
            // up_filename
            // 
            this.up_filename.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.up_filename.FillWeight = 17.26492F;
            this.up_filename.HeaderText = "文件名";
            this.up_filename.MinimumWidth = 6;
            this.up_filename.Name = "up_filename";
            this.up_filename.ReadOnly = true;
            this.up_filename.Width = 223;
            // 
            // up_progressbar
            // 
            this.up_progressbar.HeaderText = "进度";
            this.up_progressbar.MinimumWidth = 6;
            this.up_progressbar.Name = "up_progressbar";
            this.up_progressbar.ReadOnly = true;
            this.up_progressbar.Width = 125;
            // 
            // up_speed
            // 
            this.up_speed.FillWeight = 15.09993F;
            this.up_speed.HeaderText = "速度";
            this.up_speed.MinimumWidth = 6;
            this.up_speed.Name = "up_speed";
            this.up_speed.ReadOnly = true;
            this.up_speed.Width = 125;
            // 
            // up_opera
            // 
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle6.NullValue = resources.GetObject("dataGridViewCellStyle14.NullValue");
            this.up_opera.DefaultCellStyle = dataGridViewCellStyle6;
            this.up_opera.FillWeight = 16.18242F;
            this.up_opera.HeaderText = "操作";
            this.up_opera.MinimumWidth = 6;
            this.up_opera.Name = "up_opera";
            this.up_opera.Width = 125;
            // 
            // Location
            // 
            this.Location.FillWeight = 16.18242F;
            this.Location.HeaderText = "定位";
            this.Location.MinimumWidth = 6;
            this.Location.Name = "Location";
            this.Location.Width = 125;
            // 
            // FileID
            // 
            this.FileID.HeaderText = "FileID";
            this.FileID.MinimumWidth = 6;
            this.FileID.Name = "FileID";
            this.FileID.Visible = false;
            this.FileID.Width = 125;
            // 
            // guid
            // 
            this.guid.HeaderText = "";
            this.guid.MinimumWidth = 6;
            this.guid.Name = "guid";
            this.guid.Width = 125;
            // 
            // btnClearAll
            // 
            this.btnClearAll.BackColor = System.Drawing.Color.White;
            this.btnClearAll.BorderColor = System.Drawing.Color.FromArgb(235, 235, 235);
            this.btnClearAll.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnClearAll.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(193, 206, 222);
            this.btnClearAll.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(231, 244, 253);
            this.btnClearAll.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(231, 244, 253);
            this.btnClearAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClearAll.Font = new System.Drawing.Font("微软雅黑", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnClearAll.ForeColor = System.Drawing.Color.FromArgb(90, 99, 120);
            this.btnClearAll.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnClearAll.InvalidTime = 2500;
            this.btnClearAll.Location = new System.Drawing.Point(756, 68);
            this.btnClearAll.Margin = new System.Windows.Forms.Padding(0);
            this.btnClearAll.Name = "btnClearAll";
            this.btnClearAll.ShowBorder = true;
            this.btnClearAll.Size = new System.Drawing.Size(82, 28);
            this.btnClearAll.TabIndex = 12;
            this.btnClearAll.Text = "清除记录";
            this.btnClearAll.UseVisualStyleBackColor = false;
            this.btnClearAll.Visible = false;
            this.btnClearAll.Click += new System.EventHandler(this.ll_delete_Click);
            // 
            // btnAllCancle
            // 
            this.btnAllCancle.BackColor = System.Drawing.Color.White;
            this.btnAllCancle.BorderColor = System.Drawing.Color.FromArgb(235, 235, 235);
            this.btnAllCancle.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAllCancle.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(193, 206, 222);
            this.btnAllCancle.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(231, 244, 253);
            this.btnAllCancle.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(231, 244, 253);
            this.btnAllCancle.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAllCancle.Font = new System.Drawing.Font("微软雅黑", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnAllCancle.ForeColor = System.Drawing.Color.FromArgb(90, 99, 120);
            this.btnAllCancle.InvalidTime = 2500;
            this.btnAllCancle.Location = new System.Drawing.Point(757, 68);
            this.btnAllCancle.Margin = new System.Windows.Forms.Padding(0);
            this.btnAllCancle.Name = "btnAllCancle";
            this.btnAllCancle.ShowBorder = true;
            this.btnAllCancle.Size = new System.Drawing.Size(81, 28);
            this.btnAllCancle.TabIndex = 11;
            this.btnAllCancle.Text = "全部取消";
            this.btnAllCancle.UseVisualStyleBackColor = false;
            this.btnAllCancle.Click += new System.EventHandler(this.lbAllCancel_Click);
            // 
            // lb_complete
            // 
            this.lb_complete.AutoSize = true;
            this.lb_complete.BackColor = System.Drawing.Color.Transparent;
            this.lb_complete.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lb_complete.Font = new System.Drawing.Font("微软雅黑", 11F);
            this.lb_complete.ForeColor = System.Drawing.Color.FromArgb(90, 99, 120);
            this.lb_complete.Location = new System.Drawing.Point(224, 27);
            this.lb_complete.Name = "lb_complete";
            this.lb_complete.Size = new System.Drawing.Size(69, 20);
            this.lb_complete.TabIndex = 6;
            this.lb_complete.Text = "传输记录";
            this.lb_complete.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lb_complete.Click += new System.EventHandler(this.lb_complete_Click);
            // 
            // lb_download
            // 
            this.lb_download.BackColor = System.Drawing.Color.Transparent;
            this.lb_download.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lb_download.Font = new System.Drawing.Font("微软雅黑", 11F);
            this.lb_download.ForeColor = System.Drawing.Color.FromArgb(90, 99, 120);
            this.lb_download.Location = new System.Drawing.Point(118, 27);
            this.lb_download.Name = "lb_download";
            this.lb_download.Size = new System.Drawing.Size(89, 20);
            this.lb_download.TabIndex = 1;
            this.lb_download.Text = "下载 ";
            this.lb_download.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lb_download.Click += new System.EventHandler(this.lb_download_Click);
            // 
            // lb_upload
            // 
            this.lb_upload.BackColor = System.Drawing.Color.Transparent;
            this.lb_upload.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lb_upload.Font = new System.Drawing.Font("微软雅黑", 11F);
            this.lb_upload.ForeColor = System.Drawing.Color.FromArgb(90, 99, 120);
            this.lb_upload.Location = new System.Drawing.Point(24, 27);
            this.lb_upload.Name = "lb_upload";
            this.lb_upload.Size = new System.Drawing.Size(88, 27);
            this.lb_upload.TabIndex = 0;
            this.lb_upload.Text = "上传 ";
            this.lb_upload.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lb_upload.Click += new System.EventHandler(this.lb_upload_Click);
            // 
            // dgv_download
            // 
            this.dgv_download.AllowUserToAddRows = false;
            this.dgv_download.AllowUserToDeleteRows = false;
            this.dgv_download.AllowUserToResizeColumns = false;
            this.dgv_download.AllowUserToResizeRows = false;
            this.dgv_download.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.dgv_download.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgv_download.BackgroundColor = System.Drawing.Color.FromArgb(247, 249, 253);
            this.dgv_download.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgv_download.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgv_download.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle7.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle7.Font = new System.Drawing.Font("微软雅黑", 10.5F);
            dataGridViewCellStyle7.ForeColor = System.Drawing.Color.FromArgb(90, 99, 120);
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_download.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle7;
            this.dgv_download.ColumnHeadersHeight = 46;
            this.dgv_download.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgv_download.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.down_checkbox,
            this.down_typeimage,
            this.down_filename,
            this.down_progressbar,
            this.down_speed,
            this.down_opera,
            this.focuFile,
            this.down_guid,
            this.id});
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle8.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle8.Font = new System.Drawing.Font("微软雅黑", 10.5F);
            dataGridViewCellStyle8.ForeColor = System.Drawing.Color.FromArgb(90, 99, 120);
            dataGridViewCellStyle8.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle8.SelectionForeColor = System.Drawing.Color.FromArgb(90, 99, 120);
            dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv_download.DefaultCellStyle = dataGridViewCellStyle8;
            this.dgv_download.EnableHeadersVisualStyles = false;
            this.dgv_download.GridColor = System.Drawing.Color.FromArgb(232, 237, 243);
            this.dgv_download.Location = new System.Drawing.Point(21, 100);
            this.dgv_download.Margin = new System.Windows.Forms.Padding(0);
            this.dgv_download.Name = "dgv_download";
            this.dgv_download.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle9.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle9.Font = new System.Drawing.Font("微软雅黑", 10.5F);
            dataGridViewCellStyle9.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle9.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle9.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle9.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_download.RowHeadersDefaultCellStyle = dataGridViewCellStyle9;
            this.dgv_download.RowHeadersVisible = false;
            this.dgv_download.RowHeadersWidth = 30;
            dataGridViewCellStyle10.BackColor = System.Drawing.Color.FromArgb(247, 249, 253);
            dataGridViewCellStyle10.Font = new System.Drawing.Font("微软雅黑", 11F);
            this.dgv_download.RowsDefaultCellStyle = dataGridViewCellStyle10;
            this.dgv_download.RowTemplate.Height = 30;
            this.dgv_download.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dgv_download.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgv_download.Size = new System.Drawing.Size(817, 352);
            this.dgv_download.TabIndex = 8;
            this.dgv_download.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgv_download_CellMouseClick);
            this.dgv_download.Paint += new System.Windows.Forms.PaintEventHandler(this.dgv_down_Paint);
            // 
            // down_checkbox
            // 
            this.down_checkbox.FillWeight = 76.14214F;
            this.down_checkbox.HeaderText = " ";
            this.down_checkbox.MinimumWidth = 6;
            this.down_checkbox.Name = "down_checkbox";
            this.down_checkbox.Width = 60;
            // 
            // down_typeimage
            // 
            this.down_typeimage.FillWeight = 17.26492F;
            this.down_typeimage.HeaderText = " ";
            this.down_typeimage.MinimumWidth = 6;
            this.down_typeimage.Name = "down_typeimage";
            this.down_typeimage.Width = 60;
            // 
            // down_filename
            // 
            this.down_filename.HeaderText = "文件名";
            this.down_filename.MinimumWidth = 6;
            this.down_filename.Name = "down_filename";
            this.down_filename.Width = 223;
            // 
            // down_progressbar
            // 
            this.down_progressbar.HeaderText = "进度";
            this.down_progressbar.MinimumWidth = 6;
            this.down_progressbar.Name = "down_progressbar";
            this.down_progressbar.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.down_progressbar.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.down_progressbar.Width = 125;
            // 
            // down_speed
            // 
            this.down_speed.HeaderText = "速度";
            this.down_speed.MinimumWidth = 6;
            this.down_speed.Name = "down_speed";
            this.down_speed.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.down_speed.Width = 125;
            // 
            // down_opera
            // 
            dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle11.NullValue = resources.GetObject("dataGridViewCellStyle2.NullValue");
            this.down_opera.DefaultCellStyle = dataGridViewCellStyle11;
            this.down_opera.HeaderText = "操作";
            this.down_opera.MinimumWidth = 6;
            this.down_opera.Name = "down_opera";
            this.down_opera.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.down_opera.Width = 125;
            // 
            // focuFile
            // 
            this.focuFile.HeaderText = "定位";
            this.focuFile.MinimumWidth = 6;
            this.focuFile.Name = "focuFile";
            this.focuFile.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.focuFile.Width = 125;
            // 
            // down_guid
            // 
            this.down_guid.HeaderText = "Fileid";
            this.down_guid.Name = "down_guid";
            this.down_guid.Visible = false;
            this.down_guid.Width = 125;
            // 
            // id
            // 
            this.id.HeaderText = "id";
            this.id.MinimumWidth = 6;
            this.id.Name = "id";
            this.id.Width = 125;
            // 
            // dgv_complete
            // 
            this.dgv_complete.AllowUserToAddRows = false;
            this.dgv_complete.AllowUserToDeleteRows = false;
            this.dgv_complete.AllowUserToResizeColumns = false;
            this.dgv_complete.AllowUserToResizeRows = false;
            this.dgv_complete.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.dgv_complete.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgv_complete.BackgroundColor = System.Drawing.Color.FromArgb(247, 249, 253);
            this.dgv_complete.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgv_complete.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgv_complete.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle12.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle12.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle12.Font = new System.Drawing.Font("微软雅黑", 10.5F);
            dataGridViewCellStyle12.ForeColor = System.Drawing.Color.FromArgb(90, 99, 120);
            dataGridViewCellStyle12.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle12.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle12.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_complete.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle12;
            this.dgv_complete.ColumnHeadersHeight = 46;
            this.dgv_complete.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgv_complete.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.com_checkbox,
            this.com_typeimage,
            this.com_filename,
            this.com_time,
            this.com_transtype,
            this.com_opera});
            dataGridViewCellStyle13.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle13.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle13.Font = new System.Drawing.Font("微软雅黑", 10.5F);
            dataGridViewCellStyle13.ForeColor = System.Drawing.Color.FromArgb(90, 99, 120);
            dataGridViewCellStyle13.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle13.SelectionForeColor = System.Drawing.Color.FromArgb(90, 99, 120);
            dataGridViewCellStyle13.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv_complete.DefaultCellStyle = dataGridViewCellStyle13;
            this.dgv_complete.EnableHeadersVisualStyles = false;
            this.dgv_complete.GridColor = System.Drawing.Color.FromArgb(232, 237, 243);
            this.dgv_complete.Location = new System.Drawing.Point(21, 100);
            this.dgv_complete.Name = "dgv_complete";
            this.dgv_complete.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle14.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle14.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle14.Font = new System.Drawing.Font("微软雅黑", 10.5F);
            dataGridViewCellStyle14.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle14.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle14.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle14.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_complete.RowHeadersDefaultCellStyle = dataGridViewCellStyle14;
            this.dgv_complete.RowHeadersVisible = false;
            this.dgv_complete.RowHeadersWidth = 25;
            dataGridViewCellStyle15.BackColor = System.Drawing.Color.FromArgb(247, 249, 253);
            this.dgv_complete.RowsDefaultCellStyle = dataGridViewCellStyle15;
            this.dgv_complete.RowTemplate.Height = 30;
            this.dgv_complete.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dgv_complete.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgv_complete.Size = new System.Drawing.Size(817, 352);
            this.dgv_complete.TabIndex = 9;
            this.dgv_complete.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgv_complete_CellMouseClick);
            this.dgv_complete.Paint += new System.Windows.Forms.PaintEventHandler(this.dgv_complete_Paint);
            // 
            // com_checkbox
            // 
            this.com_checkbox.HeaderText = " ";
            this.com_checkbox.MinimumWidth = 6;
            this.com_checkbox.Name = "com_checkbox";
            this.com_checkbox.Width = 109;
            // 
            // com_typeimage
            // 
            this.com_typeimage.HeaderText = " ";
            this.com_typeimage.MinimumWidth = 6;
            this.com_typeimage.Name = "com_typeimage";
            this.com_typeimage.Width = 91;
            // 
            // com_filename
            // 
            this.com_filename.HeaderText = "文件名";
            this.com_filename.MinimumWidth = 6;
            this.com_filename.Name = "com_filename";
            this.com_filename.ReadOnly = true;
            this.com_filename.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.com_filename.Width = 110;
            // 
            // com_time
            // 
            this.com_time.HeaderText = "完成时间";
            this.com_time.MinimumWidth = 6;
            this.com_time.Name = "com_time";
            this.com_time.ReadOnly = true;
            this.com_time.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.com_time.Width = 110;
            // 
            // com_transtype
            // 
            dataGridViewCellStyle16.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.com_transtype.DefaultCellStyle = dataGridViewCellStyle16;
            this.com_transtype.HeaderText = "传输方式";
            this.com_transtype.MinimumWidth = 6;
            this.com_transtype.Name = "com_transtype";
            this.com_transtype.ReadOnly = true;
            this.com_transtype.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.com_transtype.Width = 110;
            // 
            // com_opera
            // 
            dataGridViewCellStyle17.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle17.NullValue = resources.GetObject("dataGridViewCellStyle8.NullValue");
            this.com_opera.DefaultCellStyle = dataGridViewCellStyle17;
            this.com_opera.HeaderText = "操作";
            this.com_opera.MinimumWidth = 6;
            this.com_opera.Name = "com_opera";
            this.com_opera.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.com_opera.Width = 150;
            // 
            // bw_showlog
            // 
            this.bw_showlog.WorkerReportsProgress = true;
            this.bw_showlog.WorkerSupportsCancellation = true;
            this.bw_showlog.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bw_showlog_DoWork);
            this.bw_showlog.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bw_showlog_ProgressChanged);
            // 
            // dataGridViewCheckBoxColumn1
            // 
            this.dataGridViewCheckBoxColumn1.HeaderText = " ";
            this.dataGridViewCheckBoxColumn1.MinimumWidth = 6;
            this.dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
            this.dataGridViewCheckBoxColumn1.Width = 25;
            // 
            // dataGridViewImageColumn1
            // 
            this.dataGridViewImageColumn1.HeaderText = " ";
            this.dataGridViewImageColumn1.MinimumWidth = 6;
            this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
            this.dataGridViewImageColumn1.Width = 60;
            // 
            // dataGridViewImageColumn2
            // 
            this.dataGridViewImageColumn2.HeaderText = "操作";
            this.dataGridViewImageColumn2.MinimumWidth = 6;
            this.dataGridViewImageColumn2.Name = "dataGridViewImageColumn2";
            this.dataGridViewImageColumn2.Width = 75;
            // 
            // dataGridViewCheckBoxColumn2
            // 
            this.dataGridViewCheckBoxColumn2.HeaderText = " ";
            this.dataGridViewCheckBoxColumn2.MinimumWidth = 6;
            this.dataGridViewCheckBoxColumn2.Name = "dataGridViewCheckBoxColumn2";
            this.dataGridViewCheckBoxColumn2.Width = 25;
            // 
            // dataGridViewImageColumn3
            // 
            this.dataGridViewImageColumn3.HeaderText = " ";
            this.dataGridViewImageColumn3.MinimumWidth = 6;
            this.dataGridViewImageColumn3.Name = "dataGridViewImageColumn3";
            this.dataGridViewImageColumn3.Width = 60;
            // 
            // dataGridViewProgressColumn1
            // 
            this.dataGridViewProgressColumn1.HeaderText = "进度";
            this.dataGridViewProgressColumn1.MinimumWidth = 6;
            this.dataGridViewProgressColumn1.Name = "dataGridViewProgressColumn1";
            this.dataGridViewProgressColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewProgressColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.dataGridViewProgressColumn1.Width = 150;
            // 
            // dataGridViewImageColumn4
            // 
            this.dataGridViewImageColumn4.HeaderText = "操作";
            this.dataGridViewImageColumn4.MinimumWidth = 6;
            this.dataGridViewImageColumn4.Name = "dataGridViewImageColumn4";
            this.dataGridViewImageColumn4.Width = 75;
            // 
            // dataGridViewCheckBoxColumn3
            // 
            this.dataGridViewCheckBoxColumn3.HeaderText = " ";
            this.dataGridViewCheckBoxColumn3.MinimumWidth = 6;
            this.dataGridViewCheckBoxColumn3.Name = "dataGridViewCheckBoxColumn3";
            this.dataGridViewCheckBoxColumn3.Width = 25;
            // 
            // dataGridViewImageColumn5
            // 
            this.dataGridViewImageColumn5.HeaderText = " ";
            this.dataGridViewImageColumn5.MinimumWidth = 6;
            this.dataGridViewImageColumn5.Name = "dataGridViewImageColumn5";
            this.dataGridViewImageColumn5.Width = 60;
            // 
            // dataGridViewProgressColumn2
            // 
            this.dataGridViewProgressColumn2.HeaderText = "进度";
            this.dataGridViewProgressColumn2.MinimumWidth = 6;
            this.dataGridViewProgressColumn2.Name = "dataGridViewProgressColumn2";
            this.dataGridViewProgressColumn2.Width = 150;
            // 
            // dataGridViewImageColumn6
            // 
            this.dataGridViewImageColumn6.HeaderText = "操作";
            this.dataGridViewImageColumn6.MinimumWidth = 6;
            this.dataGridViewImageColumn6.Name = "dataGridViewImageColumn6";
            this.dataGridViewImageColumn6.Width = 75;
            // 
            // FrmNewTransForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(859, 507);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "FrmNewTransForm";
            this.Padding = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.ShowIcon = true;
            this.ShowInTaskbar = true;
            this.Text = "传输列表";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NewTransForm_FormClosing);
            this.Load += new System.EventHandler(this.NewTransForm_Load);
            this.SizeChanged += new System.EventHandler(this.FrmNewTransForm_SizeChanged);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.NewTransForm_Paint);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pb_close)).EndInit();
            this.panel_content.ResumeLayout(false);
            this.panel_content.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_upload)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_download)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_complete)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel_content;
        private System.Windows.Forms.Label lb_upload;
        private System.Windows.Forms.Label lb_download;
        private System.Windows.Forms.Label lb_complete;
        private System.Windows.Forms.DataGridView dgv_upload;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
        private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn1;
        private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn2;
        private System.Windows.Forms.DataGridView dgv_complete;
        private System.Windows.Forms.DataGridView dgv_download;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn2;
        private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn3;
        private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn4;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn3;
        private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn5;
        private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn6;
        private DataGridViewProgress.DataGridViewProgressColumn dataGridViewProgressColumn1;
        private DataGridViewProgress.DataGridViewProgressColumn dataGridViewProgressColumn2;
        private GalviRia.UC.ExButton btnAllCancle;
        private GalviRia.UC.ExButton btnDelete;
        private GalviRia.UC.ExButton btnClearAll;
        private System.Windows.Forms.CheckBox cb_complate;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.DataGridViewCheckBoxColumn com_checkbox;
        private System.Windows.Forms.DataGridViewImageColumn com_typeimage;
        private System.Windows.Forms.DataGridViewTextBoxColumn com_filename;
        private System.Windows.Forms.DataGridViewTextBoxColumn com_time;
        private System.Windows.Forms.DataGridViewTextBoxColumn com_transtype;
        private System.Windows.Forms.DataGridViewImageColumn com_opera;
        private System.Windows.Forms.DataGridViewCheckBoxColumn up_checkbox;
        private System.Windows.Forms.DataGridViewImageColumn up_typeimg;
        private System.Windows.Forms.DataGridViewTextBoxColumn up_filename;
        private DataGridViewProgress.DataGridViewProgressColumn up_progressbar;
        private System.Windows.Forms.DataGridViewTextBoxColumn up_speed;
        private System.Windows.Forms.DataGridViewImageColumn up_opera;
        private System.Windows.Forms.DataGridViewImageColumn Location;
        private System.Windows.Forms.DataGridViewTextBoxColumn FileID;
        private System.Windows.Forms.DataGridViewTextBoxColumn guid;
        private System.Windows.Forms.DataGridViewCheckBoxColumn down_checkbox;
        private System.Windows.Forms.DataGridViewImageColumn down_typeimage;
        private System.Windows.Forms.DataGridViewTextBoxColumn down_filename;
        private DataGridViewProgress.DataGridViewProgressColumn down_progressbar;
        private System.Windows.Forms.DataGridViewTextBoxColumn down_speed;
        private System.Windows.Forms.DataGridViewImageColumn down_opera;
        private System.Windows.Forms.DataGridViewImageColumn focuFile;
        private System.Windows.Forms.DataGridViewTextBoxColumn down_guid;
        private System.Windows.Forms.DataGridViewTextBoxColumn id;
    }
}
