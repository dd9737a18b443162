/*
 * Defines two Windows Forms controls. ExTextBox is a TextBox that lets the native control paint,
 * then takes the window DC and draws its own one-pixel border over the edge. The border uses
 * BorderColor, or HotColor while HotTrack is on and the box has focus or the mouse is over it. The
 * mouse and focus overrides only record hover state and invalidate, so the next WM_PAINT redraws
 * the border in the right colour. ExTransparentLayer is a Control created with the Opaque style
 * and extended style 0x20, and it repaints whenever its Alpha or TransparentBG setting changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GalviRia.UC
{
    /// <summary>
    /// 自定义TextBox
    /// </summary>
    public class ExTextBox : TextBox
    {
        /// <summary>
        /// 获取指定窗口的设备场景
        /// </summary>
        /// <param name="hWnd">将获取其设备场景的窗口的句柄。若为0，则要获取整个屏幕的DC</param>
        /// <returns>窗口的设备场景句柄，出错则为0,要释放</returns>
        [DllImport("user32.dll", EntryPoint = "GetWindowDC")]
        private static extern IntPtr GetWindowDC(IntPtr hWnd);

        /// <summary>
        /// 释放设备上下文环境（DC）供其他应用程序使用
        /// </summary>
        /// <returns>1</returns>
        [DllImport("user32.dll", EntryPoint = "ReleaseDC")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        #region 字段
        private bool _HotTrack = false;
        private Color _BorderColor = Color.FromArgb(199, 199, 199);
        /// <summary>
        /// Defaults to the same gray as _BorderColor, so turning HotTrack on shows no visible
        /// change until HotColor is given another value.
        /// </summary>
        private Color _HotColor = Color.FromArgb(199, 199, 199);

        /// <summary>
        /// Set by OnMouseMove and cleared by OnMouseLeave; WndProc reads it only when HotTrack is
        /// on, to choose HotColor for an unfocused box.
        /// </summary>
        private bool _IsMouseOver = false;
        #endregion

        #region 属性
        /// <summary>
        /// 获得或设置一个值，指示当鼠标经过控件时控件边框是否发生变化
        /// </summary>
        [Category("行为"), Description("获得或设置一个值，指示当鼠标经过控件时控件边框是否发生变化。只在控件的BorderStyle为FixedSingle时有效")]
        [DefaultValue(false)]
        public bool HotTrack
        {
            get { return _HotTrack; }
            // Invalidate leads to a WM_PAINT, and WndProc redraws the border with the new setting
            // while handling it.
            set { _HotTrack = value; Invalidate(); }
        }

        /// <summary>
        /// 获得或设置控件的边框颜色
        /// </summary>
        [Category("外观"), Description("获得或设置控件的边框颜色")]
        [DefaultValue(typeof(Color), "#C7C7C7")]
        public Color BorderColor
        {
            get { return _BorderColor; }
            set { _BorderColor = value; Invalidate(); }
        }

        /// <summary>
        /// 获得或设置当鼠标经过控件时控件的边框颜色
        /// </summary>
        [Category("外观"), Description("获得或设置当鼠标经过控件时控件的边框颜色。只在控件的BorderStyle为FixedSingle时有效")]
        [DefaultValue(typeof(Color), "#C7C7C7")]
        public Color HotColor
        {
            get { return _HotColor; }
            set { _HotColor = value; Invalidate(); }
        }
        #endregion

        /// <summary>
        /// 初始化 ExTextBox 类型的新实例
        /// </summary>
        public ExTextBox()
        {
            this.ForeColor = Color.FromArgb(90, 99, 120);
            this.Font = new Font("微软雅黑", 9, FontStyle.Regular, GraphicsUnit.Point);
            // FixedSingle is needed because WndProc draws the custom border only for that style.
            this.BorderStyle = BorderStyle.FixedSingle;
        }

        #region 事件
        protected override void OnMouseMove(MouseEventArgs e)
        {
            _IsMouseOver = true;
            // The hover flag is always tracked, but a repaint is requested only under HotTrack,
            // since only then does the flag change the border colour.
            if (_HotTrack) this.Invalidate();
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _IsMouseOver = false;
            if (_HotTrack) this.Invalidate();
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Under HotTrack a focused box uses HotColor even without the mouse over it, so gaining or
        /// losing focus has to redraw the border.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            if (_HotTrack) this.Invalidate();
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            if (_HotTrack) this.Invalidate();
            base.OnLostFocus(e);
        }
        #endregion

        /// <summary>
        /// 消息处理
        /// </summary>
        /// <param name="m">消息</param>
        protected override void WndProc(ref Message m)
        {
            //在WinXP(Windows XP)系统中控件边框始终是灰色，必须自绘
            base.WndProc(ref m);

            // The border is drawn after base.WndProc, so the native painting of the edge has
            // already happened and the custom rectangle ends up on top.
            if (m.Msg == 0x0F || m.Msg == 0x133)//WM_PAINT = 0x0F   WM_CTLCOLOREDIT = 0x133
            {
                // GetWindowDC covers the whole window and not just the client area, so drawing at
                // (0,0) reaches the outermost pixel of the edge; the DC is handed back with
                // ReleaseDC below.
                IntPtr hDC = GetWindowDC(m.HWnd);
                // A zero handle means no DC was obtained, so nothing is drawn.
                if (hDC.ToInt32() == 0)//处理当文本框错误为0时，closed
                {
                    return;
                }
                if (this.BorderStyle == System.Windows.Forms.BorderStyle.FixedSingle)
                {
                    //此处可根据需求绘制自己想要的颜色与宽度的边框，宽度为1px
                    Pen pen = new Pen(_BorderColor, 1);
                    // With HotTrack off the pen keeps BorderColor; with it on, focus or hover
                    // gives HotColor and otherwise BorderColor.
                    if (_HotTrack)
                    {
                        if (this.Focused)
                        {
                            pen.Color = _HotColor;
                        }
                        else
                        {
                            if (_IsMouseOver)
                            {
                                pen.Color = _HotColor;
                            }
                            else
                            {
                                pen.Color = _BorderColor;
                            }
                        }
                    }

                    Graphics g = Graphics.FromHdc(hDC);
                    //抗锯齿
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    // Subtracting one keeps the one-pixel pen inside the window: for a 120x23 box
                    // the rectangle runs from (0,0) to (119,22).
                    g.DrawRectangle(pen, 0, 0, this.Width - 1, this.Height - 1);
                    pen.Dispose();
                    g.Dispose();
                }
                m.Result = IntPtr.Zero;
                ReleaseDC(m.HWnd, hDC);
            }
        }
    }

    /// <summary>
    /// 透明图层
    /// </summary>
    [ToolboxBitmap(typeof(ExTransparentLayer))]
    public class ExTransparentLayer : Control
    {
        #region Fields
        private bool _transparentBG = true;
        private int _alpha = 125;
        #endregion

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private readonly System.ComponentModel.Container components = new System.ComponentModel.Container();
        /// <summary>
        /// 初始化Transparentlayer 类的新实例
        /// </summary>
        public ExTransparentLayer() : this(125, true) { }

        /// <summary>
        /// 初始化Transparentlayer 类的新实例
        /// </summary>
        /// <param name="Alpha">遮罩的透明度</param>
        /// <param name="IsShowLoadingImage">是否显示LOADING图标</param>
        public ExTransparentLayer(int Alpha, bool IsShowLoadingImage)
        {
            // With Opaque set the control does not paint its own background; together with
            // extended style 0x20 from CreateParams, what lies beneath is not covered by a
            // background fill.
            SetStyle(ControlStyles.Opaque, true);
            CreateControl();
            _alpha = Alpha;
        }


        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Props
        /// <summary>
        /// 获取Createparams
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams c = base.CreateParams;
                // Adds extended style 0x20, the same value OpacityPanel names WS_EX_TRANSPARENT,
                // on top of the base styles whenever the handle is created.
                c.ExStyle |= 0x20;
                return c;
            }
        }
        #endregion

        #region Perperties
        /// <summary>
        /// 是否使用透明
        /// </summary>
        [Category("TransparentLayer")]
        [Description("是否使用透明,默认为True")]
        public bool TransparentBG
        {
            get { return _transparentBG; }
            set
            {
                _transparentBG = value;
                Invalidate();
            }
        }
        /// <summary>
        /// 设置透明度
        /// </summary>
        [Category("TransparentLayer")]
        [Description("设置透明度")]
        public int Alpha
        {
            get { return _alpha; }
            set
            {
                _alpha = value;
                Invalidate();
            }
        }
        #endregion
    }
}
