/*
 * Shows a borderless progress dialog. Callers set Lbl1Text and Progress, and assign CancelUpload,
 * MultiPartUpload and CancelDownload before the user can press cancel. A custom-painted
 * MyProgressBar sits inside the designer's progressBar1 at the same size and draws the blue fill
 * in its place.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GalviRia.Module.filetrans;

namespace GalviRia.Forms
{
    public class FrmProgress : Form
    {
        public Action CancelDownload;

        public Action<MultiPartUpload> CancelUpload;
        public MultiPartUpload MultiPartUpload;

        /// <summary>
        ///     必需的设计器变量。
        /// </summary>
        private IContainer components = null;

        private readonly MyProgressBar myProgressBar = new MyProgressBar();
        private Label label1;
        private Button btnCancel;
        private ProgressBar progressBar1;

        public string Lbl1Text
        {
            set { label1.Text = value; }
        }

        public FrmProgress()
        {
            InitializeComponent();
            ShowInTaskbar = false;
            render();
        }

        /// <summary>
        /// Reads and writes the overlay bar, whose range render sets to 0-100; ProgressBar.Value
        /// throws ArgumentOutOfRangeException outside that range.
        /// </summary>
        public int Progress
        {
            get { return myProgressBar.Value; }
            set { myProgressBar.Value = value; }
        }

        private void render()
        {
            btnCancel.ForeColor = Color.FromArgb(1, 255, 255, 255);
            btnCancel.BackColor = Color.FromArgb(0x00, 0x61, 0xA9);

            // Parenting the overlay to progressBar1 and giving it the same width and height makes
            // it cover that bar exactly.
            myProgressBar.Parent = progressBar1;
            myProgressBar.Minimum = 0;
            myProgressBar.Maximum = 100;
            myProgressBar.Width = progressBar1.Width;
            myProgressBar.Height = progressBar1.Height;
        }


        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Both callbacks run in order, upload first with the stored MultiPartUpload, so each
            // must be assigned or the click throws NullReferenceException.
            CancelUpload(MultiPartUpload);
            CancelDownload();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        ///     设计器支持所需的方法 - 不要
        ///     使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            label1 = new Label();
            btnCancel = new Button();
            progressBar1 = new ProgressBar();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("微软雅黑", 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            label1.Location = new Point(20, 19);
            label1.Name = "label1";
            label1.Size = new Size(209, 23);
            label1.TabIndex = 1;
            label1.Text = "正在上传新版本，请稍后...";
            // 
            // btnCancel
            // 
            btnCancel.Font = new Font("微软雅黑", 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            btnCancel.ForeColor = Color.White;
            btnCancel.Location = new Point(535, 49);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(84, 36);
            btnCancel.TabIndex = 2;
            btnCancel.Text = "取消";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += btnCancel_Click;
            // 
            // progressBar1
            // 
            progressBar1.Location = new Point(20, 60);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new Size(480, 16);
            progressBar1.TabIndex = 4;
            // 
            // FrmProgress
            // 
            AutoScaleDimensions = new SizeF(8F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(640, 108);
            Controls.Add(progressBar1);
            Controls.Add(btnCancel);
            Controls.Add(label1);
            FormBorderStyle = FormBorderStyle.None;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FrmProgress";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "进度";
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion

        public class MyProgressBar : ProgressBar
        {
            public MyProgressBar()
            {
                SetStyle(ControlStyles.UserPaint, true);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                SolidBrush blueBrush;
                var rec = new Rectangle(0, 0, Width, Height);

                rec.Height = rec.Height -4;
                // The fill width is the value's share of the full width, minus a 2-pixel inset on
                // each side. For Width 480, Value 50 and Maximum 100 this gives 240 - 4 = 236,
                // drawn from (2, 2) with height Height - 4.
                rec.Width = (int)(rec.Width * ((double)Value / Maximum)) - 4;
                blueBrush = new SolidBrush(Color.FromArgb(0x00, 0x61, 0xA9));
                e.Graphics.FillRectangle(blueBrush, 2, 2, rec.Width, rec.Height);
           }
        }
    }
}
