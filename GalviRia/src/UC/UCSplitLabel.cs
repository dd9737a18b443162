using System.Drawing;
using System.Windows.Forms;

namespace GalviRia.UC
{
    /// <summary>
    /// 菜单中的分隔线
    /// </summary>
    public class UCSplitLabel : Control
    {
        public UCSplitLabel()
        {
            this.Height = 9;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen pen = new Pen(Color.FromArgb(230, 230, 230)))
            {
                e.Graphics.DrawLine(pen, 10, Height / 2, Width - 10, Height / 2);
            }
        }
    }
}
