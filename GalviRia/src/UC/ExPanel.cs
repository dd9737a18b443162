using System.Drawing;
using System.Windows.Forms;

namespace GalviRia.UC
{
    /// <summary>
    /// 边框样式：Top 只画上边线，Back 画四周边框
    /// </summary>
    public enum PanelStyle
    {
        None,
        Top,
        Back
    }

    /// <summary>
    /// 带边框的面板
    /// </summary>
    public class ExPanel : Panel
    {
        private Color borderColor = Color.Silver;
        private PanelStyle panelStyle = PanelStyle.None;

        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; Invalidate(); }
        }

        public PanelStyle PanelStyle
        {
            get { return panelStyle; }
            set { panelStyle = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen pen = new Pen(borderColor))
            {
                if (panelStyle == PanelStyle.Top)
                    e.Graphics.DrawLine(pen, 0, 0, Width, 0);
                else if (panelStyle == PanelStyle.Back)
                    e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }
    }
}
