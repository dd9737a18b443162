/*
 * Lookup values: nullable id and doc id, which serialize as null when unset, plus source and
 * approval id strings.
 */
using Newtonsoft.Json;
using System;

namespace GalviRia.Module.filetrans.FileDownload
{
    public class GetProjectOrPaperDocPathRequestDataArgs
    {
        [JsonProperty(PropertyName = "id")]
        public Int32? Id;
        [JsonProperty(PropertyName = "source")]
        public String Source;
        [JsonProperty(PropertyName = "approvalId")]
        public String ApprovalId;
        [JsonProperty(PropertyName = "docId")]
        public Int32? DocId;
    }
}
