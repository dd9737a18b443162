/*
 * Defines a PostSharp boundary aspect for the methods it marks. It logs entry, success and
 * exception at Trace level under the method's full name, and it defines the Level enum that Logger
 * maps to NLog levels.
 */
using PostSharp.Aspects;
using System;
using System.Reflection;
using System.Text;

namespace PririVio.ConsoleExportDocument.Common.Log
{
    /// <summary>
    /// 方法（同步/异步）特性标记类
    /// </summary>
    [Serializable]
    public class TraceAttribute : OnMethodBoundaryAspect
    {
        private string methodName;

        /// <summary>
        /// PostSharp runs this at build time and serializes the aspect, which is why the class is
        /// Serializable. The stored name is then used at run time without reflection.
        /// </summary>
        public override void CompileTimeInitialize(MethodBase method, AspectInfo aspectInfo)
        {
            methodName = method.DeclaringType.FullName + "." + method.Name;
        }

        public override void OnEntry(MethodExecutionArgs args)
        {
            Logger.Log(Level.Trace, $"{methodName}: Enter");
        }

        /// <summary>
        /// The aspect only logs here and leaves the exception's flow unchanged. A static M(5, null)
        /// that throws ArgumentException("bad") logs "Ns.C.M(5, null): Exception ArgumentException:
        /// bad", followed directly by the stack trace with no separator.
        /// </summary>
        public override void OnException(MethodExecutionArgs args)
        {
            StringBuilder args_Str = new StringBuilder(1024);
            args_Str.Append(methodName);
            args_Str.Append('(');
            object obj = args.Instance;
            if (obj != null)
            {
                args_Str.Append("this=");
                // The instance is shown through its ToString text.
                args_Str.Append(obj);
                if (args.Arguments.Count > 0)
                {
                    args_Str.Append("; ");
                }
            }
            for (int i = 0; i < args.Arguments.Count; i++)
            {
                if (i > 0)
                {
                    args_Str.Append(", ");
                }

                args_Str.Append((args.Arguments.GetArgument(i) ?? "null"));
            }
            args_Str.AppendFormat("): Exception ");
            args_Str.Append(args.Exception.GetType().Name);
            args_Str.Append(": ");
            args_Str.Append(args.Exception.Message);
            args_Str.Append(args.Exception.StackTrace);
            Logger.Log(Level.Trace, args_Str.ToString());
        }

        public override void OnSuccess(MethodExecutionArgs args)
        {
            Logger.Log(Level.Trace, $"{methodName}: Success");
        }
    }


    /// <summary>
    /// 日志级别
    /// </summary>
    public enum Level
    {
        /// <summary>
        /// The six values map one to one onto NLog's levels in Logger.Log.
        /// </summary>
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }
}
