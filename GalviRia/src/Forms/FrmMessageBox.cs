using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalviRia.Forms
{
    /// <summary>
    /// 是/否提示框，可带“不再提示”；按钮执行 YesAction / NoAction
    /// </summary>
    public class FrmMessageBox : Form
    {
        private readonly Label lb_content = new Label();
        private readonly CheckBox cb_again = new CheckBox();
        private readonly Button bt_yes = new Button();
        private readonly Button bt_no = new Button();

        public string Title { get { return Text; } set { Text = value; } }
        public string Content { get { return lb_content.Text; } set { lb_content.Text = value; } }
        public bool ShowAgain { get { return cb_again.Visible; } set { cb_again.Visible = value; } }
        public string YesBtnText { get { return bt_yes.Text; } set { bt_yes.Text = value; } }
        public string NoBtnText { get { return bt_no.Text; } set { bt_no.Text = value; } }
        public bool DontWantShowAgain { get { return cb_again.Checked; } }
        public Action YesAction { get; set; }
        public Action NoAction { get; set; }

        public FrmMessageBox()
        {
            lb_content.Bounds = new Rectangle(20, 20, 320, 50);
            lb_content.TextAlign = ContentAlignment.MiddleCenter;
            cb_again.Text = "不再提示";
            cb_again.Bounds = new Rectangle(20, 80, 120, 24);
            cb_again.Visible = false;
            bt_yes.Text = "确定";
            bt_yes.Bounds = new Rectangle(150, 110, 90, 30);
            bt_yes.Click += (s, e) => { if (YesAction != null) YesAction(); else Close(); };
            bt_no.Text = "取消";
            bt_no.Bounds = new Rectangle(250, 110, 90, 30);
            bt_no.Click += (s, e) => { if (NoAction != null) NoAction(); else Close(); };
            this.ClientSize = new Size(360, 155);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Controls.AddRange(new Control[] { lb_content, cb_again, bt_yes, bt_no });
        }
    }
}
