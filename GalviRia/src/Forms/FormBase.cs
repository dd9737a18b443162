/*
 * Window base class that handles WM_COPYDATA messages from other processes. It reads the string
 * payload and passes it to WakeupHelper.Wakeup only when the payload contains "rdcloud"; every
 * other message goes to the normal Form handling.
 */
using GalviRia.Common;
using PririVio.Utils;
using System;
using System.Windows.Forms;

namespace GalviRia.Forms
{

    public class FormBase : Form
    {
        private const int WM_COPYDATA = 0x004A;

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_COPYDATA:
                    Win32Helper.CopyDataStruct st = default;
                    Type mytype = st.GetType();
                    st = (Win32Helper.CopyDataStruct)m.GetLParam(mytype);
                    string strData = st.lpData;

                    if (string.IsNullOrEmpty(strData) || !strData.Contains("rdcloud"))
                    {
                        // Returning here skips base.WndProc, so the copy-data message is consumed
                        // and nothing else handles it.
                        return;
                    }

                    WakeupHelper.Wakeup(strData);

                    break;

                default:
                    base.WndProc(ref m);
                    break;
            }
        }
    }

}
