/*
 * Implements a Panel that fills its client area with its BackColor at the alpha given by Opacity,
 * with the transparent extended style and the Opaque style so what lies beneath can show through
 * the fill.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalviRia.UC
{
    public class OpacityPanel : Panel
    {
        private int opacity = 50;
        private const int WS_EX_TRANSPARENT = 0x20;

        public OpacityPanel()
        {
            this.SetStyle(ControlStyles.Opaque, true);
        }

        [System.ComponentModel.DefaultValue(50)]
        public int Opacity
        {
            get { return opacity; }
            // Out-of-range values throw before the field changes; a valid value does not itself
            // trigger a repaint.
            set
            {
                // accepts values between 0 and 100
                if ((value < 0) || (value > 100))
                    throw new ArgumentException("value must be between 0 and 100");
                opacity = value;
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                // add the WS_EX_TRANSPARENT extended style
                CreateParams cp = base.CreateParams;
                cp.ExStyle = cp.ExStyle | WS_EX_TRANSPARENT;
                return cp;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Paint semitransparent background
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(
                opacity * 255 / 100, this.BackColor)))
            {
                // Opacity 0 to 100 becomes alpha by integer arithmetic: 50 gives 50 * 255 / 100 =
                // 127, and 100 gives 255.
                e.Graphics.FillRectangle(brush, this.ClientRectangle);
            }
            base.OnPaint(e);
        }
    }
}
