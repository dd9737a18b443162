using GalviRia.Common;
using System.Drawing;
using System.Windows.Forms;

namespace GalviRia.Forms
{
    /// <summary>
    /// 关于：程序版本
    /// </summary>
    public class FrmAbout : Form
    {
        public FrmAbout()
        {
            Label lb_version = new Label()
            {
                Text = "版本：" + Application.ProductVersion + (string.IsNullOrEmpty(ConstOperation.SysVersion) ? "" : "\r\n系统版本：" + ConstOperation.SysVersion),
                Bounds = new Rectangle(20, 20, 280, 90),
                TextAlign = ContentAlignment.MiddleCenter
            };
            Button bt_ok = new Button() { Text = "确定", DialogResult = DialogResult.OK, Bounds = new Rectangle(120, 120, 80, 30) };
            this.Text = "关于";
            this.ClientSize = new Size(320, 165);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.AcceptButton = bt_ok;
            this.Controls.AddRange(new Control[] { lb_version, bt_ok });
        }
    }
}
