// Stands in for the COSXML SDK (namespace COSXML.CosException): the two failure types. The stand-in
// works on a local folder; a refusal of the store comes as CosServerException, a local failure
// (missing source file, cancelled task, disk error) as CosClientException.
using System;

namespace COSXML.CosException
{
    public class CosClientException : Exception
    {
        public CosClientException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }

    public class CosServerException : Exception
    {
        public int statusCode;
        public string errorCode;
        public string requestId;

        public CosServerException(int statusCode, string errorCode, string message, string requestId) : base(message)
        {
            this.statusCode = statusCode;
            this.errorCode = errorCode;
            this.requestId = requestId;
        }

        public string GetInfo()
        {
            return string.Format("statusCode = {0}, errorCode = {1}, message = {2}, requestId = {3}", statusCode, errorCode, Message, requestId);
        }
    }
}
