/*
 * Flashes a form's taskbar button through the Win32 FlashWindowEx call.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GalviRia.Util
{
    public static class FlashHelper
    {
        public const uint FLASHW_ALL = 3;
        public const uint FLASHW_CAPTION = 1;
        public const uint FLASHW_STOP = 0;
        public const uint FLASHW_TIMER = 4;
        public const uint FLASHW_TIMERNOFG = 12;
        public const uint FLASHW_TRAY = 2;

        [DllImport("User32.dll", CharSet = CharSet.Unicode)]
        static extern void FlashWindowEx(ref FLASHWINFO pwfi);

        public static void FlashWin(this Form form)
        {
            // Invoke runs the work on the form's UI thread and blocks the caller until it has
            // finished; it needs the form's handle to exist.
            form.Invoke(new Action(() =>
            {
                FLASHWINFO fInfo = new FLASHWINFO();
                fInfo.cbSize = Convert.ToUInt32((Marshal.SizeOf(fInfo)));
                fInfo.hwnd = form.Handle;
                // FLASHW_TRAY | FLASHW_TIMERNOFG is 2 | 12 = 14: only the taskbar button flashes,
                // and it keeps flashing until the window comes to the foreground. dwTimeout sets
                // the flash rate to 500 ms.
                fInfo.dwFlags = FLASHW_TRAY | FLASHW_TIMERNOFG;
                fInfo.uCount = 10;
                fInfo.dwTimeout = 500;
                FlashWindowEx(ref fInfo);
            }));
        }
        /// <summary>
        /// The fields must stay in this order to match the native FLASHWINFO layout, and cbSize
        /// must hold the struct's marshalled size.
        /// </summary>
        public struct FLASHWINFO
        {
            public uint cbSize;
            public IntPtr hwnd;
            public uint dwFlags;
            public uint uCount;
            public uint dwTimeout;
        }
    }
}
