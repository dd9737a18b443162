using PririVio.Model.Emun;
using System;
using FreeSql.DataAnnotations;

namespace PririVio.Model.DBModels
{
    /// <summary>
    /// 上传任务
    /// </summary>
    public class UploadItem
    {
        public UploadItem()
        {
        }
        /// <summary>
        /// Use this overload to set the key at construction.
        /// </summary>
        public UploadItem(Guid taskid)
        {
            TaskId = taskid;
        }
        /// <summary>
        /// Primary key supplied by the caller, not generated.
        /// </summary>
        [Column(IsPrimary = true)]
        public Guid TaskId { get; set; }
        /// <summary>
        /// 总大小
        /// </summary>
        public long TotalSize { get; set; }
        /// <summary>
        /// 已传大小
        /// </summary>
        public long? TransferdSize { get; set; }
        /// <summary>
        /// 本地路径
        /// </summary>
        public string LocalPath { get; set; }

        public string FileName { get; set; }

        public FileType fileType { get; set; }

        public string InfoJson { get; set; }

        public DateTime CreateTime { get; set; } = DateTime.Now;

        /// <summary>
        /// 文件最后修改时间
        /// </summary>
        public DateTime LastWriteTime { get; set; }

        /// <summary>
        /// 文件md5
        /// </summary>
        public string FileMd5 { get; set; }

        /// <summary>
        /// 路径md5
        /// </summary>
        public string PathMd5 { get; set; }
        /// <summary>
        /// 对象存储唯一标识
        /// </summary>
        public string ObjectName { get; set; }

        /// <summary>
        /// 断点续传中间过程唯一标识
        /// </summary>
        public string UploadId { get; set; }
    }
}
