using System.Windows.Controls.Primitives;

namespace PririVio.WPF.Controls
{
    /// <summary>
    /// 提示弹出层
    /// </summary>
    public class PopupEx : Popup
    {
    }
}
