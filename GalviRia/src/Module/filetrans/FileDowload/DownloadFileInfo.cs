/*
 * Extends DownloadInfo with a single settable path string, which is null until assigned.
 */
using GalviRia.Module.filetrans.Model;

namespace GalviRia.Module.filetrans.FileDowload
{
    public class DownloadFileInfo:DownloadInfo
    {

        public string path { get; set; }
    }
}
