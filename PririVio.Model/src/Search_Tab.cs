using PririVio.Dapper.Attributes;

namespace PririVio.Model
{
    /// <summary>
    /// Search tab entry. All values, including the time, are stored as strings.
    /// </summary>
    public class Search_Tab
    {
        /// <summary>
        /// tab的id
        /// </summary>
        [Id]
        public string ta_id { get; set; }
        /// <summary>
        /// tab类型
        /// </summary>
        public string ta_type { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string ta_time { get; set; }
    }
}
