using System;

namespace GalviRia.Module.JavaScriptBiningNet
{
    /// <summary>
    /// 推送给页面的文件打开/上传进度（PC.CsToJS_DownloadShowProgress）
    /// </summary>
    public class ProgressAsyncToJsModel
    {
        public string orgId { get; set; }

        public string projectId { get; set; }

        public string cloud_file_id { get; set; }

        public string Message { get; set; }

        public int Progress { get; set; }

        public bool IsCompleted { get; set; }

        /// <summary>
        /// 进度类型：文档来源 + 1（0→1，1→2，2→3），个人文件 4
        /// </summary>
        public int ProgressType { get; set; }

        public DateTime DateTimeNow { get; set; }

        public bool IsNetError { get; set; }

        /// <summary>
        /// 打开方式，见 OpenType
        /// </summary>
        public int OpenType { get; set; }

        public string CrmID { get; set; }

        public string CrmType { get; set; }
    }
}
