// Stands in for MethodBoundaryAspect.Fody's attribute base (OnMethodBoundaryAspect,
// MethodExecutionArgs), written from this repository's callers (GalviRia MethodLogAspect).
// No weaver is served: nothing calls OnEntry/OnExit/OnException around the marked methods,
// so the attribute is inert.
using System;
using System.Reflection;

namespace MethodBoundaryAspect.Fody.Attributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property, AllowMultiple = true)]
    public abstract class OnMethodBoundaryAspect : Attribute
    {
        public virtual void OnEntry(MethodExecutionArgs arg)
        {
        }

        public virtual void OnExit(MethodExecutionArgs arg)
        {
        }

        public virtual void OnException(MethodExecutionArgs arg)
        {
        }
    }

    public class MethodExecutionArgs
    {
        public MethodBase Method { get; set; }
        public object[] Arguments { get; set; }
        public object ReturnValue { get; set; }
        public object MethodExecutionTag { get; set; }
    }
}
