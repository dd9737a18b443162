/*
 * Process-wide singleton that holds the latest list of clipboard file paths and when they were
 * stored. UpdateRecord sets both values, GetRecord copies them into a ClipboardRecordModel for
 * callers, and CleanRecord clears them. After CleanRecord, GetRecord reports no result.
 */
using System;
using System.Threading;

namespace GalviRia.Extend.ClipboardExt
{
    /// <summary>
    /// 剪贴板记录
    /// </summary>
    public class ClipboardRecord
    {
        /// <summary>
        /// ExecutionAndPublication ensures that concurrent first accesses create only one instance.
        /// </summary>
        private static readonly Lazy<ClipboardRecord> _lazy = new Lazy<ClipboardRecord>(() => new ClipboardRecord(), LazyThreadSafetyMode.ExecutionAndPublication);

        public static ClipboardRecord Instance => _lazy.Value;

        private ClipboardRecord()
        {

        }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime? UpdateTime { get; private set; }
        
        /// <summary>
        /// 路径
        /// </summary>
        public string[] Files { get; private set; }

        public void UpdateRecord(string[] files)
        {
            UpdateTime = DateTime.Now;
            // The caller's array reference is kept as is, so later changes to that array show up
            // in the record.
            this.Files = files;
        }

        public ClipboardRecordModel GetRecord()
        {
            // A record counts only when a time is set and at least one path exists, so updating
            // with null or an empty array still reads as no result.
            if (UpdateTime.HasValue && Files != null && Files.Length > 0)
            {
                return new ClipboardRecordModel()
                {
                    hasResult = true,
                    updateTime = this.UpdateTime,
                    files = this.Files
                };
            }
            // In this model updateTime and files stay null.
            return new ClipboardRecordModel() { hasResult = false };
        }

        internal void CleanRecord()
        {
            UpdateTime = null;
            Files = null;
        }
    }

    public class ClipboardRecordModel
    {
        public bool hasResult { get; set; }
        public DateTime? updateTime { get; set; }
        public string[] files { get; set; }
    }
}
