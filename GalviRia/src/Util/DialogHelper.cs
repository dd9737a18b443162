/*
 * Shows a form modally while making it owned by an optional parent, and releases that ownership
 * once the dialog closes.
 */
using System.Windows.Forms;

namespace GalviRia.Util
{
    public static class DialogHelper
    {
        public static DialogResult ShowDialogEx(this Form dialogForm, Form parentForm = null)
        {
            parentForm?.AddOwnedForm(dialogForm);
            DialogResult result = dialogForm.ShowDialog();
            parentForm?.RemoveOwnedForm(dialogForm);
            return result;
        }
    }
}
