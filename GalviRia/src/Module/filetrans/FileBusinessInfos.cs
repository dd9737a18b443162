/*
 * JSON model of one entry in a project's document tree: the document, its parent, name, type,
 * ordering, delete flags, audit fields, stage, folder status and file count. Every mapped value is
 * a string.
 */
using Newtonsoft.Json;

namespace GalviRia.Module.filetrans
{
    public class FileBusinessInfos
    {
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

        [JsonProperty("docName")]
        public string FileName;

        [JsonProperty("orderBy")]
        public string OrderBy;

        [JsonProperty("isLinkDelete")]
        public string IsLinkDelete;

        [JsonProperty("delFlag")]
        public string DelFlag;

        [JsonProperty("createBy")]
        public string CreateBy;

        [JsonProperty("createTime")]
        public string CreateTime;

        [JsonProperty("updateBy")]
        public string UpdateBy;

        [JsonProperty("updateTime")]
        public string UpdateTime;

        [JsonProperty("stageId")]
        public string StageId;

        [JsonProperty("dirStatus")]
        public string DirStatus;
        [JsonProperty("fileSum")]
        public string FileSum;
        /// <summary>
        /// This field has no JsonProperty, so Newtonsoft maps it under its own name; new instances
        /// start at 2 unless the JSON supplies another value.
        /// </summary>
        public int opationType = 2;
    }
}
