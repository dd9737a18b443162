/*
 * Tells the embedded web page that focus left the web area by running PC.webAreaBlur() in the
 * shared Chrome browser, but only while Global.IsChromeBack is set. AttetchWebAreaBlur hooks this
 * to mouse-down on the given controls and to the main form losing activation. webAreaBlur does the
 * same from any thread by marshalling onto the main form's UI thread.
 */
using GalviRia.Common;
using GalviRia.Extend.CEF;
using GalviRia.Util;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GalviRia.Extend.Focused
{
    /// <summary>
    /// 控件移出时通知内嵌网页恢复后退缩小功能
    /// </summary>
    public static class WebAreaBlurHelper
    {
        /// <summary>
        /// 给控件添加能够恢复内嵌网页后退功能
        /// </summary>
        /// <param name="frm"></param>
        public static void AttetchWebAreaBlur(this FrmMain frm, List<Control> controls)
        {
            // Handlers are added without removing earlier ones, so attaching twice runs the script
            // twice per event.
            controls.ForEach(c => c.MouseDown += InvokeWebAreaBlur);
            frm.Deactivate += InvokeWebAreaBlur;
        }

        private static void InvokeWebAreaBlur(object sender, EventArgs e)
        {
            try
            {
                // Every exception in this handler is swallowed, so mouse and deactivate events
                // never throw.
                if (Global.IsChromeBack)
                {
                    ChromWeb.Instance.Chrome.ExecuteJavaScriptAsync("PC.webAreaBlur()");
                }
            }
            catch (Exception)
            {
            }
        }

        public static void webAreaBlur()
        {
            // Invoke blocks the calling thread until the UI thread has issued the script call.
            FrmMain.Instance.Value.Invoke(new Action(() =>
            {
                try
                {
                    if (Global.IsChromeBack)
                    {
                        ChromWeb.Instance.Chrome.ExecuteJavaScriptAsync("PC.webAreaBlur()");
                    }
                }
                catch (Exception)
                {
                }
            }));
        }
    }
}
