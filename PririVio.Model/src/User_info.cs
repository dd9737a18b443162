using PririVio.Dapper.Attributes;

namespace PririVio.Model
{
    /// <summary>
    /// User_info
    /// </summary>
    public class User_info
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        [Id]
        public string User_id { get; set; }

        /// <summary>
        /// 账户Id
        /// </summary>
        public string Account_id { get; set; }

        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// 登录密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Stored as a string, with no fixed set of values shown.
        /// </summary>
        public string Sex { get; set; }

        /// <summary>
        /// 联系方式
        /// </summary>
        public string Phone { get; set; }

        /// <summary>
        /// 公司
        /// </summary>
        public string Company { get; set; }

        /// <summary>
        /// 部门
        /// </summary>
        public string Dept { get; set; }

        /// <summary>
        /// 职务
        /// </summary>
        public string Job { get; set; }
        /// <summary>
        /// 有效标识 （Where）
        /// </summary>
        public string Valid_flag { get; set; }

        /// <summary>
        /// 验证Md5
        /// </summary>
        public string Md5 { get; set; }

        /// <summary>
        /// 头像
        /// </summary>
        public string User_img { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string Create_by { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string Create_date { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public string Update_by { get; set; }

        /// <summary>
        /// 备注信息
        /// </summary>
        public string Remarks { get; set; }

        /// <summary>
        /// 删除标记 0：正常 1：删除
        /// </summary>
        public string Del_flag { get; set; }


        /// <summary>
        /// 用户标识
        /// </summary>
        public string User_flag { get; set; }

        /// <summary>
        /// 企业Id
        /// </summary>
        public string Pi_id { get; set; }

        /// <summary>
        /// 权限开始使用时间
        /// </summary>
        public string Start_date { get; set; }

        /// <summary>
        /// 权限到期时间
        /// </summary>
        public string End_date { get; set; }


    }
}
