using System.Windows.Forms;

namespace GalviRia.UC
{
    /// <summary>
    /// 界面统一使用的标签
    /// </summary>
    public class ExLabel : Label
    {
    }
}
