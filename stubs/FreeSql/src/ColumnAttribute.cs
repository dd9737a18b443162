// Stands in for FreeSql's FreeSql.DataAnnotations.ColumnAttribute, written from this repository's
// callers only (PririVio.Model DBModels: IsPrimary, IsIdentity).
using System;

namespace FreeSql.DataAnnotations
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnAttribute : Attribute
    {
        /// <summary>主键</summary>
        public bool IsPrimary { get; set; }

        /// <summary>自增列：插入时由数据库生成</summary>
        public bool IsIdentity { get; set; }
    }
}
