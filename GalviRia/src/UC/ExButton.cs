/*
 * A flat, borderless button with a blue background and white text that ignores further clicks for
 * a set time after each accepted click. OnClick starts a timer and raises a running flag. Until
 * the timer's first tick stops it and clears the flag, later clicks return without raising Click.
 * When ShowBorder is set, OnPaint draws a solid border in BorderColor over the base painting.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalviRia.UC
{
    public class ExButton : Button
    {
        private Color _borderColor;
        [System.ComponentModel.Description("是否显示边框")]
        public bool ShowBorder
        {
            get { return _showBorder; }
            set { _showBorder = value; }
        }

        [System.ComponentModel.Description("边框颜色")]
        public Color BorderColor
        {
            get { return _borderColor; }
            set
            {
                _borderColor = value;
            }
        }

        /// <summary>
        /// Lockout length in milliseconds after an accepted click, also used as the timer interval.
        /// </summary>
        private int _invalidTime = 2500;
        [System.ComponentModel.Description("按钮点击失效时间，默认为2500毫秒")]
        public int InvalidTime
        {
            get { return _invalidTime; }
            set
            {
                // Negative values are clamped to zero; the timer is given at least one millisecond.
                if (value < 0)
                    _invalidTime = 0;
                else
                { _invalidTime = value; }
                // Timer.Interval rejects values below 1, so an InvalidTime of 0 still gives a 1 ms
                // lockout.
                timer.Interval = Math.Max(1, _invalidTime);
            }
        }

        private bool _isRunning = false;
        private bool _showBorder = false;

        public ExButton()
        {
            this.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            // Read before BackColor is replaced on the next lines, so a shown border starts in the
            // control's default back color, not the blue.
            _borderColor = this.BackColor;
            this.FlatAppearance.BorderSize = 0;
            this.BackColor = System.Drawing.Color.FromArgb(8, 160, 241);
            this.Font = new System.Drawing.Font("微软雅黑", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ForeColor = System.Drawing.Color.White;
            timer = new Timer();
            // The timer must exist before InvalidTime is written, because that setter assigns
            // timer.Interval.
            timer.Interval = InvalidTime;
            timer.Tick += Timer_Tick;
        }

        private Timer timer = null;
        ~ExButton()
        {
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
            Dispose(false);
        }
        private void Timer_Tick(object sender, EventArgs e)
        {
            // Stopping here makes the tick fire once per accepted click, and clearing the flag
            // lets the next click through.
            timer.Stop();
            _isRunning = false;
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            if (_showBorder)
            {
                // Drawn after the base painting so the border sits on top, along the edge of the
                // client rectangle.
                ControlPaint.DrawBorder(pevent.Graphics, this.ClientRectangle,
                    _borderColor, ButtonBorderStyle.Solid);
            }
        }

        protected override void OnClick(EventArgs e)
        {
            // With the default 2500 ms, a second click 1 s after the first is dropped, while one
            // at 3 s is handled.
            if (_isRunning) return;
            // The flag is raised before base.OnClick, so a click triggered from inside a Click
            // handler is also ignored.
            timer.Start();
            _isRunning = true;
            base.OnClick(e);
        }
    }
}
