namespace PririVio
{
    partial class UpdateProessBar
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateProessBar));
            this.UpdateprogressBar = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.LabMessage = new System.Windows.Forms.Label();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.Update_Min = new System.Windows.Forms.PictureBox();
            this.Update_Close = new System.Windows.Forms.PictureBox();
            this.LogPicture = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.Update_Min)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Update_Close)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LogPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // UpdateprogressBar
            // 
            this.UpdateprogressBar.Location = new System.Drawing.Point(19, 92);
            this.UpdateprogressBar.Name = "UpdateprogressBar";
            this.UpdateprogressBar.Size = new System.Drawing.Size(405, 12);
            this.UpdateprogressBar.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("幼圆", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(427, 91);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(17, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "0%";
            // 
            // LabMessage
            // 
            this.LabMessage.AutoSize = true;
            this.LabMessage.Font = new System.Drawing.Font("幼圆", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.LabMessage.Location = new System.Drawing.Point(18, 117);
            this.LabMessage.Name = "LabMessage";
            this.LabMessage.Size = new System.Drawing.Size(41, 12);
            this.LabMessage.TabIndex = 2;
            this.LabMessage.Text = "初始化";
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "智慧云升级程序";
            this.notifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
            // 
            // backgroundWorker
            // 
            this.backgroundWorker.WorkerReportsProgress = true;
            this.backgroundWorker.WorkerSupportsCancellation = true;
            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
            this.backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker_ProgressChanged);
            this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
            // 
            // Update_Min
            // 
            this.Update_Min.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Update_Min.Image = global::PririVio.Properties.Resources.minA;
            this.Update_Min.Location = new System.Drawing.Point(429, 8);
            this.Update_Min.Name = "Update_Min";
            this.Update_Min.Size = new System.Drawing.Size(24, 24);
            this.Update_Min.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.Update_Min.TabIndex = 8;
            this.Update_Min.TabStop = false;
            this.Update_Min.Click += new System.EventHandler(this.Update_Min_Click);
            // 
            // Update_Close
            // 
            this.Update_Close.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Update_Close.Image = global::PririVio.Properties.Resources.closeA;
            this.Update_Close.Location = new System.Drawing.Point(399, 8);
            this.Update_Close.Name = "Update_Close";
            this.Update_Close.Size = new System.Drawing.Size(24, 24);
            this.Update_Close.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.Update_Close.TabIndex = 7;
            this.Update_Close.TabStop = false;
            this.Update_Close.Visible = false;
            this.Update_Close.Click += new System.EventHandler(this.Update_Close_Click);
            // 
            // LogPicture
            // 
            this.LogPicture.Image = global::PririVio.Properties.Resources.updatelogo;
            this.LogPicture.Location = new System.Drawing.Point(14, 47);
            this.LogPicture.Name = "LogPicture";
            this.LogPicture.Size = new System.Drawing.Size(199, 31);
            this.LogPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.LogPicture.TabIndex = 3;
            this.LogPicture.TabStop = false;
            // 
            // UpdateProessBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(463, 148);
            this.Controls.Add(this.Update_Min);
            this.Controls.Add(this.Update_Close);
            this.Controls.Add(this.LogPicture);
            this.Controls.Add(this.LabMessage);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.UpdateprogressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "UpdateProessBar";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "智慧云升级程序";
            this.Load += new System.EventHandler(this.UpdateProessBar_Load);
            ((System.ComponentModel.ISupportInitialize)(this.Update_Min)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Update_Close)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LogPicture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ProgressBar UpdateprogressBar;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label LabMessage;
        private System.Windows.Forms.PictureBox LogPicture;
        private System.Windows.Forms.PictureBox Update_Close;
        private System.Windows.Forms.PictureBox Update_Min;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.ComponentModel.BackgroundWorker backgroundWorker;
    }
}
