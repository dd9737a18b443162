/*
 * Message addressed to a named window and function with a string payload; CreateEvent wraps this
 * instance and a state in a CEFMessageLifeEvent.
 */
using Newtonsoft.Json;
using PririVio.Enums;
using PririVio.Model.EventModels;

namespace GalviRia.Extend.CEF
{
    public class CEFMessage
    {
        public string targetWindow { get; set; }

        public string functionName { get; set; }

        public string payload { get; set; }

        public bool? isObject { get; set; } = false;

        public CEFMessageLifeEvent CreateEvent(CEFMessageLifeState state)
        {
            return new CEFMessageLifeEvent(this, state);
        }
    }
}
