/*
 * Implements a TextBox that draws over its own one-pixel border and, while it is empty and
 * unfocused, a watermark title. Both are drawn in WndProc after base processing of paint,
 * erase-background and non-client paint messages, and only when BorderStyle is FixedSingle, which
 * the constructor sets. With SetBlur on, entering the box posts a kill-focus message to its own
 * window.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GalviRia.UC
{
    /// <summary>
    /// 带背景水印的TextBox
    /// </summary>
    [ToolboxBitmap(typeof(TextBox))]
    public class ExWatermarkTextBox : TextBox
    {
        /// <summary>
        /// 向指定的窗口发送消息
        /// </summary>
        /// <param name="hWnd">
        /// 在其上置消息的窗口的句柄。
        /// </param>
        /// <param name="msg">指定被发送的消息。</param>
        /// <param name="wParam">指定附加的消息特定信息。</param>
        /// <param name="lParam">指定附加的消息特定信息。</param>
        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        private static extern void PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);
        /// <summary>
        /// 向指定的窗口发送消息
        /// </summary>
        /// <param name="hWnd">
        /// 在其上置消息的窗口的句柄。
        /// </param>
        /// <param name="Msg">指定被发送的消息。</param>
        /// <param name="wParam">指定附加的消息特定信息。</param>
        /// <param name="lParam">指定附加的消息特定信息。</param>
        /// <returns></returns>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, string lParam);
        /// <summary>
        /// 活动控件的状态发送改变信号(解决edit失去看光标问题)
        /// </summary>
        private const int WM_KILLFOCUS = 0x8;

        #region 字段
        private Color _borderColor = Color.FromArgb(199, 199, 199);
        private string _watermarkTitle;
        /// <summary>
        /// WmPaint turns this value's name into TextFormatFlags with Enum.Parse, so each name used
        /// must also be a TextFormatFlags name or Enum.Parse throws.
        /// </summary>
        private TextFormatEx _watermarkFormat = TextFormatEx.Default;
        private Color _watermarkColor = Color.FromArgb(199, 199, 199);
        private bool _setBlur = false;
        #endregion

        #region 属性
        /// <summary>
        /// 获取/设置文本框失去焦点时，焦点是否集中到当前文本框上
        /// </summary>
        public bool SetBlur
        {
            get { return _setBlur; }
            set { _setBlur = value; Invalidate(); }
        }
        /// <summary>
        /// 文本框的水印标题，设置为空清除
        /// </summary>
        public string WatermarkTitle
        {
            get { return _watermarkTitle; }
            set { _watermarkTitle = value; Invalidate(); }
        }
        /// <summary>
        /// 水印标题文字样式
        /// </summary>
        public TextFormatEx WatermarkFormat
        {
            get { return _watermarkFormat; }
            set { _watermarkFormat = value; Invalidate(); }
        }
        /// <summary>
        /// 边框颜色
        /// </summary>
        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; Invalidate(); }
        }
        /// <summary>
        /// 水印标题文字颜色
        /// </summary>
        public Color WatermarkColor
        {
            get { return _watermarkColor; }
            set { _watermarkColor = value; Invalidate(); }
        }
        #endregion
        /// <summary>
        /// 初始化WatermarkTextBox 类型的新实例
        /// </summary>
        public ExWatermarkTextBox()
        {
            BorderStyle = BorderStyle.FixedSingle;
            Font = new System.Drawing.Font("微软雅黑", 9, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            ForeColor = Color.FromArgb(102, 102, 102);
            // Enter is what drives the SetBlur behaviour.
            Enter += WatermarkTextBox_Enter;
        }

        private void WatermarkTextBox_Enter(object sender, System.EventArgs e)
        {
            // With SetBlur on, entering the box at once posts WM_KILLFOCUS to it.
            if (SetBlur) OnBlur();
        }

        /// <summary>
        /// 发送失去焦点消息
        /// </summary>
        /// <param name="hWnd">窗口句柄</param>
        public static void SendBlurMsg(IntPtr hWnd)
        {
            // PostMessage queues the message and returns at once, so the kill-focus is handled
            // only after the current Enter processing has finished; both message parameters are
            // zero.
            PostMessage(hWnd, WM_KILLFOCUS, 0, 0);
        }

        private void OnBlur()
        {
            SendBlurMsg(this.Handle);
        }

        #region WinProc

        /// <summary>
        /// 消息处理
        /// </summary>
        /// <param name="m">消息</param>
        protected override void WndProc(ref Message m)
        {
            // Base runs first so the native paint is finished and the border and watermark land on
            // top of it.
            base.WndProc(ref m);
            const int WM_PAINT = 0x0f, WM_ERASEBKGND = 0x14, WM_NCPAINT = 0x85;
            if ((m.Msg == WM_PAINT) || (m.Msg == WM_ERASEBKGND) || m.Msg == WM_NCPAINT)
            {
                if (this.BorderStyle == System.Windows.Forms.BorderStyle.FixedSingle)
                {
                    // The rectangle is sized from the control's Width and Height less one, drawn
                    // on a Graphics taken from the window handle.
                    using (Graphics gp = Graphics.FromHwnd(this.Handle))
                    {
                        using (Pen mp = new Pen(this._borderColor))
                        {
                            gp.DrawRectangle(mp, 0, 0, this.Width - 1, this.Height - 1);
                            // The watermark is drawn from inside the FixedSingle branch, so with
                            // any other BorderStyle no watermark appears.
                            this.WmPaint(ref m);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 消息处理  绘制水印标题
        /// </summary>
        /// <param name="m">消息</param>
        private void WmPaint(ref Message m)
        {
            using (Graphics graphics = Graphics.FromHwnd(this.Handle))
            {
                // All three conditions must hold: no text, a non-empty title and no focus, so the
                // watermark vanishes as soon as the box gets focus or holds text.
                if (this.Text.Length == 0 && !string.IsNullOrEmpty(this._watermarkTitle) && !this.Focused)
                {
                    string s = this.WatermarkFormat.ToString();
                    TextFormatFlags flag = (TextFormatFlags)System.Enum.Parse(typeof(TextFormatFlags), s);
                    // EndEllipsis cuts a title too long for the client rectangle with an ellipsis;
                    // under RightToLeft.Yes the title is also right-aligned and laid out right to
                    // left.
                    TextFormatFlags flags = TextFormatFlags.EndEllipsis | flag;
                    if (this.RightToLeft == RightToLeft.Yes)
                    {
                        flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
                    }
                    TextRenderer.DrawText(graphics, this._watermarkTitle, this.Font, this.ClientRectangle, this._watermarkColor, flags);
                }
            }
        }
        #endregion
    }
}
