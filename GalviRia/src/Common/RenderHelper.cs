using System.Windows.Forms;
using GalviRia.Extend.Frm;

namespace GalviRia.Common
{
    /// <summary>
    /// 无边框窗体的拖动
    /// </summary>
    public class RenderHelper
    {
        /// <summary>
        /// 按住鼠标时调用，交给系统移动窗体（FormExtend.DragMoveOn）
        /// </summary>
        public static void MoveWindow(Form form)
        {
            form.DragMoveOn();
        }
    }
}
