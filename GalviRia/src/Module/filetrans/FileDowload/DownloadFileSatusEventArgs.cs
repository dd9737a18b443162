/*
 * Event payload filled by DownloadFileInfoManager with a guid plus either a failure reason or a
 * formatted speed.
 */
namespace GalviRia.Module.filetrans.FileDowload
{
    using System;
    using GalviRia.Module.filetrans.FileDownload;

    public class DownloadFileSatusEventArgs : EventArgs
    {
        public DownloadFileInfoException DownloadFileInfoException;
        public String guid;
        public string Speed;
    }
}
