/*
 * Request for the files under a folder: an envelope with token, loginType and userId, and a data
 * object naming the folder id and docType.
 */
using Newtonsoft.Json;

namespace GalviRia.Module.filetrans
{
    public class GetFilesInfoOfFolderArgDatas
    {
        [JsonProperty("id")]
        public string Id;

        [JsonProperty("docType")]
        public string FileType;//文件类型
    }

    public class GetFilesInfoOfFolderArgs
    {
        [JsonProperty("token")]
        public string Token;
        [JsonProperty("loginType")]
        public string LoginType;
        [JsonProperty("userId")]
        public string UserId;
        [JsonProperty("data")]
        public GetFilesInfoOfFolderArgDatas Datas;
    }
}
