/*
 * Base class for objects that the embedded browser calls into, each with its own private
 * CEFMessageAggregator. sendMessage hands a message to the aggregator without waiting for it.
 * evaluate awaits the aggregator's result, serializes it to JSON and wraps it in a JsPromise.
 */
using MethodBoundaryAspect.Fody.Attributes;
using Newtonsoft.Json;
using GalviRia.Extend.Aop;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace GalviRia.Extend.CEF
{
    public abstract class CEFBase
    {
        private readonly CEFMessageAggregator ma = new CEFMessageAggregator();

        [MethodLogAspect(LogInputAtEntry = true)]
        public void sendMessage(CEFMessage msg)
        {
            SendMessageInternal(msg);
        }
        
        public async Task<JsPromise<string>> evaluate(CEFMessage message)
        {
            try
            {
                var res = await ma.EvaluateAsync(message);
                var json = JsonConvert.SerializeObject(res.Result);
                return JsPromiseFactory.Success(json);
            }
            catch (Exception)
            {
                // Any exception, whether from the aggregator or from serialization, ends here, so
                // the page gets a failed promise rather than an exception.
                return JsPromiseFactory.Failed<string>();
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void SendMessageInternal(CEFMessage msg)
        {
            ma.SendMessageAsync(msg);
        }
    }
}
