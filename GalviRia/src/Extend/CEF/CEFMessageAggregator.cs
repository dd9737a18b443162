/*
 * Runs a call to a function on the page's PC object inside one of four named browser windows,
 * chosen by message.targetWindow. EvaluateAsync awaits the script and returns its response. It
 * throws when the message is null or when the target is unknown or not yet created.
 * SendMessageAsync runs the script without returning a result and publishes lifecycle events
 * around it. For a null message it silently does nothing.
 */
using CefSharp.WinForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalviRia.Extend.CEF;
using GalviRia.Forms;
using PririVio.Model.EventModels;
using PririVio.Utils.Events;
using System;
using System.Threading.Tasks;

namespace GalviRia.Extend.CEF
{
    public class CEFMessageAggregator
    {
        /// <summary>
        /// Formats the value with "{0}" and then encodes it as a single-quoted JavaScript string
        /// literal with escaping. For example, a'b becomes 'a\'b'.
        /// </summary>
        private static string ToScriptString(object value)
        {
            return JsonConvert.ToString(String.Format("{0}", value), '\'');
        }

        public async Task<CefSharp.JavascriptResponse> EvaluateAsync(CEFMessage message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("CEFMessage不能为Null");
            }

            ChromiumWebBrowser td = null;

            switch (message.targetWindow)
            {
                case "main":
                    td = Util.ChromWeb.Instance.Chrome;
                    break;
                case "imagePreview":
                    td = Util.ChromWeb.Instance.ImagePrivew;
                    break;
                case "messageCenter":
                    td = Util.ChromWeb.Instance.MessageBrowser;
                    break;
                case "messagechatCenter":
                    td = FrmChatMsg.Instance.Value.MessageChatBrowser;
                    break;
            }

            if (td == null)
            {
                throw new System.ArgumentException("target UnFound");
            }

            // When isObject is false, the payload is passed as a quoted string: function notify
            // with payload hi runs PC.notify('hi');. Otherwise the payload text is inserted as it
            // is, so it must already be a valid script expression, such as a JSON object.
            if (message.isObject == false)
            {
                return await CEFBrowserExtend.EvaluateScriptAsync(td, String.Format("PC.{0}({1});", message.functionName, ToScriptString(message.payload)));
            }
            else
            {
                return await CEFBrowserExtend.EvaluateScriptAsync(td, String.Format("PC.{0}({1});", message.functionName, message.payload));
            }
        }

        public void SendMessageAsync(CEFMessage message)
        {
            if (message == null)
                return;
            // CREATED is published before the target lookup, so a message with an unknown target
            // publishes only this event.
            EventHelper.Publish(message.CreateEvent(CEFMessageLifeState.CREATED));

            ChromiumWebBrowser td = null;
            switch (message.targetWindow)
            {
                case "main":
                    td = Util.ChromWeb.Instance.Chrome;
                    break;
                case "imagePreview":
                    td = Util.ChromWeb.Instance.ImagePrivew;
                    break;
                case "messageCenter":
                    td = Util.ChromWeb.Instance.MessageBrowser;
                    break;
                case "messagechatCenter":
                    td = FrmChatMsg.Instance.Value.MessageChatBrowser;
                    break;
            }

            if (td != null)
            {
                // READYSEND and Start are published only once a target browser has been found.
                EventHelper.Publish(message.CreateEvent(CEFMessageLifeState.READYSEND));
                EventHelper.Publish(message.CreateEvent(CEFMessageLifeState.Start));
                if (message.isObject == false)
                {
                    CEFBrowserExtend.ExecuteJavaScriptAsync(td, String.Format("PC.{0}({1});", message.functionName, ToScriptString(message.payload)));
                }
                else
                {
                    CEFBrowserExtend.ExecuteJavaScriptAsync(td, String.Format("PC.{0}({1});", message.functionName, message.payload));
                }
                // ExecFinished is published as soon as the execute call returns.
                EventHelper.Publish(message.CreateEvent(CEFMessageLifeState.ExecFinished));
            }
        }
    }
}
