/*
 * Public exception type that only forwards a message, and optionally an inner exception, to the
 * Exception base constructors.
 */
using System;

namespace GalviRia.Trasnfer.Exceptions
{
    public class RetryFromStartException : Exception
    {
        public RetryFromStartException(String message) : base(message)
        {
        }

        public RetryFromStartException(String message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
