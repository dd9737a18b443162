/*
 * Event data for download progress: integer progress, save path, speed text and an id string.
 */
using System;

namespace GalviRia.Module.filetrans.FileDownload
{
    public class DownloadFileProgressEventArgs : EventArgs
    {
        public int Progress;
        public string SaveFilePath;
        public string Speed;
        public string Guid;
    }
}
