using Prism.Events;
using PririVio.Model.Emun;
using System;

namespace PririVio.Model.EventModels.Transfer
{
    /// <summary>
    /// One progress update shared by the upload and download progress events.
    /// </summary>
    public class TransferMessage
    {
        public Guid TaskId { get; set; }
        /// <summary>
        /// transferd and total may be null when not known. The two desc strings are optional.
        /// </summary>
        public TransferMessage(Guid taskId, long? transferd, long? total, TransferState state, string desc1 = null, string desc2 = null)
        {
            TaskId = taskId;
            // Example: 512 of 2048 bytes gives 25%. When Total is null or 0, no ratio can be
            // formed.
            Transferd = transferd;
            Total = total;
            State = state;
            Desc1 = desc1;
            Desc2 = desc2;
        }
        /// <summary>
        /// 已传输字节
        /// </summary>
        public long? Transferd { get; set; }
        /// <summary>
        /// 总字节
        /// </summary>
        public long? Total { get; set; }

        public TransferState State { get; set; }
        public string Desc1 { get; set; }
        public string Desc2 { get; set; }
    }
    /// <summary>
    /// 下载进度改变事件
    /// </summary>
    public class DownloadProgressEvent : PubSubEvent<TransferMessage>
    {
    }
    /// <summary>
    /// Carries the same TransferMessage as DownloadProgressEvent, for upload tasks.
    /// </summary>
    public class UploadProgressEvent : PubSubEvent<TransferMessage>
    {
    }
}
