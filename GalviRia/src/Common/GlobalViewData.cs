/*
 * Groups a URL, zip-download request arguments and user data into one object.
 */
namespace GalviRia.Common
{
    public class GlobalViewData
    {
        public string url { get; set; }

        public Module.filetrans.FileDownload.GlobalViewDownloadZipRequestArgs fileData { get; set; }

        public PririVio.Model.UserDataInfo userdata { get; set; }
        
    }
}
