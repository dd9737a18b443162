/*
 * Finishes the message-center form: it shows and sizes the window, changes its display state, and
 * passes server messages into the embedded browser page. Show is the handler the constructor
 * subscribes on the UI thread for "initData" messages sent to "messageCenter". It resets the size
 * limits, sets the page zoom from the screen DPI, raises the window without activating it, and
 * re-measures the title bar once the page has had time to lay out. The UI-state methods go through
 * Invoke so other threads can call them. SendMessage and readMessage call page functions with the
 * message turned into a JS JSON.parse argument by ToJsonArgument.
 */
using CefSharp;
using Microsoft.CSharp.RuntimeBinder;
using Prism.Events;
using GalviRia.Extend.CEF;
using PririVio.Model.EventModels;
using System;
using System.Drawing;
using System.Linq.Expressions;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace GalviRia.Forms
{
    /// <summary>
    /// 站内信窗口
    /// </summary>
    public partial class FrmMessageCenter : Form
    {
        private async void Show(CEFMessageLifeEvent x)
        {
            // Is1stTime is static, so only the first Show across the process waits an extra 500
            // ms.
            if (Is1stTime)     //如果是首次打开
            { await System.Threading.Tasks.Task.Delay(500); Is1stTime = false; }

            minWidth = 328;  //重置窗体默认尺寸
            minHeight = 480;
            defaultWidth = minWidth;
            defaultHeight = minHeight;
            this.MinimumSize = new Size(minWidth, minHeight);   //应用窗口最小尺寸
            Rectangle workingArea = Screen.GetWorkingArea(this);  //获取屏幕工作区
            this.MaximumSize = workingArea.Size;
            this.WindowState = FormWindowState.Normal;          //恢复窗口尺寸

            float sacling = GetWinScaling(); //获取窗口缩放比
            // GetWinScaling maps DPI to a CEF zoom level. For example, 120 DPI falls in the
            // under-132 band and gives level -1, and anything under 108 gives 0.
            CefSharp.WebBrowserExtensions.SetZoomLevel(Util.ChromWeb.Instance.MessageBrowser.GetBrowser(), GetWinScaling());
            // -1 is HWND_TOPMOST. The flags are SHOWWINDOW, NOACTIVATE, NOSIZE and NOMOVE, so the
            // window is shown topmost without taking focus.
            SetWindowPos(this.Handle, -1, (workingArea.Width - defaultWidth) / 2, (workingArea.Height - defaultHeight) / 2, defaultWidth, defaultHeight, 0x0040 | 0x0010 | 0x0001 | 0x0002); //通知站内信窗口打开,不抢占前端焦点
            this.ShowInTaskbar = true; //始终在任务栏显示

            // The pause gives the page time to lay out before ReSizeTitleBar measures its
            // elements.
            await System.Threading.Tasks.Task.Delay(500);
            ReSizeTitleBar();

            this.BringToFront();
            Enabled = true;


        }



        #region UI状态
        /// <summary>
        /// 隐藏站内信窗口
        /// </summary>
        internal void SetClose()
        {
            this.Invoke(new Action(() =>
            {
                this.Visible = false;
            }));
        }
        /// <summary>
        /// 站内信设置为极简模式
        /// </summary>
        internal void SetMin()
        {
            this.Invoke(new Action(() =>
            {
                // The height must be set before SetLocation, which places the window at the
                // bottom-right of the working area using the current height.
                this.Height = 80;
                SetLocation();
            }));

        }

        /// <summary>
        /// 避免被应用其它窗口压住
        /// </summary>
        internal void SetShow()
        {
            this.Invoke(new Action(() =>
            {
                SetWindowPos(this.Handle, -1, 0, 0, 0, 0, 0x0002 | 0x0010 | 0x0001 | 0x0040);
            }));
        }

        /// <summary>
        /// 站内信设置为显示尺寸
        /// </summary>
        internal void SetNormal()
        {
            this.Invoke(new Action(() =>
            {
                this.Height = 440;
                SetLocation();
                this.WindowState = FormWindowState.Normal;
            }));
        }
        #endregion


        /// <summary>
        /// 推送站内信
        /// </summary>
        /// <param name="msg">服务器端推送的站内信消息</param>
        public void SendMessage(string msg)
        {
            Extend.CEF.CEFBrowserExtend.ExecuteJavaScriptAsync(Util.ChromWeb.Instance.MessageBrowser, "PC.relyLogin(" + ToJsonArgument(msg) + ")");
        }

        /// <summary>
        /// 将消息内容作为字符串字面量传入页面，并在页面中解析为 JSON 对象
        /// </summary>
        private static string ToJsonArgument(string msg)
        {
            // A blank message yields an empty string, so the page function is called with no
            // argument.
            if (string.IsNullOrWhiteSpace(msg))
                return string.Empty;
            var sb = new StringBuilder("JSON.parse(\"");
            foreach (char c in msg)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\'': sb.Append("\\'"); break;
                    case '<': sb.Append("\\u003c"); break;
                    case '>': sb.Append("\\u003e"); break;
                    case '\u2028': sb.Append("\\u2028"); break;
                    case '\u2029': sb.Append("\\u2029"); break;
                    default:
                        if (c < 0x20)
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.Append("\")").ToString();
        }


        /// <summary>
        /// 标记站内信为已读
        /// </summary>
        /// <param name="msg">服务器端推送的站内信消息</param>
        public void readMessage(string msg)
        {
            Extend.CEF.CEFBrowserExtend.ExecuteJavaScriptAsync(Util.ChromWeb.Instance.MessageBrowser, "PC.handleReadMsg(" + ToJsonArgument(msg) + ")");
        }
    }
}
