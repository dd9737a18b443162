namespace GalviRia.Module
{
    using CefSharp;
    using CefSharp.Handler;
    using System.Threading.Tasks;

    /// <summary>
    /// Decides certificate errors for every page shown in the browser that uses this handler.
    /// </summary>
    internal class ExampleRequestHandler : RequestHandler
    {
        protected override bool OnCertificateError(
        IWebBrowser chromiumWebBrowser,
        IBrowser browser,
        CefErrorCode errorCode,
        string requestUrl,
        ISslInfo sslInfo,
        IRequestCallback callback)
        {
            // NOTE: When executing the callback in an async fashion need to check to see if it's disposed
            Task.Run(() =>
            {
                // The callback is run after this method has already returned, so it may have been
                // disposed by then and must be checked first.
                if (!callback.IsDisposed)
                {
                    using (callback)
                    {
                        // Only this one host gets its bad certificate accepted; every other
                        // certificate error cancels the request.
                        if (requestUrl.ToLower().Contains("https://expired.badssl.com/"))
                        {
                            // Accepts the certificate and continues
                            callback.Continue(true);
                        }
                        else
                        {
                            // Don't accept the certificate - cancel request
                            callback.Continue(false);
                        }
                    }
                }
            });

            // Returning true tells CefSharp the callback will be run later, so the request waits
            // for the task.
            return true;
        }
    }
}
