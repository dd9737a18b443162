/*
 * JSON response shape that maps the server's fields onto public fields. Every member is a string,
 * so ids, counts, flags and times arrive as text and must be converted by whoever reads them.
 */
using Newtonsoft.Json;
using GalviRia.Util;

namespace GalviRia.Module.filetrans.Model
{
    public class UploadNewVerRenameResponseArgs
    {
        /// <summary>
        /// The key rfsId fills UploadId, docName fills FileName, docVersionNumber fills
        /// DocVersionNum and docId fills FileId, so match against the server by key, not by member
        /// name.
        /// </summary>
        [JsonProperty("rfsId")]
        public string UploadId;
        [JsonProperty("auditStatus")]
        public string AuditStatus;
        [JsonProperty("type")]
        public string Type;
        [JsonProperty("docSource")]
        public string DocSource;
        [JsonProperty("docName")]
        public string FileName;
        [JsonProperty("parentName")]
        public string ParentName;
        [JsonProperty("docVersionNumber")]
        public string DocVersionNum;
        [JsonProperty("createBy")]
        public string CreateBy;
        [JsonProperty("updateBy")]
        public string UpdateBy;
        [JsonProperty("createUserName")]
        public string CreateUserName;
        [JsonProperty("updateUserName")]
        public string UpdateUserName;
        [JsonProperty("highlightName")]
        public string HighLightName;
        [JsonProperty("disabled")]
        public string Disabled;
        [JsonProperty("uploadDir")]
        public string UploadDir;
        [JsonProperty("sourceName")]
        public string SourceName;
        [JsonProperty("projectName")]
        public string ProjectName;
        [JsonProperty("notes")]
        public string Notes;
        [JsonProperty("record")]
        public string Record;
        [JsonProperty("reminder")]
        public string Reminder;
        /// <summary>
        /// This and PaperLabelList each map to their own member name. Two members with the same name
        /// make Newtonsoft throw when it builds the contract.
        /// </summary>
        [JsonProperty]
        public string LinkList;
        [JsonProperty]
        public string PaperLabelList;
        /// <summary>
        /// uploadDirYes is a separate key from uploadDir, and each fills its own field.
        /// </summary>
        [JsonProperty("uploadDirYes")]
        public string UploadDirYes;
        [JsonProperty("id")]
        public string Id;
        [JsonProperty("projectId")]
        public string ProjectId;
        [JsonProperty("docId")]
        public string FileId;
        [JsonProperty("docType")]
        public string DocType;
        [JsonProperty("parentId")]
        public string ParentId;
        [JsonProperty("orderBy")]
        public string OrderBy;
        [JsonProperty("isLinkDelete")]
        public string IsLinkDelete;
        [JsonProperty("createTime")]
        public string CreateTime;
        [JsonProperty("updateTime")]
        public string UpdateTime;
        [JsonProperty("dirStatus")]
        public string DirStatus;
        /// <summary>
        /// FileSum is text like the rest; convert it before any arithmetic.
        /// </summary>
        [JsonProperty("fileSum")]
        public string FileSum;
    }
}
