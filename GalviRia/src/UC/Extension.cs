/*
 * Supplies an extension that clips a PictureBox to a rounded rectangle by building a closed
 * four-arc path and assigning it as the control's Region.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GalviRia.UC
{
    static class Extension
    {
        /// <summary>
        /// 给PictureBox加上圆角
        /// </summary>
        /// <param name="pic"></param>
        /// <param name="radius">圆角的半径</param>
        /// <returns></returns>
        public static PictureBox CreateCorner(this PictureBox pic, int radius)
        {
            //这里实际上是绘制窗体的轮廓形状         
            GraphicsPath path = new GraphicsPath();
            path.StartFigure();
            //这里仅仅绘制一个值 也就是图片的4个角为半径为radius的圆弧
            path.AddArc(pic.ClientRectangle.Left, pic.ClientRectangle.Top, radius * 2, radius * 2, 180, 90);
            // Each arc fills a 2*radius square in one corner, and the path joins consecutive arcs
            // with straight edges. With a 100x60 box and radius 10, the right-hand squares start
            // at x=80 and the bottom ones at y=40.
            path.AddArc(pic.ClientRectangle.Right - radius * 2, pic.ClientRectangle.Top, radius * 2, radius * 2, 270, 90);
            path.AddArc(pic.ClientRectangle.Right - radius * 2, pic.ClientRectangle.Bottom - radius * 2, radius * 2, radius * 2, 0, 90);
            path.AddArc(pic.ClientRectangle.Left, pic.ClientRectangle.Bottom - radius * 2, radius * 2, radius * 2, 90, 90);
            // CloseFigure adds the final left edge back to the first arc.
            path.CloseFigure();//闭合曲线       
            pic.Region = new Region(path);
            return pic;
        }
    }
}
