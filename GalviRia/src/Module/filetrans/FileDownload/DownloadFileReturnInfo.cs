/*
 * Empty class: it declares no members.
 */
namespace GalviRia.Module.filetrans.FileDownload
{
    public class DownloadFileReturnInfo
    {
    }
}
