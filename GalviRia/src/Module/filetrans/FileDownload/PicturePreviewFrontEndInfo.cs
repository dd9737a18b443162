/*
 * Picture preview data from the front end. FileID is filled from the JSON key docId, not from a
 * fileId key.
 */
using Newtonsoft.Json;
using PririVio.Model;

namespace GalviRia.Module.filetrans.FileDownload
{
    class PicturePreviewFrontEndInfo
    {
        [JsonProperty(PropertyName = "fileName")]
        public string FileName;
        [JsonProperty(PropertyName = "docId")]
        public string FileID;
        [JsonProperty(PropertyName = "userdata")]
        public UserDataInfo UserData;
    }
}
