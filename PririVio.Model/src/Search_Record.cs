using PririVio.Dapper.Attributes;

namespace PririVio.Model
{
    /// <summary>
    /// Search history entry. se_time is a string, so sorting it works only if every writer uses the
    /// same sortable format.
    /// </summary>
    public class Search_Record
    {
        /// <summary>
        /// id
        /// </summary>
        [Id]
        public string se_id { get; set; }
        /// <summary>
        /// 搜索文字
        /// </summary>
        public string se_text { get; set; }
        /// <summary>
        /// 搜索类型
        /// </summary>
        public string se_type { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string se_time { get; set; }
    }
}
