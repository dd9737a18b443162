/*
 * Writes an Info log line when an intercepted method starts, returns or throws, and each of the
 * three can be switched off through the properties below. OnEntry creates a new GUID and stores it
 * in MethodExecutionTag. OnExit and OnException read that tag back, so all lines for one call
 * carry the same bracketed tag. Each handler wraps its logging in try/finally, so the base
 * implementation still runs if building or writing the message throws, but that exception is not
 * caught here.
 */
using MethodBoundaryAspect.Fody.Attributes;
using PririVio.SeqNlog;
using System;

namespace GalviRia.Extend.Aop
{
    public class MethodLogAspect : OnMethodBoundaryAspect
    {
        /// <summary>
        /// 方法被调用之前
        /// </summary>
        public bool LogEntry { get; set; } = true;
        /// <summary>
        /// 方法执行完毕之后
        /// </summary>
        public bool LogExit { get; set; } = true;
        /// <summary>
        /// 方法发生异常
        /// </summary>
        public bool LogException { get; set; } = true;
        /// <summary>
        /// 方法参数详细
        /// </summary>
        public bool LogInputAtEntry { get; set; } = false;
        /// <summary>
        /// 方法输出详细
        /// </summary>
        public bool LogOutPutAtExit { get; set; } = false;

        public override void OnEntry(MethodExecutionArgs arg)
        {
            try
            {
                string tag = Guid.NewGuid().ToString();
                // The tag is stored before the LogEntry check, so OnExit and OnException can read
                // it even when entry logging is off.
                arg.MethodExecutionTag = tag;
                if (LogEntry)
                {
                    string sourceDesc;
                    if (LogInputAtEntry)
                    {
                        // Arguments are joined by their string forms with '|'. For example, the
                        // arguments 3 and "a" give "Arguments:[3|a]".
                        sourceDesc = "In " + arg.Method.DeclaringType.Name + "." + arg.Method.Name + " [" + tag + "]" +
                       "\nArguments:[" + string.Join("|", arg.Arguments) + "]";
                    }
                    else
                    {
                        sourceDesc = "In " + arg.Method.DeclaringType.Name + "." + arg.Method.Name + " [" + tag + "]";
                    }

                    // The logged text is the method name followed directly by the description,
                    // e.g. "SaveIn Doc.Save [tag]".
                    Logger.Default.Info(arg.Method.Name + sourceDesc);
                }
            }
            finally
            {
                base.OnEntry(arg);
            }
        }

        public override void OnExit(MethodExecutionArgs arg)
        {
            try
            {
                if (LogExit)
                {
                    // This reads the tag OnEntry stored, so the exit line carries the same GUID as
                    // the entry line.
                    string tag = arg.MethodExecutionTag.ToString();
                    string sourceDesc;
                    if (LogOutPutAtExit)
                    {
                        // The return value is written through its string form, and only when
                        // LogOutPutAtExit is set.
                        sourceDesc = $"Out {arg.Method.DeclaringType.Name}.{arg.Method.Name} [{tag}]\nReturnValue:[{arg.ReturnValue}]";
                    }
                    else
                    {
                        sourceDesc = "Out " + arg.Method.DeclaringType.Name + "." + arg.Method.Name + " [" + tag + "]";
                    }
                    Logger.Default.Info(arg.Method.Name + sourceDesc);
                }
            }
            finally
            {
                base.OnExit(arg);
            }
        }

        public override void OnException(MethodExecutionArgs arg)
        {
            try
            {
                if (LogException)
                {
                    string tag = arg.MethodExecutionTag.ToString();
                    string sourceDesc = "Error " + arg.Method.DeclaringType.Name + "." + arg.Method.Name + " [" + tag + "]";
                    Logger.Default.Info(arg.Method.Name + sourceDesc);
                }
            }
            finally
            {
                base.OnException(arg);
            }
        }
    }
}
