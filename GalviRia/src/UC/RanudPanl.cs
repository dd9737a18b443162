/*
 * Implements a Panel that draws a one-pixel border whose corners can be rounded: all four, the
 * pair on one side, or none, chosen by RoundeStyle, sized by Radius and coloured by BorderColor.
 * OnPaint builds a rectangle the size of the control, DrawBorder shrinks it by one pixel and asks
 * CreatePath for the outline, then strokes it. Each property setter invalidates, and a resize
 * forces an immediate repaint so the outline follows the new size.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GalviRia.UC
{
    /// <summary>
    /// 修改样式的Panel
    /// </summary>
    public class RanudPanl : Panel
    {
        /// <summary>
        /// 可设置的圆角样式
        /// </summary>
        public enum RoundStyle
        {
            /// <summary>
            /// 没有圆角
            /// </summary>
            None,
            /// <summary>
            /// 四角都是圆角
            /// </summary>
            All,
            /// <summary>
            /// 左侧圆角
            /// </summary>
            Left,
            /// <summary>
            /// 右侧圆角
            /// </summary>
            Right,
            /// <summary>
            /// 上侧圆角
            /// </summary>
            Top,
            /// <summary>
            /// 下侧圆角
            /// </summary>
            Bottom
        }
        // 定义系统消息常量
        private const int WM_PAINT = 0xf;

        #region 字段
        private Color _borderColor = Color.FromArgb(195, 198, 206);//默认线条颜色
        /// <summary>
        /// Width and height of each corner's arc box, so the curve's actual radius is half of this:
        /// the default 8 gives a 4-pixel rounding.
        /// </summary>
        private int _radius = 8;
        private RoundStyle _roundeStyle = RoundStyle.All;
        #endregion
        #region 属性
        /// <summary>
        /// 获取或设置控件边框颜色
        /// </summary>
        [DefaultValue(typeof(Color), "195, 198, 206")]
        [Description("控件边框颜色")]
        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; Invalidate(); }
        }
        /// <summary>
        /// 控件的圆角弧度大小
        /// </summary>
        [DefaultValue(typeof(Int32), "8")]
        [Description("圆角弧度大小")]
        public Int32 Radius
        {
            get { return _radius; }
            set { _radius = value; Invalidate(); }
        }
        /// <summary>
        /// 需要绘制的圆角样式
        /// </summary>
        public RoundStyle RoundeStyle
        {
            get { return _roundeStyle; }
            set { _roundeStyle = value; Invalidate(); }
        }
        #endregion

        #region 构造函数

        /// <summary>
        /// 初始化RadiusPanel 类型的新实例
        /// </summary>
        public RanudPanl()
        { }
        #endregion

        #region 工具
        /// <summary>
        /// 根据GraphicsPath从控件上裁剪形状
        /// </summary>
        /// <param name="rect">控件的边界</param>
        /// <param name="radius">圆角弧度大小</param>
        /// <param name="style">需要绘制的圆角样式</param>
        /// <param name="correction">修改标志</param>
        /// <returns>控件的GraphicsPath</returns>
        private GraphicsPath CreatePath(Rectangle rect, int radius, RoundStyle style, bool correction)
        {
            // Arcs and lines are added clockwise; GraphicsPath joins each segment's end to the
            // next one's start with a straight line, so the edges between corners come from those
            // joins, and CloseFigure adds the last one.
            GraphicsPath roundedRect = new GraphicsPath();
            // With correction true the right and bottom coordinates move in by one pixel;
            // DrawBorder passes false and shrinks the rectangle itself instead.
            int convert = correction ? 1 : 0;
            switch (style)
            {
                case RoundStyle.None:
                    roundedRect.AddRectangle(rect);
                    break;
                // For a 100x50 panel with radius 8, after DrawBorder's shrink to 99x49, the arc
                // boxes sit at (0,0), (91,0), (91,41) and (0,41), each 8x8.
                case RoundStyle.All:
                    roundedRect.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
                    roundedRect.AddArc(rect.Right - radius - convert, rect.Y, radius, radius, 270, 90);
                    roundedRect.AddArc(rect.Right - radius - convert, rect.Bottom - radius - convert, radius, radius, 0, 90);
                    roundedRect.AddArc(rect.X, rect.Bottom - radius - convert, radius, radius, 90, 90);
                    break;
                // One-sided styles keep square corners by replacing two arcs with one straight
                // edge; for Left the line runs down the right side, and the joins supply the top
                // and bottom edges.
                case RoundStyle.Left:
                    roundedRect.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
                    roundedRect.AddLine(rect.Right - convert, rect.Y, rect.Right - convert, rect.Bottom - convert);
                    roundedRect.AddArc(rect.X, rect.Bottom - radius - convert, radius, radius, 90, 90);
                    break;
                case RoundStyle.Right:
                    roundedRect.AddArc(rect.Right - radius - convert, rect.Y, radius, radius, 270, 90);
                    roundedRect.AddArc(rect.Right - radius - convert, rect.Bottom - radius - convert, radius, radius, 0, 90);
                    roundedRect.AddLine(rect.X, rect.Bottom - convert, rect.X, rect.Y);
                    break;
                case RoundStyle.Top:
                    roundedRect.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
                    roundedRect.AddArc(rect.Right - radius - convert, rect.Y, radius, radius, 270, 90);
                    roundedRect.AddLine(rect.Right - convert, rect.Bottom - convert, rect.X, rect.Bottom - convert);
                    break;
                case RoundStyle.Bottom:
                    roundedRect.AddArc(rect.Right - radius - convert, rect.Bottom - radius - convert, radius, radius, 0, 90);
                    roundedRect.AddArc(rect.X, rect.Bottom - radius - convert, radius, radius, 90, 90);
                    roundedRect.AddLine(rect.X, rect.Y, rect.Right - convert, rect.Y);
                    break;
            }
            // Closes the outline back to the first segment's start, which adds the final edge, the
            // left side for All.
            roundedRect.CloseFigure();
            return roundedRect;
        }
        /// <summary>
        /// 绘制控件边框
        /// </summary>
        /// <param name="g">于特定设备的 GDI+ 绘图图面</param>
        /// <param name="rect">控件的边界</param>
        /// <param name="roundStyle">控件的圆角样式</param>
        /// <param name="radius">圆角弧度大小</param>
        private void DrawBorder(Graphics g, Rectangle rect, RoundStyle roundStyle, int radius)
        {
            // Shrinking by one keeps the right and bottom strokes inside the control, since a
            // one-pixel pen at x = Width would fall outside it.
            rect.Width -= 1;
            rect.Height -= 1;
            using (GraphicsPath roundedRect = CreatePath(rect, radius, roundStyle, false))
            {
                using (Pen drawPen = new Pen(this.BorderColor))
                {
                    g.DrawPath(drawPen, roundedRect);
                }
            }
        }
        #endregion

        #region OnPaint
        /// <summary>
        /// 重绘控件
        /// </summary>
        /// <param name="e"> 一个 System.Windows.Forms.PaintEventArgs，它包含事件数据</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Draws on a Graphics taken from the window handle instead of e.Graphics, at (0,0)
            // with the control's full Width and Height.
            using (Graphics rounded = Graphics.FromHwnd(this.Handle))
            {
                Rectangle drawingRectangle = new Rectangle();
                drawingRectangle.Width = Width;
                drawingRectangle.Height = Height;
                DrawBorder(rounded, drawingRectangle, RoundeStyle, Radius);
            }
        }

        /// <summary>
        /// 界面大小改变时自动刷新
        /// </summary>
        /// <param name="eventargs">EventArgs</param>
        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            // Refresh invalidates and repaints at once, so the border is drawn again at the new
            // size instead of being left at the old one.
            base.Refresh();
        }
        #endregion


        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when disposing is true and it exists; base.Dispose
            // always runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
