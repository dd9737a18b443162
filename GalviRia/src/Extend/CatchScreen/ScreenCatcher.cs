/*
 * Takes a screenshot by running an external capture tool and returns the image as base64 text, or
 * null. CatchScreen rejects calls that come too soon after the last capture. It can hide the chat
 * window or main window first, then runs GetScreenByTool on the UI thread through FrmMain's Invoke
 * and restores the hidden window afterwards. GetScreenByTool reads the bitmap the tool leaves on
 * the clipboard and round-trips it through a PNG file.
 */
using Prism.Events;
using GalviRia.Forms;
using GalviRia.SystemSet;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace GalviRia.Extend.CatchScreen
{
    public class ScreenCatcher
    {
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern int ShowWindow(int hwnd, int nCmdShow);

        public static bool IsCatching = false;
        private Action resumeAction = null;
        /// <summary>
        /// Shared by all instances, this holds the time the last capture finished. CatchScreen uses
        /// it to reject calls that follow too closely.
        /// </summary>
        public static DateTime LastEndTime = DateTime.MinValue;

        public ScreenCatcher(CatchType type)
        {
            // CatchType.Default is resolved from the saved screenshot configuration; any other
            // value is used as given.
            if (type == CatchType.Default)
            {
                Type = (CatchType)model.systemset.SystemSetPara.CatchScreenConfig.CatchType;
            }
            else
            {
                Type = type;
            }
        }

        public CatchType Type { get; }

        public string CatchScreen()
        {
            // Calls made less than 0.2 seconds after the previous capture ended return null. For
            // example, an end at 10.10 s and a call at 10.25 s are 0.15 s apart, so the call is
            // rejected.
            if ((DateTime.Now - LastEndTime) < TimeSpan.FromSeconds(0.2d))
            {
                return null;
            }
            string result = null;
            try
            {
                // The body runs entirely on the UI thread before Invoke returns.
                FrmMain.Instance.Value.Invoke((Action)(() =>
                {
                    if (Type == CatchType.Hide)
                    {
                        var formList = new List<(Form, Size, Size)>();
                        foreach (Form item in System.Windows.Forms.Application.OpenForms)
                        {
                            if (item.Visible)
                            {
                                formList.Add((item, item.Size, item.MinimumSize));
                            }
                        }

                        // Forms are matched by their Name property. If the chat form is visible,
                        // only it is hidden; otherwise the main form is hidden, when visible.
                        if (formList.Exists(x => x.Item1.Name == nameof(FrmChatMsg)))
                        {
                            var chatMsgTuple = formList.Find(x => x.Item1.Name == nameof(FrmChatMsg));
                            var frm = chatMsgTuple.Item1;
                            frm.Visible = false;
                            frm.Enabled = false;
                        }
                        else
                        {
                            var mainFrameTuple = formList.Find(x => x.Item1.Name == nameof(FrmMain));
                            var frm = mainFrameTuple.Item1;
                            if (frm != null)
                            {
                                frm.Visible = false;
                                frm.Enabled = false;
                            }
                        }


                        // The restore action is kept in an instance field so the finally block can
                        // run it even when the capture throws. It restores the same form it hid,
                        // using the same formList.
                        resumeAction = () =>
                        {
                            FrmMain.Instance.Value.Invoke((Action)(() =>
                            {
                                if (formList.Exists(x => x.Item1.Name == nameof(FrmChatMsg)))
                                {
                                    var chatMsgTuple = formList.Find(x => x.Item1.Name == nameof(FrmChatMsg));
                                    var frm = chatMsgTuple.Item1;
                                    frm.Visible = true;
                                    frm.Enabled = true;
                                }
                                else
                                {
                                    var mainFrameTuple = formList.Find(x => x.Item1.Name == nameof(FrmMain));
                                    var frm = mainFrameTuple.Item1;
                                    if (frm != null)
                                    {
                                        frm.Visible = true;
                                        frm.Enabled = true;
                                    }
                                }
                            }));
                        };
                    }
                    result = GetScreenByTool();

                }));
            }
            catch (Exception ex)
            {
                PririVio.SeqNlog.Logger.Default.Error(ex.Message, ex);
            }
            finally
            {
                // This runs whether or not the capture succeeded. resumeAction stays null unless
                // Type is Hide, and LastEndTime is set after the restore, so the 0.2-second gap is
                // measured from the end of the restore.
                resumeAction?.Invoke();
                LastEndTime = DateTime.Now;
            }
            return result;
        }
        public string GetScreenByTool()
        {
            string result = null;
            // Clearing first means any bitmap found after the tool exits was put there by the
            // tool. The call blocks until the tool exits, and it runs on the UI thread when
            // reached through CatchScreen.
            Clipboard.Clear();
            var proc = Process.Start(Common.ConstOperation.getInstallPath() + "\\tools\\CatchScreen.exe");
            proc.WaitForExit();
            proc.Close();
            IDataObject data = null;
            data = Clipboard.GetDataObject();
            // If no bitmap is on the clipboard, null is returned and no file is written. Otherwise
            // the image is saved under a random name in the message image folder and read back as
            // base64, but only if the file exists.
            if (data.GetDataPresent(typeof(System.Drawing.Bitmap)))
            {
                string name = Util.ToolUtils.getRandomId();
                var filepath = Common.ConstOperation.getInstallPath() + "\\message\\image\\" + name + ".png";
                using (System.Drawing.Image image = (System.Drawing.Image)data.GetData(
                    typeof(System.Drawing.Bitmap)))
                {
                    image.Save(filepath);
                }
                if (Util.Doc.existPath(filepath))
                {
                    result = Util.ToolUtils.ImageBase64String(filepath);
                }
            }
            return result;
        }
    }
}
