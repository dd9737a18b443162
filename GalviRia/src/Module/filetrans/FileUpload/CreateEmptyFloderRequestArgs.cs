/*
 * Request payloads for creating folders. CreateEmptyFloderRequestArgs carries session and project
 * fields plus one CreateEmptyFloderRequestDataArgs under "data". CreateEmptyFloderRequestArgsNew
 * has the same top-level fields but sends a list of those data objects, so one request can
 * describe several entries. The data object repeats projectId, so a caller fills it both at the
 * top level and in each entry. Every member is a public field whose JSON key is fixed by
 * JsonProperty, and nothing is validated or given a default here.
 */
using GalviRia.Common.RequestArgs.inputArgs;
using Newtonsoft.Json;

namespace GalviRia.Module.filetrans.FileUpload
{

    public class CreateEmptyFloderRequestArgs : BaseInputArgs
    {
        [JsonProperty("token")]
        public string Token;
        [JsonProperty("loginType")]
        public string LoginType;
        [JsonProperty("userId")]
        public string UserId;
        [JsonProperty("paperFlag")]
        public string PaperFlag;
        [JsonProperty("sourceName")]
        public string SourceName;
        [JsonProperty("projectName")]
        public string ProjectName;
        [JsonProperty("projectId")]
        public string ProjectId;
        [JsonProperty("data")]
        public CreateEmptyFloderRequestDataArgs Data;

    }

    public class CreateEmptyFloderRequestDataArgs
    {
        [JsonProperty("docName")]
        public string DocName;
        [JsonProperty("projectId")]
        public string ProjectId;
        [JsonProperty("parentId")]
        public string ParentId;
        /// <summary>
        /// DocType is the only int member of the data object; it goes out as a JSON number and is 0
        /// when left unset.
        /// </summary>
        [JsonProperty("docType")]
        public int DocType;
        [JsonProperty("auditProjectId")]
        public string AuditProjectId;
        [JsonProperty("updateBy")]
        public string UpdateBy;
        [JsonProperty("uploadDir")]
        public string UploadDir;
        [JsonProperty("filePath")]
        public string FilePath;
    }


    /// <summary>
    /// Differs from CreateEmptyFloderRequestArgs only in that Data is a list rather than a single
    /// object.
    /// </summary>
    public class CreateEmptyFloderRequestArgsNew : BaseInputArgs
    {
        [JsonProperty("token")]
        public string Token;
        [JsonProperty("loginType")]
        public string LoginType;
        [JsonProperty("userId")]
        public string UserId;
        [JsonProperty("paperFlag")]
        public string PaperFlag;
        [JsonProperty("sourceName")]
        public string SourceName;
        [JsonProperty("projectName")]
        public string ProjectName;
        [JsonProperty("projectId")]
        public string ProjectId;
        [JsonProperty("data")]
        public System.Collections.Generic.List<CreateEmptyFloderRequestDataArgs> Data;

    }
}
