using Prism.Events;
using PririVio.Model.Emun;
using System;

namespace PririVio.Model.EventModels.Transfer
{
    /// <summary>
    /// The Guid payload is the TaskId of the finished row.
    /// </summary>
    public class DeleteFinishedItemEvent:PubSubEvent<Guid>
    {
    }

    public class DownloadTaskFinishedEvent:PubSubEvent<Guid>
    {
    }
    public class UploadTaskFinishedEvent:PubSubEvent<Guid>
    {
    }


    public class TransferCountChangedEvent : PubSubEvent<TransferCountChangedMessage>
    {
    }

    /// <summary>
    /// Counts for one TaskType. This class does not check that Allcount relates to Activated or
    /// Freeze.
    /// </summary>
    public class TransferCountChangedMessage
    {
        public TaskType Type { get; set; }
        public int Activated { get; set; }
        public int Freeze { get; set; }

        public int Allcount { get; set; }
    }

}
