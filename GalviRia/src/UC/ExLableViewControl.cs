/*
 * A string-valued text cell whose editing control is ExLableView, with an empty string for new
 * rows. LableColumn uses it as its cell template.
 */
using System;
using System.Windows.Forms;

namespace GalviRia.UC
{
    public class ExLableViewControl : DataGridViewTextBoxCell
    {
        public ExLableViewControl()
        {

        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            // The grid builds its editing control from EditType, so the control found here is cast
            // to ExLableView.
            ExLableView lb = DataGridView.EditingControl as ExLableView;
            // Convert to string, matching ValueType; new rows start as an empty string.
            lb.Text = Convert.ToString(Value);
        }

        public override Type EditType => typeof(ExLableView);

        public override Type ValueType => typeof(string);

        public override object DefaultNewRowValue => string.Empty;
    }
}
