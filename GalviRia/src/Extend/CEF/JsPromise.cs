/*
 * Wraps a result with a success flag. The constructor is internal, so code outside this assembly
 * gets instances from JsPromiseFactory, and Failed leaves result at default(T).
 */
using CefSharp;

namespace GalviRia.Extend.CEF
{
    public class JsPromise<T>
    {
        internal JsPromise() { }
        public bool isSuccess { get; set; }
        public T result { get; set; }
    }

    public static class JsPromiseFactory
    {
        public static JsPromise<T> Success<T>(T retValue)
        {
            return new JsPromise<T>
            {
                result = retValue,
                isSuccess = true
            };
        }

        public static JsPromise<T> Failed<T>()
        {
            return new JsPromise<T>
            {
                isSuccess = false,
            };
        }
    }
}
