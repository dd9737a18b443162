/*
 * Declares the user32 calls for registering and removing system-wide hot keys, and the integer ids
 * the program passes as their id argument.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GalviRia.Util
{
    public class HotKey
    {
        /// <summary>
        /// Returns false on failure, for example when the key combination is already registered.
        /// SetLastError lets Marshal.GetLastWin32Error report the reason.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool RegisterHotKey(System.IntPtr hWnd, int id, KeyModifiers fsModifiers, Keys vk);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool UnregisterHotKey(System.IntPtr hWnd, int id);

        //截屏 ctrl+shift+Q
        public const int CatchScreenId = 108;

        //发送聊天消息热键 
        public const int SendProjectChat = 100;
        public const int SendChat = 101;

        //全局搜索 alt+shift+x
        public const int GlobalSearch = 109;
    }
}
