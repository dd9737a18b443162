using System.Drawing;
using System.Windows.Forms;

namespace GalviRia.Forms
{
    /// <summary>
    /// 文件被锁定的提示：确定（以预览方式打开）返回 OK，取消返回 Cancel
    /// </summary>
    public class FrmLockTip : Form
    {
        public FrmLockTip(string message, string title)
        {
            Label lb_msg = new Label() { Text = message, Bounds = new Rectangle(20, 20, 320, 60), TextAlign = ContentAlignment.MiddleCenter };
            Button bt_ok = new Button() { Text = "预览", DialogResult = DialogResult.OK, Bounds = new Rectangle(90, 96, 80, 30) };
            Button bt_cancel = new Button() { Text = "取消", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(190, 96, 80, 30) };
            this.Text = title;
            this.ClientSize = new Size(360, 140);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.AcceptButton = bt_ok;
            this.CancelButton = bt_cancel;
            this.Controls.AddRange(new Control[] { lb_msg, bt_ok, bt_cancel });
        }
    }
}
