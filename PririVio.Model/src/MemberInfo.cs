namespace PririVio.Model
{
    /// <summary>
    /// Project member view that combines account data with the member's role in a project.
    /// </summary>
    public class MemberInfo
    {
        /// <summary>
        /// 账户id
        /// </summary>
        public string user_id { get; set; }

        /// <summary>
        /// 真实名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 角色Id
        /// </summary>
        public string role_id { get; set; }

        /// <summary>
        /// 角色名
        /// </summary>
        public string role_name { get; set; }

        /// <summary>
        /// 邮箱
        /// </summary>
        public string email { get; set; }

        /// <summary>
        /// 公司
        /// </summary>
        public string company { get; set; }

        /// <summary>
        /// 头像
        /// </summary>
        public string user_img { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public string sex { get; set; }
        /// <summary>
        /// 登录状态  1: 登录 ， 0：离线
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// 电话号码
        /// </summary>
        public string Phone { get; set; }
    }
}
