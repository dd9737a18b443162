/*
 * Exception type with only the message and inner-exception constructors; it has no access
 * modifier, so it is internal to the assembly, unlike the other two.
 */
using System;

namespace GalviRia.Trasnfer.Exceptions
{
    /// <summary>
    /// 代表某文件的断点续传失败，但将从头重传，整个批次的文件还可以继续处理；如果不想影响后续文件，请抛出RetryFromStartException
    /// </summary>
    class RepeatException : Exception
    {
        public RepeatException(String message) : base(message)
        {
        }

        public RepeatException(String message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
