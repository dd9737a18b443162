/*
 * Plain result holder with a list of DownloadFileInfo entries and two flags; the list stays null
 * and both flags false until something assigns them.
 */
using System.Collections.Generic;

namespace GalviRia.Module.filetrans.FileDowload
{
    public class DownloadFileDirProcessResult
    {
        public List<DownloadFileInfo> downloadFileInfos;
        public bool pathTooLong;
        public bool WebException;
    }

}
