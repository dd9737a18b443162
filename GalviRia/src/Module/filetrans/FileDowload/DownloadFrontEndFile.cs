/*
 * Describes a front-end download request: user data, an optional project name, the seqId used for
 * encrypted files, and an array of entries. Each entry extends DownloadInfo with folder, source,
 * paper-flag, approval and version data bound to camelCase JSON names.
 */
using System;
using Newtonsoft.Json;
using PririVio.Model;

namespace GalviRia.Module.filetrans.FileDowload
{
    public class DownloadFrontEndFile
    {
        public UserDataInfo userdata { get; set; }
        public DownloadFrontEndFileArgs[] datas { get; set; }

        public string projectName { get; set; }

        public string seqId { get; set; }//为加密文件增加的参数
    }

    /// <summary>
    /// Derives from DownloadInfo, so an entry can be passed anywhere a DownloadInfo is expected.
    /// </summary>
    public class DownloadFrontEndFileArgs : DownloadInfo
    {
        /// <summary>
        /// 文件夹ID
        /// </summary>
        [JsonProperty("parentId")]
        public int ParentId;
        /// <summary>
        /// 文件夹名称
        /// </summary>
        [JsonProperty("parentName")]
        public string ParentName;
        /// <summary>
        /// 来源名称
        /// </summary>
        [JsonProperty("sourceName")]
        public string SourceName;
        /// <summary>
        /// 项目名称
        /// </summary>
        [JsonProperty("projectName")]
        public string ProjectName;
        /// <summary>
        /// 纸质来源文件标记
        /// </summary>
        [JsonProperty("paperFlag")]
        public bool PaperFlag;
        /// <summary>
        /// 审批ID
        /// </summary>
        [JsonProperty("approvalId")]
        public string ApprovalId;
        /// <summary>
        /// 版本
        /// </summary>
        [JsonProperty("version")]
        public string Version;

        /// <summary>
        /// Has no JsonProperty, so Newtonsoft binds it under the name FloderName as written.
        /// </summary>
        public string FloderName { get; set; }
        [JsonProperty("exportDocumentType")]
        public string ExportDocumentType { set; get; }

    }
}
