/*
 * Holds the integer doc source and the list of DownloadLog records sent as downLogList.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace GalviRia.Module.filetrans.FileDownload
{
    public class DownloadLogRequestDataArgs
    {
        [JsonProperty(PropertyName = "docSource")]
        public int DocSource;

        [JsonProperty(PropertyName = "downLogList")]
        public List<DownloadLog> DownloadLogs;
    }
}
