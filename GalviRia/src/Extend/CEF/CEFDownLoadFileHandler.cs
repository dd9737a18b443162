/*
 * Download handler for CefSharp that proposes a target path for every download and lets Chromium
 * show its save dialog. OnBeforeDownload tries a folder built under C:\Users from the current
 * Windows identity name. If that folder is absent, it asks the shell for KnownFolder.Downloads,
 * and as a last resort it uses the root of drive C. Both update callbacks do nothing.
 */
using CefSharp;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace GalviRia.Extend.CEF
{
    public class CEFDownLoadFileHandler : IDownloadHandler
    {
        public static class KnownFolder //windows api 获取下载目录
        {
            public static readonly Guid Downloads = new Guid("374DE290-123F-4565-9164-39C4925E467B");
        }
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)]Guid rfid, uint dwFlags, IntPtr hToken, out string pszPath);

        public void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
        {
            // A disposed callback can no longer be continued, so the download gets no path from
            // this handler.
            if (callback.IsDisposed)
            {
            }
            else
            {
            using (callback)
            {
                    //下载路径
                    var path = @"C:\Users\" + WindowsIdentity.GetCurrent().Name + @"\Downloads\";
                    if (!Directory.Exists(path))
                    {
                        // The shell call's return code is ignored; only the resulting path is
                        // tested below.
                        SHGetKnownFolderPath(KnownFolder.Downloads, 0, IntPtr.Zero, out path);
                        path = path + @"\";
                        if (string.IsNullOrWhiteSpace(path) || !Directory.Exists(path))
                        {
                            path = "c:\\";
                        }
                    }

                    // Passing true makes Chromium open its save dialog, prefilled with the chosen
                    // folder plus the site's suggested file name; the callback is disposed right
                    // after by the using block.
                    callback.Continue(path + downloadItem.SuggestedFileName, true);
                }
            }
        }


        public void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback)
        {
        }

        public bool OnDownloadUpdated(DownloadItem downloadItem)
        {
            return false;
        }
    }
}
