/*
 * Holds only the rfsId sent under data of a download request.
 */
namespace GalviRia.Module.filetrans.FileDownload
{
    public class DownloadFileRequestDataArgs
    {
        public string rfsId;
    }
}
