using Prism.Events;
using PririVio.Model.Emun;
using System;
using System.Collections.Generic;

namespace PririVio.Model.EventModels.Transfer
{
    /// <summary>
    /// Changes the state of many tasks of one TaskType in a single publish.
    /// </summary>
    public class BatchTransferStateChangedEvent : PubSubEvent<BatchTransferStateChangedMessage> { }

    public class BatchTransferStateChangedMessage
    {
        public TaskType Type { get; set; }
        /// <summary>
        /// Null when never set. Subscribers should check before enumerating.
        /// </summary>
        public IEnumerable<Guid> Ids { get; set; }

        public TransferState State { get; set; }
    }



}
