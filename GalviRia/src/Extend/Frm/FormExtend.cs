/*
 * Extension methods for borderless WinForms windows: a drawn title bar, rounded corners, separator
 * lines, mouse dragging, centering and a stacking layout for popups. ExShow and ExClose share the
 * static createIndex counter and _formIndexDic. Each shown form gets a rising index, and after
 * every show or close PileWindows lays out all tracked forms near the bottom right of the primary
 * screen, newest first. A form closed with plain Close rather than ExClose stays in the dictionary
 * and keeps its slot in the stack.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GalviRia.Extend.Frm
{
    public static class FormExtend
    {
        /// <summary>
        /// 窗体距离右边的区域
        /// </summary>
        private const int femRightMargin = 440;
        /// <summary>
        /// 窗体之间的间距
        /// </summary>
        private const int frmMargin = 8;

        /// <summary>
        /// 窗体创建的index
        /// </summary>
        private static int createIndex = 0;

        /// <summary>
        /// 窗体索引
        /// </summary>
        private readonly static Dictionary<System.Windows.Forms.Form, int> _formIndexDic = new Dictionary<System.Windows.Forms.Form, int>();

        /// <summary>
        /// These three values are combined in DragMoveOn's SendMessage call.
        /// </summary>
        public const uint WM_SYSCOMMAND = 0x112;
        public const int SC_MOVE = 0xF010;
        public const int HTCAPTION = 0x0002;

        [DllImport("User32.DLL", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);
        [DllImport("User32.DLL", EntryPoint = "ReleaseCapture")]
        public extern static bool ReleaseCapture();

        /// <summary>
        /// 添加标题栏及关闭按钮
        /// </summary>
        /// <param name="frm"></param>
        /// <param name="title">标题文本</param>
        /// <param name="icon">标题图片</param>
        /// <param name="titleHeight">标题高度</param>
        /// <param name="canClose"></param>
        /// <returns></returns>
        public static Form AddTitleBar(this Form frm, string title = null, Bitmap icon = null, int titleHeight = 46, bool canClose = true)
        {
            // left is the running x offset: a 20 px margin, then past the 20 px icon plus a 10 px
            // gap when an icon is given, so the title starts at x = 50 with an icon and x = 20
            // without one.
            var left = 20;
            //添加图片
            if (icon != null)
            {
                // The icon is centred vertically in the bar; with the default titleHeight of 46,
                // its top is (46 - 20) / 2 = 13.
                PictureBox pictureBox = new PictureBox()
                {
                    Height = 20,
                    Width = 20,
                    Image = icon,
                    Location = new Point(left, (titleHeight - 20) / 2),
                    SizeMode = PictureBoxSizeMode.StretchImage
                };
                frm.Controls.Add(pictureBox);
                left += 20;

                left += 10;
            }
            if (!string.IsNullOrWhiteSpace(title))
            {
                //添加文本
                var fon = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                var lb = new Label() { Text = title, Font = fon };
                lb.AutoSize = true;
                // The vertical position uses the label's Height at this moment, to centre it in
                // the bar like the icon.
                lb.Location = new Point(left, (titleHeight - lb.Height) / 2);
                frm.Controls.Add(lb);
            }

            if (canClose)
            {
                //添加按钮
                int bcWidth = 12;
                var bc = new Button() { Width = bcWidth, Height = bcWidth };
                bc.BackgroundImageLayout = ImageLayout.Stretch;
                bc.Image = Properties.Resources.closeA;
                bc.FlatStyle = System.Windows.Forms.FlatStyle.Flat;//设置为0
                bc.ForeColor = Color.Transparent;
                bc.BackColor = Color.Transparent;//背景颜色设为透明
                bc.FlatAppearance.BorderSize = 0;//去除边框
                // Puts the 12 px button 19 px in from the right edge, using the form width at call
                // time, so a later resize does not move it. Example: width 400 gives x = 400 - 12
                // - 19 = 369 and y = (46 - 12) / 2 = 17.
                bc.Location = new Point(frm.Width - bcWidth - 19, (titleHeight - bcWidth) / 2);
                // The button calls plain Close, not ExClose.
                bc.Click += (s, e) => frm.Close();

                frm.Controls.Add(bc);
            }

            // Returns the same form so that the setup calls can be chained.
            return frm;
        }

        /// <summary>
        /// 设置窗口样式
        /// </summary>
        /// <param name="frm">窗口</param>
        /// <param name="radis">圆角像素</param>
        /// <returns></returns>
        public static Form AddRadius(this Form frm, int radis = 10)
        {
            // The region is set only inside this Resize handler, so no rounding applies until a
            // Resize fires; after that, the shape follows each size change.
            frm.Resize += (s, e) =>
            {
                GraphicsPath textPath = new GraphicsPath();
                Rectangle rect = new Rectangle(0, 0, frm.Width, frm.Height);
                textPath = GetRoundedRectPath(rect, radis);
                frm.Region = new Region(textPath);
            };
            return frm;
        }

        /// <summary>
        /// 设置分割线
        /// </summary>
        /// <param name="frm">窗口</param>
        /// <param name="topLinePosition">分割线上方位置，为空表示不显示</param>
        /// <param name="bottomLinePosition">分割线下方位置，为空表示不显示</param>
        /// <returns></returns>
        public static Form AddSplitLine(this Form frm, int? topLinePosition = 47, int? bottomLinePosition = 52)
        {
            // Also hides the form from the taskbar as a side effect.
            frm.ShowInTaskbar = false;
            frm.Paint += (s, e) =>
            {
                // A new 1 px light grey pen is created on every paint.
                System.Drawing.Pen p = new System.Drawing.Pen(Color.FromArgb(248, 248, 248), 1);
                p.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

                // The top line is measured from the top edge and the bottom line from the bottom
                // edge. With the defaults, a form 300 high gets lines at y = 47 and y = 300 - 52 =
                // 248.
                if (topLinePosition.HasValue)
                {
                    e.Graphics.DrawLine(p, 0, topLinePosition.Value, frm.Width, topLinePosition.Value);
                }
                if (bottomLinePosition.HasValue)
                {
                    e.Graphics.DrawLine(p, 0, frm.Height - bottomLinePosition.Value, frm.Width, frm.Height - bottomLinePosition.Value);
                }
            };
            return frm;
        }

        public static void ExShow(this Form frm)
        {
            // Indexes start at 1 and only grow, so a newer form always has a larger value than an
            // older one.
            var index = ++createIndex;
            frm.StartPosition = FormStartPosition.Manual;
            // Placed off screen so it does not flash at a default spot; PileWindows moves it to
            // its stacked position right after Show.
            frm.Location = new Point(-200, -200);
            // Dictionary.Add throws ArgumentException if the same form is shown twice without
            // ExClose in between.
            _formIndexDic.Add(frm, index);

            frm.ShowInTaskbar = false;
            frm.TopMost = true;
            frm.Visible = false;
            frm.Show();

            PileWindows();
        }

        private static void PileWindows()
        {
            // The stack is anchored 440 px in from the right edge of the primary working area, at
            // its bottom.
            int baseLeft = Screen.PrimaryScreen.WorkingArea.Size.Width - femRightMargin;
            int baseBot = Screen.PrimaryScreen.WorkingArea.Size.Height;
            var p = new Point(baseLeft, baseBot);
            int index = 0;
            // The newest form gets index 0 and sits at the anchor; each older form shifts 8 px
            // right and 8 px up. Example, with a 1920x1040 working area and forms 300 high: the
            // newest goes to (1480, 740) and the next one to (1488, 732). Both stay inside
            // PointCheck's band for a 400 px wide form.
            _formIndexDic.ToList().OrderByDescending(x => x.Value).Select(x => x.Key).ToList()
                .ForEach(x =>
                {
                    var d = new Point(baseLeft + index * frmMargin, baseBot - (index) * frmMargin - x.Height);
                    PointCheck(ref d, x);
                    x.Location = d;
                    x.Refresh();
                    index++;
                });
        }

        public static void ExClose(this Form frm)
        {
            // A tracked form is removed, and the remaining forms are re-stacked before this one
            // closes, which fills its slot; an untracked form is only closed.
            if (_formIndexDic.ContainsKey(frm))
            {
                var index = _formIndexDic[frm];
                _formIndexDic.Remove(frm);
                PileWindows();
            }
            frm.Close();
        }

        public static void PointCheck(ref Point p, Form frm)
        {
            // Clamps the point into a band based on the working area size. x runs from (width -
            // form width - 440) to (width - form width), and y from (height - form height - 440)
            // to (height - form height). Example: on a 1920 wide area with a 400 wide form, x =
            // 1600 becomes 1520.
            if (p.X > Screen.PrimaryScreen.WorkingArea.Size.Width - frm.Width)
            {
                p.X = Screen.PrimaryScreen.WorkingArea.Size.Width - frm.Width;
            }
            if (p.X < Screen.PrimaryScreen.WorkingArea.Size.Width - frm.Width - femRightMargin)
            {
                p.X = Screen.PrimaryScreen.WorkingArea.Size.Width - frm.Width - femRightMargin;
            }
            if (p.Y < Screen.PrimaryScreen.WorkingArea.Size.Height - frm.Height - femRightMargin)
            {
                p.Y = Screen.PrimaryScreen.WorkingArea.Size.Height - frm.Height - femRightMargin;
            }
            if (p.Y > Screen.PrimaryScreen.WorkingArea.Size.Height - frm.Height)
            {
                p.Y = Screen.PrimaryScreen.WorkingArea.Size.Height - frm.Height;
            }
        }

        /// <summary>
        /// 用鼠标拖动窗口
        /// </summary>
        /// <param name="frm"></param>
        public static void DragMoveOn(this Form frm)
        {
            // Releasing mouse capture and then sending WM_SYSCOMMAND with SC_MOVE + HTCAPTION
            // starts Windows' own move loop, so the form follows the mouse while the button is
            // held. This only works when called from a MouseDown handler.
            FormExtend.ReleaseCapture();
            FormExtend.SendMessage(frm.Handle, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);
        }

        /// <summary>
        /// 把窗体居中
        /// </summary>
        /// <param name="form"></param>
        public static void SetMid(this Form form)
        {
            // x is half the width of the screen containing the form minus half the form width; the
            // screen's X/Y offset is not added. Only Location is applied. Example: a 1920 wide
            // screen and a 400 wide form give x = 760.
            form.SetBounds(
              Screen.GetBounds(form).Width / 2 - form.Width / 2,
              Screen.GetBounds(form).Height / 2 - form.Height / 2,
              form.Width,
              form.Height,
              BoundsSpecified.Location
            );
        }

        /// <summary>
        /// 把窗体居中
        /// </summary>
        /// <param name="form"></param>
        public static void SetMid(this Form form, Control target)
        {
            // Screen.GetBounds(target) returns the bounds of the screen holding target, so x =
            // that screen's X + target.Width / 2 - form.Width / 2. Example: screen X 1920, target
            // 800 wide and form 400 wide give x = 2120.
            form.SetBounds(
              Screen.GetBounds(target).X + target.Width / 2 - form.Width / 2,
              Screen.GetBounds(target).Y + target.Height / 2 - form.Height / 2,
              form.Width,
              form.Height,
              BoundsSpecified.Location
            );
        }

        #region 给窗口设置圆角
        /// <summary>
        /// radius is used as the size of the arc box, so each corner's real curve radius is half of
        /// it: radius 10 gives 5 px corners.
        /// </summary>
        internal static GraphicsPath GetRoundedRectPath(Rectangle rect, int radius)
        {
            int diameter = radius;//直径
            Rectangle arcRect = new Rectangle(rect.Location, new Size(diameter, diameter));//圆弧部分的矩形范围
            GraphicsPath path = new GraphicsPath();
            //左上圆弧
            path.AddArc(arcRect, 180, 90);
            //右上圆弧,只需要重新定义一下矩形范围
            arcRect.X = rect.Right - diameter;
            path.AddArc(arcRect, 270, 90);
            //右下圆弧
            arcRect.Y = rect.Bottom - diameter;
            path.AddArc(arcRect, 0, 90);
            //左下圆弧
            arcRect.X = rect.Left;
            path.AddArc(arcRect, 90, 90);
            // The arcs are added clockwise from the top left, and CloseFigure joins them with
            // straight edges into one closed outline.
            path.CloseFigure();
            return path;
        }
        #endregion
    }
}
