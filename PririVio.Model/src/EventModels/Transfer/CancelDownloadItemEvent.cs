using Prism.Events;
using System;

namespace PririVio.Model.EventModels.Transfer
{
    public class CancelDownloadItemEvent : PubSubEvent<CancelDownloadItemMessage>
    {
    }
    /// <summary>
    /// Identifies the download to cancel by its TaskId.
    /// </summary>
    public class CancelDownloadItemMessage
    {
        public CancelDownloadItemMessage(Guid taskId)
        {
            TaskId = taskId;
        }
        public Guid TaskId { get; set; }
    }

}
