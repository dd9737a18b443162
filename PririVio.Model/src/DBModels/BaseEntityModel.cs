using FreeSql.DataAnnotations;
using System;

namespace PririVio.Model.DBModels
{
    /// <summary>
    /// Base row with a database-generated id.
    /// </summary>
    public abstract class BaseEntityModel
    {
        /// <summary>
        /// Identity column: the database assigns Id on insert, so leave it at 0 for new rows.
        /// </summary>
        [Column(IsPrimary = true, IsIdentity = true)]
        public long Id { get; set; }

        /// <summary>
        /// Set in local time when the object is built, not when it is inserted.
        /// </summary>
        public DateTime CreateTime { get; set; } = DateTime.Now;
    }
}
