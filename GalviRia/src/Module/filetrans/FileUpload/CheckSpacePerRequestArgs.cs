using GalviRia.Common.RequestArgs.inputArgs;
using Newtonsoft.Json;

namespace GalviRia.Module.filetrans.FileUpload
{
    /// <summary>
    /// 个人空间容量查询
    /// </summary>
    public class CheckSpacePerRequestArgs : BaseInputArgs
    {
        [JsonProperty("token")]
        public string Token;
        [JsonProperty("userId")]
        public string userid;
        [JsonProperty("crmId")]
        public string crmid;
    }
}
