/*
 * Describes one file transfer: byte range, sizes, timing, target path and request parameters.
 */
using System;

namespace GalviRia.Module.filetrans.FileDownload
{
    public class DownFile
    {
        public DownFile()
        {
            DownedAllFileSize = 0;
            ThreadRfsid = "";
            ThreadPath = "";
            Filepath = "";
            // IsRfs starts true, and DownloadFileByUrl.HttpDownload only downloads when it is
            // false, so callers must clear it for that path. The strings start empty rather than
            // null.
            IsRfs = true;
            Param = "";
            Filename = "";
        }
        public long DownedAllFileSize { get; set; }
        public DateTime DownStartTime { get; set; }
        public DateTime DownEndTime { get; set; }
        public long Startbyte { get; set; }
        public long Endbyte { get; set; }
        public bool IsRfs { get; set; }
        public long Filesize { get; set; }
        public string Filepath { get; set; }
        public string Filename { get; set; }
        public string ThreadRfsid { get; set; }
        public string ThreadUrl { get; set; }
        public string ThreadPath { get; set; }
        public string Param { get; set; }
    }
}
