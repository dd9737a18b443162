using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalviRia.UC
{
    /// <summary>
    /// 图片按钮：BackgroundImage 为常态，鼠标移入显示 ImageHover，按下显示 ImagePress，中间绘制 ButtonText
    /// </summary>
    public class ExImageButton : Control
    {
        public delegate void ClickEventHandler(object sender, EventArgs e);
        public new event ClickEventHandler Click;

        private bool hover = false;
        private bool press = false;

        public string ButtonText { get; set; }
        public string DisplayType { get; set; }
        public Image ImageHover { get; set; }
        public Image ImagePress { get; set; }

        public ExImageButton()
        {
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.SupportsTransparentBackColor, true);
            this.Cursor = Cursors.Hand;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Image image = press && ImagePress != null ? ImagePress : hover && ImageHover != null ? ImageHover : BackgroundImage;
            if (image != null)
            {
                e.Graphics.DrawImage(image, ClientRectangle);
            }
            TextRenderer.DrawText(e.Graphics, ButtonText, Font, ClientRectangle, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (BackgroundImage == null) base.OnPaintBackground(e);
            else e.Graphics.Clear(BackColor);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            hover = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            hover = press = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            press = true;
            Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            press = false;
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            Click?.Invoke(this, e);
        }
    }
}
