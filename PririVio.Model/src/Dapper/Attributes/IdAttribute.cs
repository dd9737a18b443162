using System;

namespace PririVio.Dapper.Attributes
{
    /// <summary>
    /// 主键列
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IdAttribute : Attribute
    {
        /// <summary>
        /// 主键是否自增
        /// </summary>
        public bool CheckAutoId { get; set; }
    }

    /// <summary>
    /// 不对应表中的列
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoreAttribute : Attribute
    {
    }
}
