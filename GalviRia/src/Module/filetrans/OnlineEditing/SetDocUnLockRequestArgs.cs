using GalviRia.Common.RequestArgs.inputArgs;
using Newtonsoft.Json;

namespace GalviRia.Module.filetrans.OnlineEditing
{
    /// <summary>
    /// 文件加锁/解锁请求
    /// </summary>
    public class SetDocUnLockRequestArgs : BaseInputArgs
    {
        [JsonProperty("token")]
        public string Token;
        [JsonProperty("loginType")]
        public string LoginType;
        [JsonProperty("userId")]
        public string UserId;
        [JsonProperty("projectId")]
        public string ProjectId;
        [JsonProperty("sourceName")]
        public string SourceName;
        [JsonProperty("projectName")]
        public string ProjectName;
        [JsonProperty("paperFlag")]
        public string PaperFlag;
        [JsonProperty("editor")]
        public string editor;
        [JsonProperty("data")]
        public SetDocUnLockRequestDataArgs Data;
    }

    public class SetDocUnLockRequestDataArgs
    {
        [JsonProperty("docId")]
        public string FileId;
        [JsonProperty("id")]
        public string id;
        [JsonProperty("projId")]
        public string projid;
        [JsonProperty("lockType")]
        public string lockType;
        [JsonProperty("logType")]
        public int logType;
    }

    /// <summary>
    /// 查询文件夹下被锁定的文件（项目/底稿）
    /// </summary>
    public class CheckLockedFileInfoOfDirRequestArgs : BaseInputArgs
    {
        [JsonProperty("token")]
        public string Token;
        [JsonProperty("loginType")]
        public string loginType;
        [JsonProperty("userId")]
        public string UserId;
        [JsonProperty("data")]
        public CheckLockedFileInfoOfDirRequestDataArgs Data;
    }

    public class CheckLockedFileInfoOfDirRequestDataArgs
    {
        [JsonProperty("docId")]
        public string FileId;
    }

    /// <summary>
    /// 查询个人文件的锁定信息
    /// </summary>
    public class CheckLockedFileInfoOfDirPerRequestArgs : BaseInputArgs
    {
        [JsonProperty("token")]
        public string Token;
        [JsonProperty("loginType")]
        public string loginType;
        [JsonProperty("userId")]
        public string UserId;
        [JsonProperty("data")]
        public CheckLockedFileInfoOfDirPerRequestDataArgs Data;
    }

    public class CheckLockedFileInfoOfDirPerRequestDataArgs
    {
        [JsonProperty("rfsId")]
        public string rfsId;
    }
}
