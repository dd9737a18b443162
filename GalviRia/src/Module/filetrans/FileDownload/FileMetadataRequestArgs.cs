/*
 * Request for file metadata that sends a single path under data.
 */
using GalviRia.Common.RequestArgs.inputArgs;

namespace GalviRia.Module.filetrans.FileDownload
{
    public class GetFileMetadataArgs : BaseInputArgs
    {
        public FileMetadataRequest data { get; set; }
    }

    public class FileMetadataRequest
    {
        public string path { get; set; }
    }
}
