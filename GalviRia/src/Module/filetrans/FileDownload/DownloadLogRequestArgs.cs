/*
 * Request body that sends a list of download logs under data, with project id, token and user id.
 * LoginType is "pc" unless the caller changes it.
 */
using Newtonsoft.Json;
using GalviRia.Common.RequestArgs.inputArgs;

namespace GalviRia.Module.filetrans.FileDownload
{
    public class DownloadLogRequestArgs : BaseInputArgs
    {
        [JsonProperty(PropertyName = "projectId")]
        public int ProjectId;

        [JsonProperty(PropertyName = "token")]
        public string Token;

        [JsonProperty(PropertyName = "userId")]
        public string UserId;

        [JsonProperty(PropertyName = "data")]
        public DownloadLogRequestDataArgs Data;

        [JsonProperty(PropertyName = "loginType")]
        public string LoginType = "pc";
    }
}
