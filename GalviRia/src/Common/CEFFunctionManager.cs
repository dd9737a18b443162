/*
 * Calls a function on the page's PC object in the main window's embedded browser, for one of the
 * two actions in CEFFunction.
 */
namespace GalviRia.Common
{
    /// <summary>
    /// js方法执行管理--打开应用详情--固定到桌面
    /// </summary>
    public class CEFFunctionManager
    {
        public static void InvokeJavaScriptFunction(CEFFunction function, string parama)
        {
            // Serializing the argument turns it into a quoted, escaped JS string, and null becomes
            // "". For example, lookDetailApp with a"b runs PC.lookDetailApp("a\"b");
            FrmMain.GetInstance().cw.getWebBrowser().GetBrowser().MainFrame.ExecuteJavaScriptAsync($"PC.{function.ToString()}({Newtonsoft.Json.JsonConvert.SerializeObject(parama ?? string.Empty)});");
        }

        public enum CEFFunction
        {
            /// <summary>
            /// 查看详情
            /// </summary>
            lookDetailApp,
            /// <summary>
            /// 固定应用
            /// </summary>
            fixPosition
        }
    }
}
