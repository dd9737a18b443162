/*
 * Internal JSON shape for one entry; docName maps to FileName, and DocType is read as a string
 * here rather than an int.
 */
using Newtonsoft.Json;

namespace GalviRia.Module.filetrans.Model
{
    internal class LockedFileBusinessInfo
    {
        [JsonProperty("id")]
        public string ID;
        [JsonProperty("docType")]
        public string DocType;
        [JsonProperty("parentId")]
        public string ParentId;
        [JsonProperty("docName")]
        public string FileName;

    }
}
