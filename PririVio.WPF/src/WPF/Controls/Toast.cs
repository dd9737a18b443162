using System;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PririVio.WPF.Controls
{
    /// <summary>
    /// 提示条，放入面板后到时自动移除
    /// </summary>
    public class Toast : ContentControl
    {
        /// <summary>
        /// 到时后从所在面板中移除自己
        /// </summary>
        public void SetTimeClose(TimeSpan time)
        {
            var timer = new DispatcherTimer { Interval = time };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                (Parent as Panel)?.Children.Remove(this);
            };
            timer.Start();
        }
    }

    /// <summary>
    /// 执行结果提示条
    /// </summary>
    public class ToastResult : Toast
    {
    }
}
