/*
 * One download log record. The nullable ids serialize as null when unset, and version is text.
 */
using Newtonsoft.Json;
using System;

namespace GalviRia.Module.filetrans.FileDownload
{
    public class DownloadLog
    {
        [JsonProperty(PropertyName = "id")]
        public Int32? Id;

        [JsonProperty(PropertyName = "docId")]
        public Int32? DocId;

        [JsonProperty(PropertyName = "docType")]
        public Int32? DocType;

        [JsonProperty(PropertyName = "version")]
        public String Version;
    }
}
