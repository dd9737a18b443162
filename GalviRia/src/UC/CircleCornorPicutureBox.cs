/*
 * Keeps a PictureBox's corners rounded by rebuilding its clipping region through CreateCorner with
 * the stored radius.
 */
using GalviRia.UC;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GalviRia.UC
{
    public class CircleCornorPicutureBox : PictureBox
    {
        private int _Radius = 10;

        public int Randus
        {
            set
            {
                _Radius = value;
                this.CreateCorner(Randus);
            }
            get
            {
                return _Radius;
            }

        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            // The region is computed from the current ClientRectangle, so it has to be rebuilt
            // after each resize.
            this.CreateCorner(Randus);
        }

    }
}
