using System;
using GalviRia.Common.RequestArgs.inputArgs;
using Newtonsoft.Json;
using PririVio.Enums;

namespace GalviRia.Module.filetrans
{
    /// <summary>
    /// 前端传入的上传文件参数（一个文件一项）
    /// </summary>
    public class UploadFrontEndFileArgs : BaseInputArgs
    {
        [JsonProperty("id")]
        public string Id;
        [JsonProperty("parentId")]
        public string ParentId;
        [JsonProperty("projectId")]
        public string ProjectId;
        [JsonProperty("projectName")]
        public string ProjectName;
        [JsonProperty("docSource")]
        public string DocSource;
        [JsonProperty("sourceName")]
        public string SourceName;
        [JsonProperty("paperFlag")]
        public string PaperFlag;
        [JsonProperty("userId")]
        public string UserId;
        [JsonProperty("token")]
        public string Token;
        [JsonProperty("crmId")]
        public string CrmId;
        [JsonProperty("crmType")]
        public string CrmType;
        [JsonProperty("filePath")]
        public string FilePath;
        [JsonProperty("fileName")]
        public string FileName;
        [JsonProperty("fileType")]
        public string FileType;
        [JsonProperty("fileSize")]
        public string FileSize;
        [JsonProperty("fileDir")]
        public string FileDir;
        [JsonProperty("uploadDir")]
        public string UploadDir;
        [JsonProperty("isLock")]
        public string IsLock = false.ToString();
        [JsonProperty("interFacePerson")]
        public int InterFacePerson;
        [JsonProperty("globalChat")]
        public string GlobalChat;
        [JsonProperty("webstr")]
        public string webstr;
        /// <summary>
        /// 上传方式：没有重名时为 "1"
        /// </summary>
        [JsonProperty("uploadWay")]
        public string uploadWay = "1";
        [JsonProperty("xbType")]
        public XbrlType xbType;
        [JsonProperty("md5")]
        public string Md5;
        [JsonProperty("isOpenXbrlValidatePriviledge")]
        public bool? IsOpenXbrlValidatePriviledge;
        [JsonProperty("fileBusinessInfos")]
        public FileBusinessInfos FileBusinessInfos;
        /// <summary>
        /// 传输列表中的行标识
        /// </summary>
        public string Guid = System.Guid.NewGuid().ToString();
    }

    /// <summary>
    /// 上传新版本的参数
    /// </summary>
    public class UploadNewVersionFileArgs : BaseInputArgs
    {
        public string userId;
        public string orgId;
        public string projectId;
        public string FilePath;
        public string LoginType;
        public int UserId;
        public int ProjectId;
        public string Token;
        public string ProjectName;
        public string SourceName;
        public bool PaperFlag;
        public UploadNewVersionDatas UploadData;
    }

    /// <summary>
    /// 新版本对应的云端文件
    /// </summary>
    public class UploadNewVersionDatas
    {
        public string AuditProjectId;
        public int DocId;
        public string DocName;
        public int DocSource;
        public int ParentId;
        public int ProjectId;
        public string Id;
        public string FileType;
        public string docSize;
        public string logType;
        public int xbType;
        public string editorType;
    }

    /// <summary>
    /// 上传进度
    /// </summary>
    public class UploadFileProgressEventArgs : EventArgs
    {
        public int percent;
        public string Speed;
        public string guid;
    }
}
