using FreeSql.DataAnnotations;
using PririVio.Model.Emun;
using System;

namespace PririVio.Model.DBModels
{
    /// <summary>
    /// Completed transfer record. Type tells whether it was an upload or a download.
    /// </summary>
    public class FinishedItem
    {
        [Column(IsPrimary = true)]
        public Guid TaskId { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// Enums are stored by value, so reordering TaskType or FileType members changes the
        /// meaning of stored rows.
        /// </summary>
        public TaskType Type { get; set; }

        public FileType fileType { get; set; }

        public string Path { get; set; }
        public DateTime CreateTime { get; set; } = DateTime.Now;
    }
}
