using System.Windows.Controls;

namespace PririVio.WPF.Controls
{
    /// <summary>
    /// 标题栏上的图片按钮
    /// </summary>
    public class ImageButton : Button
    {
    }
}
