using System.Windows.Forms;

namespace GalviRia.Common
{
    /// <summary>
    /// 无边框窗体的拖动
    /// </summary>
    public class RenderHelper
    {
        private const int WM_SYSCOMMAND = 0x0112;
        private const int SC_MOVE = 0xF010;
        private const int HTCAPTION = 0x0002;

        /// <summary>
        /// 按住鼠标时调用，交给系统移动窗体
        /// </summary>
        public static void MoveWindow(Form form)
        {
            Win32.ReleaseCapture();
            Win32.SendMessage(form.Handle, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);
        }
    }
}
