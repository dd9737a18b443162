/*
 * Static helpers that draw a border around a rectangle with ControlPaint.DrawBorder, each fixing
 * how colour, width and style are set for the four sides. Callers pass the PaintEventArgs from a
 * Paint handler, and the border is drawn on its Graphics. No state is kept between calls.
 * drawBorder, drawBorderXunxian and BaseBorderDraw discard any exception from drawing, while
 * DrawBorder, DrawRightBorder and DrawTopBorder let it reach the caller.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalviRia.Common
{
    public class BaseDraw
    {

        ///<summary>上下左右都画实线</summary>
        public static void drawBorder(PaintEventArgs e, Rectangle cr, Color co)
        {
            // Any exception thrown while drawing is caught and ignored, so the border is just left
            // undrawn.
            try
            {
                //画矩形
                ControlPaint.DrawBorder(e.Graphics, cr,
                      co, 1, ButtonBorderStyle.Solid, //左 
                      co, 1, ButtonBorderStyle.Solid, //上 
                      co, 1, ButtonBorderStyle.Solid, //右 
                      co, 1, ButtonBorderStyle.Solid);//下
            }
            catch (Exception) { }
        }



        /// <summary>
        /// 绘制矩形
        /// </summary>
        /// <param name="e"></param>
        /// <param name="rect"></param>
        /// <param name="color"></param>
        /// <param name="borderWidth"></param>
        public static void DrawBorder(PaintEventArgs e, Rectangle rect, Color color, int borderWidth)
        {

            // The given width applies to every side, and errors are not caught here.
            ControlPaint.DrawBorder(e.Graphics, rect, 
                 color, borderWidth, ButtonBorderStyle.Solid,//左 
                 color, borderWidth, ButtonBorderStyle.Solid,//上 
                 color, borderWidth, ButtonBorderStyle.Solid,//右 
                 color, borderWidth, ButtonBorderStyle.Solid);//下
        }



        public static void DrawRightBorder(PaintEventArgs e, Rectangle rect, Color color )
        {

            // Left, top and bottom use None with width 0, so only a one-pixel solid line on the
            // right edge appears.
            ControlPaint.DrawBorder(e.Graphics, rect,
                 color, 0, ButtonBorderStyle.None,//左 
                 color, 0, ButtonBorderStyle.None,//上 
                 color, 1, ButtonBorderStyle.Solid,//右 
                 color, 0, ButtonBorderStyle.None);//下
        }

        public static void DrawTopBorder(PaintEventArgs e, Rectangle rect, Color color)
        {

            // Only the top side is Solid at width 1, which gives a single line along the upper
            // edge.
            ControlPaint.DrawBorder(e.Graphics, rect,
                 color, 0, ButtonBorderStyle.None,//左 
                 color, 1, ButtonBorderStyle.Solid,//上 
                 color, 0, ButtonBorderStyle.None,//右 
                 color, 0, ButtonBorderStyle.None);//下
        }


        ///<summary>上下左右都画虚线线</summary>
        public static void drawBorderXunxian(PaintEventArgs e, Rectangle cr, Color co)
        {
            // Each side is drawn five pixels wide in the Dashed style.
            try
            {
                //画矩形
                ControlPaint.DrawBorder(e.Graphics, cr,
                      co, 5, ButtonBorderStyle.Dashed, //左 
                      co, 5, ButtonBorderStyle.Dashed, //上 
                      co, 5, ButtonBorderStyle.Dashed, //右 
                      co, 5, ButtonBorderStyle.Dashed);//下
            }
            catch (Exception) { }
        }



        public static void BaseBorderDraw(PaintEventArgs e, Rectangle cr, Color co, int size, ButtonBorderStyle bbs)
        {
            try
            {
                // One colour, width and style are applied to all four sides, so size 2 with Dotted
                // gives a two-pixel dotted frame.
                ControlPaint.DrawBorder(e.Graphics, cr,
                      co, size, bbs, //左 
                      co, size, bbs, //上 
                      co, size, bbs, //右 
                      co, size, bbs);//下
            }
            catch (Exception) { }
        }

    }
}
