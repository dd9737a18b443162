using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GalviRia.UC
{
    /// <summary>
    /// 拖拽上传的悬浮面板：透明背景，虚线框
    /// </summary>
    public class ExMyPanel : Panel
    {
        public ExMyPanel()
        {
            this.SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen pen = new Pen(Color.FromArgb(8, 160, 241), 2) { DashStyle = DashStyle.Dash })
            {
                e.Graphics.DrawRectangle(pen, 1, 1, Width - 3, Height - 3);
            }
        }
    }
}
