/*
 * Defines a grid column whose cell template is DataGridViewActionButtonCell, with a fixed default
 * header text.
 */
using System.Windows.Forms;

namespace GalviRia.UC
{
    public class DataGridViewActionButtonColumn : DataGridViewColumn
    {
        public DataGridViewActionButtonColumn()
        {

            CellTemplate = new DataGridViewActionButtonCell();
            HeaderText = "操作";
        }
    }
}
