/*
 * Plain JSON shape with four string fields; unlike the request types beside it, it does not
 * inherit BaseInputArgs, and its JSON keys come from the attributes whatever the member casing.
 */
using Newtonsoft.Json;

namespace GalviRia.Module.filetrans.FileUpload
{
    public class CustomerDocFrontEndArgs
    {
        [JsonProperty("crmId")]
        public string CrmId;
        [JsonProperty("parentId")]
        public string parentId;
        [JsonProperty("docSource")]
        public string docSource;
        [JsonProperty("sourceName")]
        public string sourceName;
    }
}
