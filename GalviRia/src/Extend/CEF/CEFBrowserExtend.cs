/*
 * Extension methods that run JavaScript in a ChromiumWebBrowser's main frame. One awaits the
 * script's response; the other logs the script at debug level and then fires it without waiting.
 */
using CefSharp;
using CefSharp.WinForms;
using PririVio.SeqNlog;
using System.Threading.Tasks;

namespace GalviRia.Extend.CEF
{
    /// <summary>
    /// 异步执行返回结果
    /// </summary>
    public static class CEFBrowserExtend
    {
        public async static Task<JavascriptResponse> EvaluateScriptAsync(this ChromiumWebBrowser browser, string script)
        {
            var result = await browser?.GetBrowser()?.MainFrame?.EvaluateScriptAsync(script);
            return result;
        }

        public static void ExecuteJavaScriptAsync(this ChromiumWebBrowser browser, string script)
        {
            Logger.Default.Debug("ExecuteJavaScriptAsync：" + script);
            // A null browser, browser host or main frame makes this call do nothing, but the
            // script has already been logged.
            browser?.GetBrowser()?.MainFrame?.ExecuteJavaScriptAsync(script);
        }
    }
}
