/*
 * A DataGridViewColumn whose cells are ExLableViewControl, passed as the template in the
 * constructor.
 */
using System;
using System.Windows.Forms;

namespace GalviRia.UC
{
    public class LableColumn : DataGridViewColumn
    {
        public LableColumn() : base(new ExLableViewControl())
        {
        }
        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // Null passes this check, and so does any subclass of ExLableViewControl, because
                // IsAssignableFrom accepts derived types.
                if (value != null && !typeof(ExLableViewControl).IsAssignableFrom(value.GetType()))
                {
                    throw new InvalidCastException("Must be a ExLableViewControl");
                }
                base.CellTemplate = value;
            }
        }
    }
}
