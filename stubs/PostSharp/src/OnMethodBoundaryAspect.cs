// Stands in for PostSharp's aspect base (PostSharp.Aspects.OnMethodBoundaryAspect, AspectInfo,
// MethodExecutionArgs, Arguments), written from this repository's callers only (PririVio.ConsoleExportDocument TraceAttribute).
// There is no weaver: the attribute base is inert, nothing calls its methods at run time.
using System;
using System.Reflection;

namespace PostSharp.Aspects
{
    [Serializable]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = true)]
    public abstract class OnMethodBoundaryAspect : Attribute
    {
        public virtual void CompileTimeInitialize(MethodBase method, AspectInfo aspectInfo)
        {
        }

        public virtual void OnEntry(MethodExecutionArgs args)
        {
        }

        public virtual void OnException(MethodExecutionArgs args)
        {
        }

        public virtual void OnSuccess(MethodExecutionArgs args)
        {
        }
    }

    public class AspectInfo
    {
    }

    public class MethodExecutionArgs
    {
        public MethodExecutionArgs(object instance, Arguments arguments)
        {
            Instance = instance;
            Arguments = arguments;
        }

        public object Instance { get; }

        public Arguments Arguments { get; }

        public Exception Exception { get; set; }
    }

    public class Arguments
    {
        private readonly object[] values;

        public Arguments(params object[] values)
        {
            this.values = values ?? new object[0];
        }

        public int Count => values.Length;

        public object GetArgument(int index)
        {
            return values[index];
        }
    }
}
