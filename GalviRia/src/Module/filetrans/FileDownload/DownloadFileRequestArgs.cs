/*
 * Wraps a download request's data, which is an rfsId, with the shared input arguments.
 */
using GalviRia.Common.RequestArgs.inputArgs;

namespace GalviRia.Module.filetrans.FileDownload
{
    public class DownloadFileRequestArgs : BaseInputArgs
    {
        public DownloadFileRequestDataArgs data;
    }
}
