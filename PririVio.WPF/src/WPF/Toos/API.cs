using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace PririVio.WPF.Toos
{
    /// <summary>
    /// 任务栏闪烁
    /// </summary>
    public static class API
    {
        private const uint FLASHW_STOP = 0;
        private const uint FLASHW_TRAY = 2;
        private const uint FLASHW_TIMERNOFG = 12;

        [StructLayout(LayoutKind.Sequential)]
        private struct FLASHWINFO
        {
            public uint cbSize;
            public IntPtr hwnd;
            public uint dwFlags;
            public uint uCount;
            public uint dwTimeout;
        }

        [DllImport("User32.dll", CharSet = CharSet.Unicode)]
        static extern bool FlashWindowEx(ref FLASHWINFO pwfi);

        /// <summary>
        /// 任务栏按钮闪烁，直到窗口回到前台
        /// </summary>
        public static void FlashWindowEx<T>(T window) where T : Window
        {
            Flash(window, FLASHW_TRAY | FLASHW_TIMERNOFG);
        }

        /// <summary>
        /// 停止闪烁
        /// </summary>
        public static void NotFlashWindowEx<T>(T window) where T : Window
        {
            Flash(window, FLASHW_STOP);
        }

        private static void Flash(Window window, uint flags)
        {
            FLASHWINFO fInfo = new FLASHWINFO();
            fInfo.cbSize = Convert.ToUInt32(Marshal.SizeOf(fInfo));
            fInfo.hwnd = new WindowInteropHelper(window).Handle;
            fInfo.dwFlags = flags;
            fInfo.uCount = uint.MaxValue;
            fInfo.dwTimeout = 0;
            FlashWindowEx(ref fInfo);
        }
    }
}
