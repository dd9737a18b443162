/*
 * Looks up the system text for a Win32 error code through the Kernel32 FormatMessage function.
 */
using System;
using System.Runtime.InteropServices;

namespace PririVio.Common
{
    ///<summary>
    /// 错误信息
    ///</summary>
    public static class ErrMsgUtils
    {
        [DllImport("Kernel32.dll")]
        public static extern int FormatMessage(int flag, ref IntPtr source, int msgid, int langid, ref string buf, int size, ref IntPtr args);

        public static string GetSysErrMsg(int errCode)
        {
            IntPtr tempptr = IntPtr.Zero;
            String msg = null;
            // One zero pointer is passed as both source and argument list, and msg is returned as
            // FormatMessage leaves it.
            FormatMessage(0x1300, ref tempptr, errCode, 0, ref msg, 255, ref tempptr);
            return msg;
        }

    }
}
