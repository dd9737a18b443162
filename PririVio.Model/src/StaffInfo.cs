using PririVio.Dapper.Attributes;

namespace PririVio.Model
{
    /// <summary>
    /// qms_staff
    /// PririVio.Model.StaffModel
    /// </summary>
    public class StaffInfo
    {
        /// <summary>
        /// 企业id 企业id和企业账号
        /// </summary>     
        [Id] 
		public string id{get;set;}

        /// <summary>
        /// 账号ID
        /// </summary>
		public string acct_id{get;set;}

        /// <summary>
        /// 姓名
        /// </summary>
		public string name{get;set;}

        /// <summary>
        /// 用户名
        /// </summary>
		public string username{get;set;}

        /// <summary>
        /// 公司
        /// </summary>
		public string company{get;set;}

        /// <summary>
        /// 性别
        /// </summary>
		public string sex{get;set;}

        /// <summary>
        /// 头像
        /// </summary>
		public string user_img{get;set;}

        /// <summary>
        /// 区域ID
        /// </summary>
		public string area_id{get;set;}

        /// <summary>
        /// 在线状态
        /// </summary>
		public string status{get;set;}

        /// <summary>
        /// 离线状态
        /// </summary>
		public string offline_status { get; set; }
        /// <summary>
        /// 删除标志
        /// </summary>
		public string del_flag{get;set;}

        /// <summary>
        /// 节点id
        /// </summary>
		public string nodeId { get; set; }

        /// <summary>
        /// 节点名字
        /// </summary>
		public string nodeName { get; set; }

        /// <summary>
        /// 电话
        /// </summary>
		public string phone { get; set; }
    }
}
