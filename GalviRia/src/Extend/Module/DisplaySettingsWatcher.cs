using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GalviRia.Extend.Module
{
    /// <summary>
    /// Windows 显示设置变更监视器
    /// </summary>
    public class DisplaySettingsWatcher
    {
        /// <summary>
        /// dpi x
        /// </summary>
        float dpiX;

        #region 通过读取显示DPI方式，来确定是否需要改变
        /// <summary>
        /// Gets the dc.
        /// </summary>
        /// <param name="ptr">The PTR.</param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr ptr);

        /// <summary>
        /// Gets the device caps.
        /// </summary>
        /// <param name="hdc">The HDC.</param>
        /// <param name="nIndex">Index of the n.</param>
        /// <returns></returns>
        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        /// <summary>
        /// Every DC obtained with GetDC has to be released with ReleaseDC, or GDI handles leak.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDc);

        /// <summary>
        /// Physical desktop width in pixels, which scaling does not change.
        /// </summary>
        private const int DESKTOPHORZRES = 118;
        /// <summary>
        /// Logical screen width, which shrinks as the scaling factor rises.
        /// </summary>
        private const int HORZRES = 8;
        /// <summary>
        /// 获取系统DPI
        /// </summary>
        /// <returns></returns>
        public float GetScaleX()
        {
            IntPtr hDC = GetDC(IntPtr.Zero);

            // The scale is the physical width over the logical width. For example, 1920 / 1536
            // gives 1.25 at 125% scaling.
            float m_scaleX = (float)GetDeviceCaps(hDC, DESKTOPHORZRES) / GetDeviceCaps(hDC, HORZRES);

            ReleaseDC(IntPtr.Zero, hDC);

            return m_scaleX;
        }
        #endregion

        /// <summary>
        /// 当[系统外观] 显示调整为 125% 或者 150%时，如果调整项比较注意，需调整窗体的布局（部分控件未更新位置）
        /// </summary>
        public EventHandler ScreenSettingChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="DisplaySettingsWatcher"/> class.
        /// </summary>
        public DisplaySettingsWatcher(Control control)
        {
            // The starting scale is kept so later events can tell a real scale change from other
            // display changes.
            dpiX = GetScaleX();

            // SystemEvents holds a reference to this handler, so the watcher stays alive as long
            // as the subscription does.
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
        }

        /// <summary>
        /// Handles the DisplaySettingsChanged event of the SystemEvents control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            float curDpiX = GetScaleX();

            // Resolution or monitor changes that keep the same scale do not raise
            // ScreenSettingChanged.
            if (dpiX != curDpiX)
            {
                dpiX = curDpiX;

                ScreenSettingChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
