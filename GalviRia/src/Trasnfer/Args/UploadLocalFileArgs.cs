/*
 * Describes a local file for upload: path, size, part count, FileMd5 and PathMd5 values and type,
 * plus a name and last-write time that only code inside the assembly can set.
 */
using System;

namespace GalviRia.Trasnfer.Args
{
    public class UploadLocalFileArgs
    {
        public string FilePath { get; set; }
        public long FileSize { get; set; }
        public long PartCount { get; set; }
        public string FileMd5 { get; set; }
        public string PathMd5 { get; set; }
        public string FileType { get; set; }
        public string FileName { get; internal set; }
        public DateTime LastWriteTime { get; internal set; }
    }
}
