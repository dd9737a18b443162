/*
 * Shows a borderless update prompt whose postpone limit comes from a count given by the caller. On
 * load it fills the version caption and release notes from a server query, and from the fourth
 * prompt on it hides both ways to dismiss the dialog. Updating now first asks for confirmation
 * when files are being edited or transfers are running. It then tears down the embedded browser,
 * removes the tray icon, starts the updater with elevation and ends the process.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using GalviRia.Common;
using Newtonsoft.Json;
using System.Net.Http;
using GalviRia.Common.RequestArgs.outputArgs;

namespace GalviRia.Forms
{
    /// <summary>
    /// 强制更新提示
    /// </summary>
    public class FrmUpdateTips : Form
    {
        private Panel panel1;
        private Label label1;
        private Label label2;
        private PictureBox pictureBox1;
        private Label label3;
        private RichTextBox tb_content;
        private PictureBox Update_Close;
        private Button btn_little;
        private Button btn_updatenow;

        /// <summary>
        /// Read only by the load handler, so setting it after the form has loaded does not change
        /// which buttons are shown.
        /// </summary>
        public int ClickCount { get; set; }

        private IContainer components = null;

        /// <summary>
        /// count drives the postpone limit in the load handler: at 4 or more, updating is the only
        /// way out of the dialog.
        /// </summary>
        public FrmUpdateTips(int count)
        {
            ClickCount = count;
            InitializeComponent();
        }

        private void FrmUpdateTips_Load(object sender, EventArgs e)
        {
            try
            {
                if (this.ClickCount > 0)
                {
                    // Remaining postpones out of four; count 1 shows "(3)". Count 0 keeps the
                    // plain caption, and at 4 the difference is 0 and the button is hidden below.
                    int dd = 4 - this.ClickCount;
                    if (dd != 0)
                        btn_little.Text = "稍后更新(" + dd + ")";
                }
                // When the reply carries no data, the designer's placeholder caption and the empty
                // content box stay as they are.
                SelectVersionOutputArgs sv = ServerOperation.GetSystemUpdateVersion(null);
                if (sv.data != null)
                {
                    tb_content.Text = sv.data.descr;
                    label2.Text = "星河智慧云-新版本(v" + sv.data.version + ")";

                }
                // Reached only if nothing above threw. From count 4 on, neither postpone nor close
                // is offered.
                if (ClickCount >= 4)
                {
                    btn_little.Visible = false;
                    Update_Close.Visible = false;
                }
            }
            catch (Exception)
            {
                // Any exception here ends the handler quietly, and the form still opens with
                // whatever was set before the throw.
                return;
            }

        }

        private void btn_updatenow_Click(object sender, EventArgs e)
        {
            try
            {
                // Declining either confirmation returns early, but the finally block still closes
                // the dialog, so declining dismisses it without updating.
                if (model.fileinfo.FilePreview.ModifyFileLifeDic.Count > 0 || model.fileinfo.FilePreview.ModifyFileLifeDicToPersion.Count > 0)
                {
                    if (!FrmAlert.ShowConfirm(this, "有正在编辑或正在保存中的文件，是否继续退出？"))
                        return;
                }
                // Transfer activity is read from the main form's single instance; a nonzero upload
                // or download count triggers the second confirmation.
                if (FrmMain.GetInstance().UploadCount > 0 || FrmMain.GetInstance().DownloadCount > 0)
                {
                    if (!FrmAlert.ShowConfirm(this, "传输列表有任务正在上传或下载，退出智慧云，传输任务将停止，是否继续退出？"))
                        return;
                }
                // Browser teardown must come before StartUpdate. Environment.Exit ends the process
                // without running this method's finally block or the form closing events.
                FrmMain.GetInstance().cw.DestoryChrome(null, 0);
                // If starting the updater throws, the empty catch swallows it and finally closes
                // the dialog, with the tray icon already disposed by then.
                StartUpdate();
            }
            catch (Exception)
            {
            }
            finally
            {
                this.Close();
            }

        }

        private void StartUpdate()
        {
            // Dispose the tray icon first. A process ended by Environment.Exit otherwise leaves
            // its notification icon behind until the mouse passes over it.
            FrmMain.GetInstance().icon.Dispose();
            ProcessStartInfo processStartInfo = new ProcessStartInfo();
            // The updater executable is expected in the application's base directory, which also
            // serves as its working directory.
            processStartInfo.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PririVioUpdate.exe");
            processStartInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // Shell execution must be on for the runas verb to raise the elevation prompt.
            processStartInfo.UseShellExecute = true;
            processStartInfo.CreateNoWindow = false;
            processStartInfo.Verb = "runas";
            Process.Start(processStartInfo);
            // Ends the process at once, so on success the caller's Close in finally never runs.
            System.Environment.Exit(0);
        }

        /// <summary>
        /// Postponing closes the dialog without changing ClickCount.
        /// </summary>
        private void btn_little_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void Update_Close_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btn_little_MouseMove(object sender, MouseEventArgs e)
        {
            btn_little.ForeColor = Color.FromArgb(59, 125, 231);
            btn_little.BackColor = Color.FromArgb(232, 242, 254);
        }

        /// <summary>
        /// Restores a darker grey than the designer's starting colour, so after the first hover the
        /// text stays in this shade.
        /// </summary>
        private void btn_little_MouseLeave(object sender, EventArgs e)
        {
            btn_little.ForeColor = Color.FromArgb(90, 99, 120);
            btn_little.BackColor = Color.White;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a 546 by 435 borderless, screen-centred layout with a header panel docked on top
        /// that holds the title and the close icon. It also wires the Load handler, so the version
        /// query runs when the form is first shown.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FrmUpdateTips));
            this.panel1 = new Panel();
            this.Update_Close = new PictureBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.pictureBox1 = new PictureBox();
            this.label3 = new Label();
            this.tb_content = new RichTextBox();
            this.btn_little = new Button();
            this.btn_updatenow = new Button();
            this.panel1.SuspendLayout();
            ((ISupportInitialize)(this.Update_Close)).BeginInit();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.FromArgb(240, 242, 245);
            this.panel1.Controls.Add(this.Update_Close);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(546, 51);
            this.panel1.TabIndex = 0;
            // 
            // Update_Close
            // 
            this.Update_Close.Cursor = Cursors.Hand;
            this.Update_Close.Image = Properties.Resources.closeA;
            this.Update_Close.Location = new Point(503, 9);
            this.Update_Close.Name = "Update_Close";
            this.Update_Close.Size = new Size(33, 33);
            this.Update_Close.SizeMode = PictureBoxSizeMode.StretchImage;
            this.Update_Close.TabIndex = 8;
            this.Update_Close.TabStop = false;
            this.Update_Close.Click += new EventHandler(this.Update_Close_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("微软雅黑", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new Point(17, 15);
            this.label1.Name = "label1";
            this.label1.Size = new Size(88, 25);
            this.label1.TabIndex = 0;
            this.label1.Text = "更新提醒";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("微软雅黑", 15.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.label2.Location = new Point(63, 85);
            this.label2.Name = "label2";
            this.label2.Size = new Size(271, 28);
            this.label2.TabIndex = 1;
            this.label2.Text = "星河智慧云-新版本(V1.2.0)";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Properties.Resources.App;
            this.pictureBox1.Location = new Point(21, 87);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(38, 38);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label3.Location = new Point(17, 149);
            this.label3.Name = "label3";
            this.label3.Size = new Size(90, 21);
            this.label3.TabIndex = 3;
            this.label3.Text = "更新内容：";
            // 
            // tb_content
            // 
            this.tb_content.BackColor = Color.White;
            this.tb_content.BorderStyle = BorderStyle.FixedSingle;
            this.tb_content.Font = new Font("微软雅黑", 11F);
            this.tb_content.ForeColor = Color.DimGray;
            this.tb_content.Location = new Point(21, 173);
            this.tb_content.Name = "tb_content";
            this.tb_content.ReadOnly = true;
            this.tb_content.ScrollBars = RichTextBoxScrollBars.Vertical;
            this.tb_content.Size = new Size(513, 195);
            this.tb_content.TabIndex = 21;
            this.tb_content.Text = "";
            // 
            // btn_little
            // 
            this.btn_little.Font = new Font("微软雅黑", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.btn_little.ForeColor = Color.FromArgb(64, 64, 64);
            this.btn_little.Location = new Point(327, 395);
            this.btn_little.Name = "btn_little";
            this.btn_little.Size = new Size(98, 30);
            this.btn_little.TabIndex = 24;
            this.btn_little.Text = "稍后更新";
            this.btn_little.UseVisualStyleBackColor = true;
            this.btn_little.Click += new EventHandler(this.btn_little_Click);
            this.btn_little.MouseLeave += new EventHandler(this.btn_little_MouseLeave);
            this.btn_little.MouseMove += new MouseEventHandler(this.btn_little_MouseMove);
            // 
            // btn_updatenow
            // 
            this.btn_updatenow.BackColor = Color.FromArgb(0, 97, 169);
            this.btn_updatenow.Font = new Font("微软雅黑", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.btn_updatenow.ForeColor = Color.White;
            this.btn_updatenow.Location = new Point(431, 394);
            this.btn_updatenow.Name = "btn_updatenow";
            this.btn_updatenow.Size = new Size(98, 32);
            this.btn_updatenow.TabIndex = 25;
            this.btn_updatenow.Text = "立即更新";
            this.btn_updatenow.UseVisualStyleBackColor = false;
            this.btn_updatenow.Click += new EventHandler(this.btn_updatenow_Click);
            // 
            // FrmUpdateTips
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(546, 435);
            this.Controls.Add(this.btn_updatenow);
            this.Controls.Add(this.btn_little);
            this.Controls.Add(this.tb_content);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmUpdateTips";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "更新提醒";
            this.Load += new EventHandler(this.FrmUpdateTips_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((ISupportInitialize)(this.Update_Close)).EndInit();
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
