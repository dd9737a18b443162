using FreeSql.DataAnnotations;
using System;

namespace PririVio.Model.DBModels
{
    /// <summary>
    /// Persisted download task, keyed by TaskId.
    /// </summary>
    public class DownloadItem
    {
        /// <summary>
        /// A Guid key that is not an identity column, so the caller must set it before inserting.
        /// </summary>
        [Column(IsPrimary = true)]
        public Guid TaskId { get; set; }
        public long? TotalSize { get; set; }

        public long? TransferdSize { get; set; }

        public string LocalPath { get; set; }

        public string TempPath { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// Extra download data kept as a JSON string. Its shape is not defined here.
        /// </summary>
        public string DownloadInfoJson { get; set; }
        public DateTime CreateTime { get; set; } = DateTime.Now;
    }
}
