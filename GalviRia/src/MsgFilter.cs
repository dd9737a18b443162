/*
 * Intercepts window message 33008 across the whole application, shows the singleton main form and
 * consumes the message.
 */
using System.Windows.Forms;

namespace GalviRia
{
    class MsgFilter : IMessageFilter
    {
        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == 33008)
            {
                //显示主窗口
                FrmMain.Instance.Value.ShowMainFrm();
                return true;
            }
            return false;
        }
    }
}
