/*
 * Stores a user's last login time as text; user_id carries the Id attribute.
 */
using PririVio.Dapper.Attributes;

namespace PririVio.Model
{
    public class Login_record
    {
        /// <summary>
        /// 用户id
        /// </summary>
        [Id]
        public string user_id { get; set; }
        /// <summary>
        /// 上次登录时间
        /// </summary>
        public string login_time { get; set; }
    }
    
}
