/*
 * Shows a borderless modal message box for info, warning, error and confirmation prompts, with a
 * title bar that can be dragged and an icon chosen by message type. Static entry points store the
 * type and text in the shared static fields MsgType and MsgTxt, build a dialog, and pass it
 * through AddOwnedFormToDialog or a ShowMsg overload, which set the icon and text before
 * ShowDialog blocks. The OK and Cancel handlers, and the Enter and Escape keys, write the static
 * returnValue and close the form. The confirm methods read that value once ShowDialog returns.
 * Because this state is static, one dialog's settings must be made and read before the next dialog
 * starts.
 */
using GalviRia.Common;
using GalviRia.UC;
using System;
using System.Drawing;
using System.Windows.Forms;
using GalviRia.Properties;

namespace GalviRia.Forms
{
	/// <summary>
	/// alert 的摘要说明。
	/// </summary>
	public class FrmAlert : Form
	{
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private Label lb_title;
		private Panel panel_title;
		private Panel panel1;
		private PictureBox pictureBox1;
		private Label label1;
		public ImageList imageList1;
		public CheckBox cbx_notshow;
        private ExButton bt_cancel;
        private ExButton bt_ok;
        /// <summary>
        /// Set to "true" only by ShowOperaConfirm, when the "not show again" box is ticked as the
        /// dialog closes. After that it stays "true" for this instance.
        /// </summary>
        public string hidewarning = "false";

        public FrmAlert()
        {
            // Double buffering with redraw on resize keeps the hand-drawn border from
            // FrmAlert_Paint from flickering.
            this.SetStyle(
          ControlStyles.ResizeRedraw |
          ControlStyles.AllPaintingInWmPaint |
          ControlStyles.OptimizedDoubleBuffer, true);//双缓冲模式
            InitializeComponent();
            // Runs after InitializeComponent because it walks the controls that method creates.
            GalviRia.Common.FormFontSet.SetFont(this.Controls);
        }

		private void Alert_Load(object sender, System.EventArgs e)
		{
			// The "not show again" check box stays visible only for types outside these four, such
			// as "operaconfirm" set by ShowOperaConfirm. Load runs inside ShowDialog, so MsgType
			// must be set before the dialog is shown.
			if(MsgType=="confirm" || MsgType=="info" || MsgType=="error" || MsgType=="war")
			{
				cbx_notshow.Hide();
			}
		}

		private void bt_ok_Click(object sender, System.EventArgs e)
		{
			// returnValue is static and is read by the caller after ShowDialog returns. It is not
			// reset before a dialog is shown, so it holds the last value written.
			returnValue=true;
            this.TopMost = false;
            this.Close();
		}

		private void bt_cancel_Click(object sender, System.EventArgs e)
		{
			returnValue=false;
            this.TopMost = false;
            this.Close();
		}
		#region 取代原有的Alert函数

		#region 以模式对话框方式显示系统提示信息，用户点击确定按钮，返回true;点击取消按钮，返回false
        /// <summary>   
        /// 以模式对话框方式显示系统提示信息，用户点击确定按钮，返回true;点击取消按钮，返回false   
        /// </summary>   
        /// <param name="form">被显示的Modal窗口的父窗口</param>   
        /// <param name="msg">提示信息</param>   
        public static bool ShowConfirm(Form form, string msg)
		{
			MsgType="confirm";
			MsgTxt=msg; 
			ShowMsg(form,true);
			return returnValue;
		}
        public static bool ShowConfirm2(Form form, string msg)
        {
            MsgType = "confirm";
            MsgTxt = msg;
            ShowMsg(form, true);
            return returnValue;
        }
        public string lb_titlestr { get; set; }
        public string bt_okstr { get; set; }
        public string bt_cancelstr { get; set; }

        /// <summary>
        /// Shows this instance, so lb_titlestr, bt_okstr and bt_cancelstr must be set first.
        /// AutoSize lets the buttons grow to fit the custom texts. MsgType "info" hides the check
        /// box in Alert_Load.
        /// </summary>
        public bool ShowOpreaAgain(Form form, string msg)
        {
            MsgType = "info";
            lb_title.Text = lb_titlestr;
            bt_ok.Text = bt_okstr;
            bt_ok.AutoSize = true;
            bt_cancel.Text = bt_cancelstr;
            bt_cancel.AutoSize = true;
            MsgTxt = msg;
            ShowMsgUpdate(form, true);
            return returnValue;
        }
		#endregion

		#region 以模式对话框方式显示系统提示信息
		/// <summary>   
		/// 以模式对话框方式显示系统提示信息，提示信息类型为Information   
		/// </summary>   
		/// <param name="form">被显示的Modal窗口的父窗口</param>   
		/// <param name="msg">提示信息</param>   
		public static void ShowInfo(Form form, string msg)
		{
			MsgType="info";
			MsgTxt=msg; 
			ShowMsg(form,false);
		}

		/// <summary>   
		/// 以模式对话框方式显示系统提示信息，提示信息类型为Error   
		/// </summary>   
		/// <param name="form">被显示的Modal窗口的父窗口</param>   
		/// <param name="msg">提示信息</param>   
		public static void ShowError(Form form, string msg)
		{
			MsgType="error";
			MsgTxt=msg; 
			ShowMsg(form,false);
		}

		public static void ShowError(string msg,string title)
		{
			MsgType="error";
			MsgTxt=msg;
			ShowMsg(false,title);
		}
		/// <summary>   
		/// 以模式对话框方式显示系统提示信息，提示信息类型为Warning   
		/// </summary>   
		/// <param name="form">被显示的Modal窗口的父窗口</param>   
		/// <param name="msg">提示信息</param>   
		public static void ShowWarning(Form form, string msg)
		{
			MsgType="war";
			MsgTxt=msg; 
			ShowMsg(form,false);
		}
		/// <summary>   
		/// 以模式对话框方式显示系统提示信息，提示信息类型为Warning   
		/// </summary>   
		/// <param name="msg">提示信息</param>   
		/// <param name="title">标题</param>   
		public static void ShowWarning(string msg,string title)
		{
			MsgType="war";
			MsgTxt=msg; 
			ShowMsg(false,title);
		}
		/// <summary>   
		/// 以模式对话框方式显示系统确定操作信息   
		/// </summary>   
		/// <param name="msg">提示信息</param>   
		public bool ShowOperaConfirm(string msg)
		{
			// "operaconfirm" keeps the check box visible and picks the confirm icon. The box is
			// read after ShowWinMsg returns, which is after the modal dialog has closed.
			MsgType="operaconfirm";
			MsgTxt=msg; 
			ShowWinMsg(true);
            if (this.cbx_notshow.Checked)
            {
                hidewarning = "true";
            }
			return returnValue;         
		}
		#endregion
		public static void ShowMsg(Form from,bool ishow)
		{   
			FrmAlert alert = new FrmAlert();
			from.AddOwnedForm(alert);
			FrmAlert.AddOwnedFormToDialog(from, alert, ishow);
		}
        /// <summary>
        /// When called off the UI thread, it calls itself again through form.Invoke, so the dialog
        /// is built and shown on the owner's thread and Invoke waits until it closes. Exceptions
        /// raised while setting up or showing the dialog are caught and ignored here.
        /// </summary>
        static void AddOwnedFormToDialog(Form form, FrmAlert alert, bool ishow)
        {
            try
            {
                if (form.InvokeRequired)
                {
                    form.Invoke(new MethodInvoker(() => { AddOwnedFormToDialog(form, alert, ishow); }));
                }
                else
                {
                    // With no Cancel button, OK is centred in panel1; see SetOKLocation.
                    if (!ishow)
                    {
                        alert.bt_cancel.Hide();
                        SetOKLocation(alert.bt_ok, alert.panel1, false);
                    }

                    if (MsgType.Equals("info"))
                    {
                        alert.pictureBox1.Image = GalviRia.Properties.Resources.info25;
                    }
                    else if (MsgType.Equals("war"))
                    {
                        alert.bt_ok.Text = "关闭";
                        alert.pictureBox1.Image = GalviRia.Properties.Resources.war25;
                    }
                    else if (MsgType.Equals("error"))
                    {
                         alert.pictureBox1.Image = GalviRia.Properties.Resources.error25;
                    }
                    else if (MsgType.Equals("confirm") || MsgType.Equals("operaconfirm"))
                    {
                        alert.pictureBox1.Image = GalviRia.Properties.Resources.confirm25;
                    }
                    
                    alert.label1.Text = MsgTxt;
                    alert.BringToFront();
                    alert.TopMost = true;
                    alert.ShowDialog();
                }
            }
            catch { }
        }
        public void ShowMsgUpdate(Form from,bool ishow)
        {
            from.AddOwnedForm(this);
            FrmAlert.AddOwnedFormToDialog(from, this, ishow);
        }

		/// <summary>
		/// Unlike the Form overload, this creates an unowned dialog, does no thread marshalling,
		/// and writes the given title into lb_title.
		/// </summary>
		public static void ShowMsg(bool ishow,string title)
		{   
			FrmAlert alert = new FrmAlert();
			if(!ishow)
			{
				alert.bt_cancel.Hide();
				SetOKLocation(alert.bt_ok,alert.panel1,false);
			}

			if(MsgType.Equals("info"))
			{
				alert.pictureBox1.Image = GalviRia.Properties.Resources.info25;
			}
			else if(MsgType.Equals("war"))
			{
				alert.bt_ok.Text="关闭";
				alert.pictureBox1.Image = GalviRia.Properties.Resources.war25;
			}
			else if(MsgType.Equals("error"))
			{
				alert.pictureBox1.Image = GalviRia.Properties.Resources.error25;
			}
			else if(MsgType.Equals("confirm") || MsgType.Equals("operaconfirm"))
			{
				alert.pictureBox1.Image = GalviRia.Properties.Resources.confirm25;
			}
			alert.lb_title.Text=title;
			alert.label1.Text=MsgTxt;
            alert.BringToFront();
            alert.TopMost = true;
			alert.ShowDialog();
		}
		/// <summary>
		/// Shows this instance rather than a new one, with a fixed title. Because of that, state on
		/// the instance, such as cbx_notshow's Checked value, can still be read after ShowDialog
		/// returns.
		/// </summary>
		public void ShowWinMsg(bool ishow)
		{
			if(!ishow)
			{
				this.bt_cancel.Hide();
				SetOKLocation(this.bt_ok,this.panel1,false);
			}

			if(MsgType.Equals("info"))
			{
				this.pictureBox1.Image = GalviRia.Properties.Resources.info25;
			}
			else if(MsgType.Equals("war"))
			{
				this.bt_ok.Text="关闭";
				this.pictureBox1.Image = GalviRia.Properties.Resources.war25;
			}
			else if(MsgType.Equals("error"))
			{
				this.pictureBox1.Image = GalviRia.Properties.Resources.error25;
			}
			else if(MsgType.Equals("confirm") || MsgType.Equals("operaconfirm"))
			{
				this.pictureBox1.Image = GalviRia.Properties.Resources.confirm25;
			}
			this.lb_title.Text="示例平台";
			this.label1.Text=MsgTxt;
            this.BringToFront();
            this.TopMost = true;
			this.ShowDialog();
		}
		#endregion

		#region Form窗口拖动
		/// <summary>
		/// The offset is the cursor position inside panel_title. MouseMove subtracts it from the
		/// screen cursor position, so the grabbed point stays under the cursor while the form
		/// moves.
		/// </summary>
		private void panel_title_MouseDown(object sender, MouseEventArgs e)
		{
            if (e.Button == MouseButtons.Left)
            {
                this.canMove = true;
                this.mouseOffset.X = e.X;
                this.mouseOffset.Y = e.Y;
            }
		}

		private void panel_title_MouseUp(object sender, MouseEventArgs e)
		{
            if (e.Button == MouseButtons.Left)
            {
                this.canMove = false;
            }
		}

		private void panel_title_MouseMove(object sender, MouseEventArgs e)
		{
            if (this.canMove)
            {
                Top = Control.MousePosition.Y - this.mouseOffset.Y;
                Left = Control.MousePosition.X - this.mouseOffset.X;
            }
		}

		#endregion
	
		/// <summary>
		/// Wired to KeyUp; KeyPreview lets the form see keys before its controls do. If nosort is
		/// set, one Enter release is ignored and the flag is cleared, so the next Enter confirms
		/// again.
		/// </summary>
		private void Alert_EnterDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode==Keys.Return)//ACTIVE在取消按钮上时认为取消
			{
				if(this.ActiveControl==bt_cancel)
				{
					this.bt_cancel_Click(sender,e);
				}
				else
				{
					if(!nosort)
					{
						this.bt_ok_Click(sender,e);
					}
					nosort=false;
				}
			}
		}

		/// <summary>
		/// Wired to KeyDown. Escape answers false through the Cancel handler, even when the Cancel
		/// button is hidden.
		/// </summary>
		private void Alert_EscDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode==Keys.Escape)//esc
			{
				this.bt_cancel_Click(sender,e);
			}
		}
		#region 窗体边框线
        private void FrmAlert_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            Color _baseColor = Color.FromArgb(200, 200, 200);
            // With FormBorderStyle None the form draws its own 1-pixel grey outline. The form's
            // Padding of 1 on the left, right and bottom keeps the docked panels off that line.
            BaseDraw.DrawBorder(e, this.ClientRectangle, _baseColor, 1);
        }

		#endregion
        private static bool returnValue = false;
        /// <summary>
        /// Set by callers to make Alert_EnterDown skip the next Enter release.
        /// </summary>
        public static bool nosort = false;
        /// <summary>
        /// Expected to be "info", "war", "error", "confirm" or "operaconfirm"; any other value
        /// leaves the icon empty.
        /// </summary>
        public static string MsgType = "";
        public static string MsgTxt = "";
        /// <summary>
        /// Used only when SetOKLocation is passed isDefault true.
        /// </summary>
        private static Point okLocation = new Point(237, 121);
		/// <summary>   
		/// 设置确定按钮的位置   
		/// </summary>
		private static void SetOKLocation(Button bt_ok,Panel panel1,bool isDefault)
		{
			if(isDefault)
			{
				bt_ok.Location=okLocation;
			}
			else
			{
				Point point=new Point();
				// Integer centring: with panel1 407 wide and bt_ok 70 wide, X = (407 - 70) / 2 =
				// 168, and Y stays at 121.
				point.X=(panel1.Width - bt_ok.Width ) / 2;
      
				point.Y=bt_ok.Location.Y;
				bt_ok.Location=point;
			}
		}
		#region bindingimageed码
		
		private System.ComponentModel.IContainer components = null;
		private bool canMove = false;
		private Point mouseOffset = new Point();

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Docks panel_title to the top and panel1 to fill the rest. It also wires KeyDown to the
		/// Escape handler and KeyUp to the Enter handler, and turns on KeyPreview so the form
		/// receives keys first.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmAlert));
			this.panel1 = new System.Windows.Forms.Panel();
            this.bt_ok = new GalviRia.UC.ExButton();
            this.bt_cancel = new GalviRia.UC.ExButton();
            this.cbx_notshow = new CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lb_title = new System.Windows.Forms.Label();
            this.panel_title = new System.Windows.Forms.Panel();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel_title.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(248,248,248);
            this.panel1.Controls.Add(this.bt_ok);
            this.panel1.Controls.Add(this.bt_cancel);
            this.panel1.Controls.Add(this.cbx_notshow);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(1, 36);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(407, 164);
            this.panel1.TabIndex = 6;
            // 
            // bt_ok
            // 
            this.bt_ok.BackColor = System.Drawing.Color.FromArgb(0, 97, 169);
            this.bt_ok.BorderColor = System.Drawing.SystemColors.Control;
            this.bt_ok.FlatAppearance.BorderSize = 0;
            this.bt_ok.FlatAppearance.MouseDownBackColor = Color.FromArgb(2, 138, 230);
            this.bt_ok.FlatAppearance.MouseOverBackColor = Color.FromArgb(2, 138, 230);
            this.bt_ok.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bt_ok.Font = new System.Drawing.Font("微软雅黑", 11F);
            this.bt_ok.ForeColor = System.Drawing.Color.White;
            this.bt_ok.InvalidTime = 2500;
            this.bt_ok.Location = new System.Drawing.Point(230, 121);
            this.bt_ok.Margin = new System.Windows.Forms.Padding(1, 3, 1, 3);
            this.bt_ok.Name = "bt_ok";
            this.bt_ok.ShowBorder = false;
            this.bt_ok.Size = new System.Drawing.Size(70, 30);
            this.bt_ok.TabIndex = 9;
            this.bt_ok.Text = "确定";
            this.bt_ok.UseVisualStyleBackColor = false;
            this.bt_ok.Click += new System.EventHandler(this.bt_ok_Click);
            // 
            // bt_cancel
            // 
            this.bt_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bt_cancel.BackColor = System.Drawing.Color.FromArgb(247, 249, 253);
            this.bt_cancel.BorderColor = System.Drawing.Color.FromArgb(221, 229, 239);
            this.bt_cancel.FlatAppearance.BorderSize = 0;
            this.bt_cancel.FlatAppearance.MouseDownBackColor = Color.FromArgb(231, 244, 253);
            this.bt_cancel.FlatAppearance.MouseOverBackColor = Color.FromArgb(231, 244, 253);
            this.bt_cancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bt_cancel.Font = new System.Drawing.Font("微软雅黑", 11F);
            this.bt_cancel.ForeColor = System.Drawing.Color.FromArgb(90, 99, 120);
            this.bt_cancel.InvalidTime = 2500;
            this.bt_cancel.Location = new System.Drawing.Point(324, 121);
            this.bt_cancel.Margin = new System.Windows.Forms.Padding(20, 3, 1, 3);
            this.bt_cancel.Name = "bt_cancel";
            this.bt_cancel.ShowBorder = true;
            this.bt_cancel.Size = new System.Drawing.Size(70, 30);
            this.bt_cancel.TabIndex = 10;
            this.bt_cancel.Text = "取消";
            this.bt_cancel.UseVisualStyleBackColor = false;
            this.bt_cancel.Click += new System.EventHandler(this.bt_cancel_Click);
            // 
            // cbx_notshow
            // 
            this.cbx_notshow.AutoSize = true;
            this.cbx_notshow.Font = new System.Drawing.Font("微软雅黑", 11F);
            this.cbx_notshow.ForeColor = System.Drawing.Color.FromArgb(90, 99, 120);
            this.cbx_notshow.Location = new System.Drawing.Point(33, 121);
            this.cbx_notshow.Name = "cbx_notshow";
            this.cbx_notshow.Size = new System.Drawing.Size(88, 24);
            this.cbx_notshow.TabIndex = 6;
            this.cbx_notshow.Text = "不再显示";
            this.cbx_notshow.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("微软雅黑", 11F);
            this.label1.ForeColor = System.Drawing.Color.FromArgb(90, 99, 120);
            this.label1.Location = new System.Drawing.Point(72, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(316, 76);
            this.label1.TabIndex = 5;
            this.label1.Text = "请输入提示信息！";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pictureBox1
            // 
            this.pictureBox1.InitialImage = null;
            this.pictureBox1.Location = new System.Drawing.Point(33, 39);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(25, 25);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // lb_title
            // 
            this.lb_title.AutoSize = true;
            this.lb_title.Font = new System.Drawing.Font("微软雅黑", 11F);
            this.lb_title.ForeColor = System.Drawing.Color.White;
            this.lb_title.Location = new System.Drawing.Point(7, 7);
            this.lb_title.Name = "lb_title";
            this.lb_title.Size = new System.Drawing.Size(39, 20);
            this.lb_title.TabIndex = 8;
            this.lb_title.Text = "提示";
            // 
            // panel_title
            // 
            this.panel_title.BackColor = System.Drawing.Color.FromArgb(0, 97, 169);
            this.panel_title.Controls.Add(this.lb_title);
            this.panel_title.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_title.Location = new System.Drawing.Point(1, 0);
            this.panel_title.Margin = new System.Windows.Forms.Padding(0);
            this.panel_title.Name = "panel_title";
            this.panel_title.Size = new System.Drawing.Size(407, 36);
            this.panel_title.TabIndex = 5;
            this.panel_title.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel_title_MouseDown);
            this.panel_title.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel_title_MouseMove);
            this.panel_title.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panel_title_MouseUp);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "btnormal.png");
            this.imageList1.Images.SetKeyName(1, "bthover.png");
            this.imageList1.Images.SetKeyName(2, "btdown.png");
            // 
            // FrmAlert
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(409, 201);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel_title);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "FrmAlert";
            this.Padding = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "提示信息";
            this.Load += new System.EventHandler(this.Alert_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FrmAlert_Paint);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Alert_EscDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Alert_EnterDown);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel_title.ResumeLayout(false);
            this.panel_title.PerformLayout();
            this.ResumeLayout(false);
		}
		#endregion
	}
}
