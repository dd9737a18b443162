/*
 * Panel that paints its background as a semi-transparent fill of BackColor, so whatever lies
 * behind it shows through.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalviRia.UC
{
    public class ExtendedPanel : Panel
    {
        private const int WS_EX_TRANSPARENT = 0x20;
        private int opacity = 50;

        public ExtendedPanel()
        {
            // With Opaque set, the default background erase is not drawn, so only the translucent
            // fill from OnPaint appears.
            SetStyle(ControlStyles.Opaque, true);
        }

        [System.ComponentModel.DefaultValue(50)]
        public int Opacity
        {
            get { return opacity; }
            set
            {
                if(value < 0 || value > 100) throw new ArgumentException("value must be between 0 and 100");
                opacity = value;
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                // WS_EX_TRANSPARENT lets the windows beneath paint first, so the fill blends over
                // them.
                cp.ExStyle |= WS_EX_TRANSPARENT;
                return cp;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Opacity 0–100 is scaled to alpha 0–255 by integer division; for example, 50 gives
            // 50*255/100 = 127.
            using(var brush = new SolidBrush(Color.FromArgb(opacity * 255 / 100, BackColor)))
            {
                e.Graphics.FillRectangle(brush, ClientRectangle);
            }

            base.OnPaint(e);
        }
    }
}
