// Stands in for CefSharp (the Chromium host library, namespaces CefSharp and CefSharp.Handler):
// the interfaces, enums, settings and event arguments that this repository's callers name.
// There is no page engine: see CefSharp.WinForms' ChromiumWebBrowser.cs for what a load, a script and a page call do here.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CefSharp
{
    public enum CefState
    {
        Default,
        Enabled
    }

    public enum LogSeverity
    {
        Default,
        Disable
    }

    public enum CefErrorCode
    {
        None,
        Aborted,
        FileNotFound
    }

    [Flags]
    public enum CefEventFlags
    {
        None = 0,
        ShiftDown = 1,
        ControlDown = 2,
        AltDown = 4
    }

    public enum KeyType
    {
        RawKeyDown
    }

    public class BindingOptions
    {
        public static BindingOptions DefaultBinder { get; } = new BindingOptions();
    }

    public class BrowserSettings
    {
        public CefState JavascriptDomPaste { get; set; }
        public CefState UniversalAccessFromFileUrls { get; set; }
        public CefState FileAccessFromFileUrls { get; set; }
        public CefState JavascriptAccessClipboard { get; set; }
    }

    public abstract class CefSettingsBase
    {
        public bool IgnoreCertificateErrors { get; set; }
        public LogSeverity LogSeverity { get; set; }
        public string CachePath { get; set; }
        public int RemoteDebuggingPort { get; set; }
        public IDictionary<string, string> CefCommandLineArgs { get; } = new Dictionary<string, string>();
    }

    public static class CefSharpSettings
    {
        public static bool ConcurrentTaskExecution { get; set; }
        public static bool WcfEnabled { get; set; }
    }

    public class JavascriptResponse
    {
        public object Result { get; set; }
    }

    public interface IWebBrowser
    {
        IBrowser GetBrowser();
    }

    public interface IBrowser
    {
        IFrame MainFrame { get; }
        void Reload();
        void StopLoad();
        void ShowDevTools();
        IBrowserHost GetHost();
    }

    public interface IBrowserHost
    {
        IRequestContext RequestContext { get; }
        void SetZoomLevel(double zoomLevel);
        void CloseDevTools();
    }

    public interface IRequestContext
    {
        bool SetPreference(string name, object value, out string error);
    }

    public interface IFrame
    {
        void ExecuteJavaScriptAsync(string code);
        Task<JavascriptResponse> EvaluateScriptAsync(string script);
        void LoadUrl(string url);
    }

    public class LoadingStateChangedEventArgs : EventArgs
    {
        public LoadingStateChangedEventArgs(bool isLoading)
        {
            IsLoading = isLoading;
        }

        public bool IsLoading { get; }
    }

    public class AddressChangedEventArgs : EventArgs
    {
        public AddressChangedEventArgs(string address)
        {
            Address = address;
        }

        public string Address { get; }
    }

    public class LoadErrorEventArgs : EventArgs
    {
        public LoadErrorEventArgs(IBrowser browser, CefErrorCode errorCode)
        {
            Browser = browser;
            ErrorCode = errorCode;
        }

        public IBrowser Browser { get; }
        public CefErrorCode ErrorCode { get; }
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
    }

    public interface IKeyboardHandler
    {
        bool OnKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey);
        bool OnPreKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut);
    }

    /// <summary>
    /// No page here opens a context menu, so the stand-in never calls a menu handler.
    /// </summary>
    public interface IContextMenuHandler
    {
    }

    public class DownloadItem
    {
        public string SuggestedFileName { get; set; }
    }

    public interface IBeforeDownloadCallback : IDisposable
    {
        bool IsDisposed { get; }
        void Continue(string downloadPath, bool showDialog);
    }

    public interface IDownloadItemCallback
    {
    }

    /// <summary>
    /// No page here starts a download, so the stand-in never calls a download handler.
    /// </summary>
    public interface IDownloadHandler
    {
        void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback);
        void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback);
    }

    public interface ISslInfo
    {
    }

    public interface IRequestCallback : IDisposable
    {
        bool IsDisposed { get; }
        void Continue(bool allow);
    }

    /// <summary>
    /// Nothing is fetched over TLS here, so no certificate error is ever raised.
    /// </summary>
    public interface IRequestHandler
    {
    }

    public static class WebBrowserExtensions
    {
        public static void CloseDevTools(this IWebBrowser browser)
        {
            browser.GetBrowser().GetHost().CloseDevTools();
        }

        public static void SetZoomLevel(this IBrowser browser, double zoomLevel)
        {
            browser.GetHost().SetZoomLevel(zoomLevel);
        }
    }
}

namespace CefSharp.Handler
{
    public class RequestHandler : IRequestHandler
    {
        protected virtual bool OnCertificateError(IWebBrowser chromiumWebBrowser, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback)
        {
            return false;
        }
    }
}
