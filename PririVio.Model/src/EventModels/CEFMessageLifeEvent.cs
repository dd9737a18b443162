using Prism.Events;
using GalviRia.Extend.CEF;
using System.Runtime.CompilerServices;

namespace PririVio.Model.EventModels
{
    /// <summary>
    /// Carries a CEF message together with the stage it has reached.
    /// </summary>
    public class CEFMessageLifeEvent
    {
        public CEFMessageLifeEvent(CEFMessage message, CEFMessageLifeState state)
        {
            Message = message;
            State = state;
        }
        /// <summary>
        /// Stage of the message, ordered Received, FindTaget, BeforeInvoke, AfterInvoke.
        /// </summary>
        public CEFMessageLifeState State { get; set; }
        public CEFMessage Message { get; set; }
    }
}
