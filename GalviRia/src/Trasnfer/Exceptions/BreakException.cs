/*
 * Exception type for a failed resume of one file's transfer; both constructors copy the message
 * into the settable Desc1 property as well as into Message.
 */
using System;

namespace GalviRia.Trasnfer.Exceptions
{
    /// <summary>
    /// 代表某文件的断点续传失败，但整个批次的文件还可以继续处理；如果不想影响后续文件，请抛出RetryFromStartException
    /// </summary>
    public class BreakException : Exception
    {
        public string Desc1 { get; set; }

        public string Desc2 { get; set; }

        public BreakException(String message) : base(message)
        {
            this.Desc1 = message;
        }

        public BreakException(String message, Exception innerException) : base(message, innerException)
        {
            this.Desc1 = message;
        }
    }
}
