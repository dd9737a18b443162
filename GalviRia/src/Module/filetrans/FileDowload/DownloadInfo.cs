    /*
     * Carries everything about one download between the server JSON and the download manager;
     * members with JsonProperty bind to camelCase server names, and the rest use their own names.
     */
    using PririVio.Model;
    using System;

namespace GalviRia.Module.filetrans.FileDowload
{
    using Newtonsoft.Json;

    /// <summary>
    /// 当前下载类的所有信息
    /// </summary>
    public class DownloadInfo
    {
        // 代表消息的标识
        public string seqId { get; set; }
        public string url { get; set; }
        /// <summary>
        /// DownloadFile fills this from the logged-in session when it is null.
        /// </summary>
        public UserDataInfo userdata { get; set; }
        //下载文件oss的存储对象名
        public string objectname { get; set; }
        //类型
        [JsonProperty("docType")]
        public int? DocType { get; set; }

        /// <summary>
        /// 文件Id
        /// </summary>
        [JsonProperty("docId")]
        public int? FileId { get; set; }

        [JsonProperty("id")]
        public int? Id { get; set; }

        //文件名称
        [JsonProperty("docName")]
        public string FileName { get; set; }
        //本地存储路径
        [JsonProperty("localPath")]
        public string LocalFileFloder;
        //文件所属项目Id
        [JsonProperty("projectId")]
        public int ProjectId { get; set; }

        /// <summary>
        /// Selects the object-name lookup in GetObjectName: empty means global chat by rfsId, "8"
        /// means rfsId, anything else FileId.
        /// </summary>
        [JsonProperty("source")]
        public string Source { get; set; }

        //文件夹下载文件seqId
        public string floderseqId { get; set; }

        public string sessionId { get; set; }

        public bool isChatPreview { get; set; }

        public int fileversion { get; set; }

        /// <summary>
        /// Starts empty rather than null, so string calls on it do not need a null check.
        /// </summary>
        public string rfsId = "";
        // 加密类型
        public string sourceType = "";
        //下载行Index
        public int GridRowIndex;
        /// <summary>
        /// Tags every speed, progress and status event raised for this download.
        /// </summary>
        public string Guid;

        /// <summary>
        /// 父Id
        /// </summary>
        public int? parentId { get; set; }

    }
}
