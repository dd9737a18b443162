using System;
using System.Runtime.InteropServices;

namespace GalviRia.Common
{
    /// <summary>
    /// 窗口相关的 Windows API
    /// </summary>
    public class Win32
    {
        public const int WM_HOTKEY = 0x0312;
        public const int WM_DISPLAYCHANGE = 0x007E;

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int FindWindow(string className, string windowName);

        [DllImport("user32.dll")]
        public static extern bool AddClipboardFormatListener(IntPtr hwnd);

        [DllImport("user32.dll")]
        public static extern bool RemoveClipboardFormatListener(IntPtr hwnd);
    }

    /// <summary>
    /// 进程间传递唤醒参数（WM_COPYDATA）
    /// </summary>
    public class Win32Helper
    {
        public const int WM_COPYDATA = 0x004A;

        [StructLayout(LayoutKind.Sequential)]
        public struct CopyDataStruct
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(int hWnd, int msg, int wParam, ref CopyDataStruct lParam);

        [DllImport("user32.dll")]
        public static extern void SwitchToThisWindow(IntPtr hWnd, bool altTab);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
    }

    /// <summary>
    /// 运行中的程序收到唤醒链接：查询链接参数，提示下载其中的文件
    /// </summary>
    public class WakeupHelper
    {
        public static void Wakeup(string args)
        {
            try
            {
                string result = ServerOperation.QueryWakeUpArgs(args);
                if (ServerResultCodes.C0 != Util.ToolUtils.getJson(result, ConstOperation.KeyOfCode))
                {
                    PririVio.SeqNlog.Logger.Default.Error("唤醒失败");
                    return;
                }
                string text = Util.ToolUtils.getJson(Util.ToolUtils.getJson(result, ConstOperation.KeyOfDatas), "text");
                Global.WakeUpArgs = args;
                Global.WakeUpDownloadFiles = text;
                FrmMain.GetInstance().WakeUpDowmloadFiles(text, 1);
            }
            catch (Exception ex)
            {
                PririVio.SeqNlog.Logger.Default.Error("唤醒失败：" + ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// 标题栏按钮
    /// </summary>
    public enum ButtonType
    {
        Minimum,
        Maximum,
        Restore,
        Close,
        Audit,
        RedAudit,
        CommonSet,
        LockWin,
        QQ,
        TransList,
        Other
    }

    /// <summary>
    /// 按钮状态
    /// </summary>
    public enum ButtonStatus
    {
        Normal,
        Hover,
        Press
    }

    /// <summary>
    /// 文档操作（异常文件处理记录）
    /// </summary>
    public enum DocOperation
    {
        Manualunlocking = 1,
        Fileonlinebackup = 2
    }

    /// <summary>
    /// 上传失败原因（异常文件表）
    /// </summary>
    public enum UploadFail
    {
        Manualunlocking = 1
    }
}
