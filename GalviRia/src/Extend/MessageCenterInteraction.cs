/*
 * Exposes window and navigation actions for the message center, each turning a request into work
 * on the message center window, the main form or a script call in the ChromWeb browser. Most
 * actions share one 100 ms debounce through lastTime, so any two calls within that gap keep only
 * the first, even if they are different methods. The locating actions first show the main form
 * through its Invoke, then call a PC function in the page, passing the message through
 * ToScriptArgument. ShowSystemSet opens a modal settings window on the main form's thread and
 * guards against opening a second copy.
 */
using GalviRia.Extend.CEF;
using GalviRia.Forms;
using GalviRia.Util;
using PririVio.WPF.Common;
using System;
using System.Text;
using System.Windows;

namespace GalviRia.Extend
{
    class MessageCenterInteraction : CEFBase
    {
        /// <summary>
        /// 关闭窗体方法
        /// </summary>
        public void Close()
        {
            // With calls at 0 ms, 50 ms and 120 ms, the second returns and the third runs, because
            // only accepted calls update lastTime.
            if (DateTime.Now - lastTime < TimeSpan.FromMilliseconds(100)) return;
            lastTime = DateTime.Now;
            FrmMessageCenter.Instance.Value.SetClose();
        }

        /// <summary>
        /// 最小化
        /// </summary>
        public void Min()
        {
            if (DateTime.Now - lastTime < TimeSpan.FromMilliseconds(100)) return;
            lastTime = DateTime.Now;
            FrmMessageCenter.Instance.Value.SetMin();
        }

        /// <summary>
        /// 还原并显示
        /// </summary>
        public void Normal()
        {
            if (DateTime.Now - lastTime < TimeSpan.FromMilliseconds(100)) return;
            lastTime = DateTime.Now;
            FrmMessageCenter.Instance.Value.SetNormal();
            // Restores the window state before showing it, so a minimized window comes back at its
            // normal size.
            FrmMessageCenter.Instance.Value.SetShow();
        }

        /// <summary>
        /// 定位到日志
        /// </summary>
        public void logLocation(string msg)
        {
            if (DateTime.Now - lastTime < TimeSpan.FromMilliseconds(100)) return;
            lastTime = DateTime.Now;
            FrmMain.Instance.Value.Invoke(new Action(() =>
            {
                FrmMain.GetInstance().ShowMainFrm();
            }));
            // The page receives the value parsed from the message text, not the raw text.
            ChromWeb.Instance.Chrome.ExecuteJavaScriptAsync($"PC.logPosition({ToScriptArgument(msg)})");
        }

        /// <summary>
        /// 定位到任务
        /// </summary>
        public void taskLocation(string msg)
        {
            if (DateTime.Now - lastTime < TimeSpan.FromMilliseconds(100)) return;
            lastTime = DateTime.Now;
            FrmMain.Instance.Value.Invoke(new Action(() =>
            {
                FrmMain.GetInstance().ShowMainFrm();
            }));
            ChromWeb.Instance.Chrome.ExecuteJavaScriptAsync($"PC.locationTask({ToScriptArgument(msg)})");
        }

        /// <summary>
        /// 查看详情
        /// </summary>
        public void locationDetails(string msg)
        {
            if (DateTime.Now - lastTime < TimeSpan.FromMilliseconds(100)) return;
            lastTime = DateTime.Now;
            FrmMain.Instance.Value.Invoke(new Action(() =>
            {
                FrmMain.GetInstance().ShowMainFrm();
            }));
            ChromWeb.Instance.Chrome.ExecuteJavaScriptAsync($"PC.lookDetailApp({ToScriptArgument(msg)})");
        }

        /// <summary>
        /// 查看详情-Url
        /// </summary>
        public void locationDetailsUrl(string msg)
        {
            if (DateTime.Now - lastTime < TimeSpan.FromMilliseconds(100)) return;
            lastTime = DateTime.Now;
            // Unlike locationDetails, this does not bring the main form forward; it only calls the
            // page.
            ChromWeb.Instance.Chrome.ExecuteJavaScriptAsync($"PC.lookDetailApp({ToScriptArgument(msg)})");
        }

        /// <summary>
        /// 文件夹定位
        /// </summary>
        public void locationFile(string msg)
        {
            if (DateTime.Now - lastTime < TimeSpan.FromMilliseconds(100)) return;
            lastTime = DateTime.Now;
            FrmMain.Instance.Value.Invoke(new Action(() =>
            {
                FrmMain.GetInstance().ShowMainFrm();
            }));
            ChromWeb.Instance.Chrome.ExecuteJavaScriptAsync($"PC.locationFileHandle({ToScriptArgument(msg)})");
        }

        /// <summary>
        /// 解红通知
        /// </summary>
        public void showUnlockFile(string msg)
        {
            if (DateTime.Now - lastTime < TimeSpan.FromMilliseconds(100)) return;
            lastTime = DateTime.Now;
            FrmMain.Instance.Value.Invoke(new Action(() =>
            {
                FrmMain.GetInstance().ShowMainFrm();
            }));
            ChromWeb.Instance.Chrome.ExecuteJavaScriptAsync($"PC.lookUnlockDetailsHandle({ToScriptArgument(msg)})");
        }

        /// <summary>
        /// 实名认证
        /// </summary>
        public void realNameAuthHandle()
        {
            if (DateTime.Now - lastTime < TimeSpan.FromMilliseconds(100)) return;
            lastTime = DateTime.Now;
            FrmMain.Instance.Value.Invoke(new Action(() =>
            {
                FrmMain.GetInstance().ShowMainFrm();
            }));
            // Takes no message, so the script function is called with no argument.
            ChromWeb.Instance.Chrome.ExecuteJavaScriptAsync($"PC.realNameAuthHandle()");
        }

        /// <summary>
        /// 通知中心埋点统计
        /// </summary>
        public void buryingPoint(string msg)
        {
            // Not debounced, so every call reaches the page and lastTime is left unchanged.
            ChromWeb.Instance.Chrome.ExecuteJavaScriptAsync($"PC.handlePCBurring({ToScriptArgument(msg)})");
        }

        /// <summary>
        /// 将消息内容作为 JSON 数据传入脚本
        /// </summary>
        private static string ToScriptArgument(string msg)
        {
            // Null, empty or whitespace text yields nothing, which gives a call with no argument,
            // such as PC.logPosition().
            if (string.IsNullOrWhiteSpace(msg)) return string.Empty;
            var sb = new StringBuilder("JSON.parse(\"");
            foreach (char c in msg)
            {
                if (c == '\\' || c == '"')
                    sb.Append('\\').Append(c);
                else if (c < 0x20 || c == '\u2028' || c == '\u2029' || c == '<' || c == '>')
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
                else
                    sb.Append(c);
            }
            return sb.Append("\")").ToString();
        }

        /// <summary>
        /// MinValue lets the first call pass the debounce.
        /// </summary>
        private DateTime lastTime = DateTime.MinValue;
        /// <summary>
        /// 系统设置
        /// </summary>
        private bool _SettingOpen = false;

        public void ShowSystemSet()
        {
            if (DateTime.Now - lastTime < TimeSpan.FromMilliseconds(100))
                return;
            lastTime = DateTime.Now;
            FrmMain.GetInstance().Invoke(new Action(() =>
            {
                // ShowDialog keeps processing messages while it is open, so another queued call
                // can reach this point; the flag makes that call return instead of opening a
                // second settings window.
                if (_SettingOpen)
                    return;
                _SettingOpen = true;
                new PririVio.WPF.Windows.SystemSettingManage(new SystemSet.SystemSetManage()) { IsMessageCenter = true }.ShowDialog();//系统设置
                // Cleared only after the dialog closes, so the next request can open it again.
                _SettingOpen = false;
            }));
        }
    }
}
