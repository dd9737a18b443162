/*
 * Request payload inheriting BaseInputArgs; its four string fields serialize under the camelCase
 * JSON keys given in their JsonProperty attributes, and nothing is filled in or checked here.
 */
using GalviRia.Common.RequestArgs.inputArgs;
using Newtonsoft.Json;

namespace GalviRia.Module.filetrans.FileUpload
{
    public class CheckSpaceRequestArgs:BaseInputArgs
    {
        [JsonProperty("loginType")]
        public string LoginType;
        [JsonProperty("projectId")]
        public string ProjectId;
        [JsonProperty("token")]
        public string Token;
        [JsonProperty("userId")]
        public string UserId;

    }
}
