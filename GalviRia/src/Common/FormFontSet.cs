/*
 * SetFont takes a control collection; its empty body changes nothing.
 */
using System.Windows.Forms;

namespace GalviRia.Common
{
    internal class FormFontSet
    {
      
        public static void SetFont(Control.ControlCollection control)
        {
           
        }
    }
}
