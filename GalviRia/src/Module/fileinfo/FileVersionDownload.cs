/*
 * JSON models for a front-end request that carries two document version records, fileFirst and
 * fileLast, each with its own userdata. Newtonsoft.Json maps the camel-case keys onto the fields
 * through JsonProperty, and several fields have different names on the C# side. When tracing data
 * from the front end, search by JSON key rather than by field name.
 */
using Newtonsoft.Json;
using PririVio.Model;
using System;

namespace GalviRia.Module.fileinfo
{
    public class FileVersionDownloadFrontEndArg
    {
        [JsonProperty(PropertyName = "id")]
        public int Id;
        [JsonProperty(PropertyName = "projId")]
        public string ProjectId;
        [JsonProperty(PropertyName = "docId")]
        public int DocId;
        /// <summary>
        /// Filled from the JSON key docSize as an integer, while docSizeView is kept as a string.
        /// </summary>
        [JsonProperty(PropertyName = "docSize")]
        public int FileSize;
        [JsonProperty(PropertyName = "updateBy")]
        public int UpdateBy;
        /// <summary>
        /// Newtonsoft.Json parses this from the updateTime value. If the key is absent, the field
        /// keeps DateTime.MinValue.
        /// </summary>
        [JsonProperty(PropertyName = "updateTime")]
        public DateTime UpdateTime;
        [JsonProperty(PropertyName = "docVersionNumber")]
        public int DocVersionNumber;
        [JsonProperty(PropertyName = "docRfs")]
        public string DocRfs;
        [JsonProperty(PropertyName = "docDescript")]
        public string DocDescript;
        [JsonProperty(PropertyName = "delFlag")]
        public int DelFlag;
        [JsonProperty(PropertyName = "auditStatus")]
        public string AuditStatus;
        [JsonProperty(PropertyName = "userName")]
        public string UserName;
        /// <summary>
        /// Filled from the docName key, not from a fileName key.
        /// </summary>
        [JsonProperty(PropertyName = "docName")]
        public string FileName;
        [JsonProperty(PropertyName = "uploadDir")]
        public string UploadDir;
        [JsonProperty(PropertyName = "uploadFileDir")]
        public string UploadFileDir;
        [JsonProperty(PropertyName = "docSource")]
        public string DocSource;
        [JsonProperty(PropertyName = "fileId")]
        public string FileId;
        [JsonProperty(PropertyName = "parentId")]
        public string ParentId;
        [JsonProperty(PropertyName = "dirName")]
        public string DirName;
        [JsonProperty(PropertyName = "crmId")]
        public string CrmId;
        [JsonProperty(PropertyName = "crmType")]
        public string CrmType;
        [JsonProperty(PropertyName = "docPath")]
        public string DocPath;
        [JsonProperty(PropertyName = "docSizeView")]
        public string DocSizeView;
        /// <summary>
        /// Has no JsonProperty, so it binds to the key userdata by its property name.
        /// </summary>
        public UserDataInfo userdata { get; set; }
    }

    public class FileVersionDownloadFrontEndArgs
    {
        [JsonProperty(PropertyName = "fileFirst")]
        public FileVersionDownloadFrontEndArg FileFirst;
        [JsonProperty(PropertyName = "fileLast")]
        public FileVersionDownloadFrontEndArg FileLast;
        public UserDataInfo userdata { get; set; }
    }
}
