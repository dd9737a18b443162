using PririVio.Dapper.Attributes;

namespace PririVio.Model
{
    /// <summary>
    /// Id combines the user and the date, so there is at most one row per user per day.
    /// </summary>
    public class Pers_Statis_Like
    {
        /// <summary>
        /// userId_collectDate
        /// </summary>
        [Id]
        public string id { get; set; }

        /// <summary>
        /// 用户Id
        /// </summary>
        public string user_id { get; set; }

        /// <summary>
        /// 收藏时间
        /// </summary>
        public string collect_date { get; set; }
    }
}
