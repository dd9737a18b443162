using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalviRia.UC
{
    /// <summary>
    /// 轻提示：在窗体中间显示一条消息，几秒后自动消失
    /// </summary>
    public class ExAlert : Form
    {
        private static ExAlert _instance;
        private readonly Label lb_msg = new Label();
        private readonly Timer timer = new Timer();

        public static ExAlert GetInstance()
        {
            if (_instance == null || _instance.IsDisposed)
                _instance = new ExAlert();
            return _instance;
        }

        private ExAlert()
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.TopMost = true;
            this.BackColor = Color.FromArgb(64, 64, 64);
            this.lb_msg.Dock = DockStyle.Fill;
            this.lb_msg.ForeColor = Color.White;
            this.lb_msg.Font = new Font("微软雅黑", 10F);
            this.lb_msg.TextAlign = ContentAlignment.MiddleCenter;
            this.Controls.Add(this.lb_msg);
            this.timer.Interval = 2500;
            this.timer.Tick += (s, e) =>
            {
                timer.Stop();
                Hide();
            };
        }

        /// <summary>
        /// 提示不抢走当前窗口的焦点
        /// </summary>
        protected override bool ShowWithoutActivation => true;

        /// <summary>
        /// 显示提示；owner 为空时显示在屏幕中间。可在任意线程调用。
        /// </summary>
        public void ShowAlert(string message, Form owner = null)
        {
            Control host = owner ?? (Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null);
            if (host != null && host.InvokeRequired)
            {
                host.Invoke(new Action(() => ShowAlert(message, owner)));
                return;
            }
            lb_msg.Text = message;
            Size size = TextRenderer.MeasureText(message ?? "", lb_msg.Font);
            this.Size = new Size(size.Width + 60, size.Height + 30);
            Rectangle area = owner != null && owner.Visible ? owner.Bounds : Screen.PrimaryScreen.WorkingArea;
            this.Location = new Point(area.X + (area.Width - Width) / 2, area.Y + (area.Height - Height) / 2);
            timer.Stop();
            if (!Visible) Show();
            BringToFront();
            timer.Start();
        }
    }
}
