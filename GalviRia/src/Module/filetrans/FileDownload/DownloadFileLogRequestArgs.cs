/*
 * Request body for a download log entry: token, user id and login type next to the shared input
 * arguments, with the log details under data.
 */
using Newtonsoft.Json;
using GalviRia.Common.RequestArgs.inputArgs;

namespace GalviRia.Module.filetrans.FileDownload
{
    public class DownloadFileLogRequestArgs : BaseInputArgs
    {
        [JsonProperty(PropertyName = "token")]
        public string Token;

        [JsonProperty(PropertyName = "userId")]
        public string UserId;

        [JsonProperty(PropertyName = "loginType")]
        public string LoginType;

        [JsonProperty(PropertyName = "data")]
        public DownloadFileLogRequestDataArgs DataArgs;
    }
}
