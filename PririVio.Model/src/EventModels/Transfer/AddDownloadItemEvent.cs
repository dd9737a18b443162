using Prism.Events;
using PririVio.Model.Emun;
using System;
using System.Collections.Generic;

namespace PririVio.Model.EventModels.Transfer
{
    /// <summary>
    /// Upload and download share AddItemMessage; the event type alone tells them apart.
    /// </summary>
    public class AddDownloadItemEvent : PubSubEvent<AddItemMessage> { }

    public class AddUploadItemEvent : PubSubEvent<AddItemMessage> { }

    public class AddItemMessage
    {
        /// <summary>
        /// Stores the sequence by reference. A lazy query would run again each time Items is
        /// enumerated.
        /// </summary>
        public AddItemMessage(IEnumerable<AddItemModle> items)
        {
            Items = items;
        }
        /// <summary>
        /// Calling with no arguments gives an empty Items, not null.
        /// </summary>
        public AddItemMessage(params AddItemModle[] items)
        {
            Items = items;
        }
        public IEnumerable<AddItemModle> Items { get; }

    }

    public class AddItemModle
    {
        public Guid TaskId { get; set; }
        /// <summary>
        /// Null means the size is not known yet.
        /// </summary>
        public long? TotalSize { get; set; }
        public long? TransferdSize { get; set; }
        public string FileName { get; set; }
        public FileType fileType { get; set; }
    }
}
