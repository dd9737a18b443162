using System.Windows.Forms;

namespace GalviRia.UC
{
    /// <summary>
    /// “操作”列的按钮单元格
    /// </summary>
    public class DataGridViewActionButtonCell : DataGridViewButtonCell
    {
    }
}
