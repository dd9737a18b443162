/*
 * Doc path request with token, user id and login type, and the document lookup values under data.
 */
using Newtonsoft.Json;
using GalviRia.Common.RequestArgs.inputArgs;

namespace GalviRia.Module.filetrans.FileDownload
{
    public class GetProjectOrPaperDocPathRequestArgs : BaseInputArgs
    {
        [JsonProperty(PropertyName = "token")]
        public string Token;
        [JsonProperty(PropertyName = "userId")]
        public string UserId;
        [JsonProperty(PropertyName = "loginType")]
        public string LoginType;
        [JsonProperty(PropertyName = "data")]
        public GetProjectOrPaperDocPathRequestDataArgs Data;
    }
}
