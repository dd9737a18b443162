namespace PririVio.Model
{
    /// <summary>
    /// Request to open a file in the document editor, with the ids, token and source it needs.
    /// </summary>
    public class ShowFileToWpsModel
    {
        /// <summary>
        /// 文件ID
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 文件类型
        /// </summary>
        public string docType { get; set; }

        /// <summary>
        /// 对象存储Id
        /// </summary>
        public string docId { get; set; }

        /// <summary>
        /// 底座fileId
        /// </summary>
        public string rfsId { get; set; }

        /// <summary>
        /// 来源 
        /// </summary>
        public string sourceType { get; set; }

        /// <summary>
        /// 权限token
        /// </summary>
        public string token { get; set; }

        /// <summary>
        /// crm系统phid
        /// </summary>
        public string crmId { get; set; }

        /// <summary>
        /// 企业ID
        /// </summary>
        public string orgId { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string userId { get; set; }

        /// <summary>
        /// 项目ID
        /// </summary>
        public string projectId { get; set; }

        /// <summary>
        /// 登录类型
        /// </summary>
        public string loginType { get; set; }

        /// <summary>
        /// 消息ID (解决底座消息推送回调的问题)
        /// </summary>
        public string seqId { get; set; }
		

		/// <summary>
		/// 文档用来区分权限共享也用来区分用不用智能文档编辑器编辑
		/// </summary>
		public bool needRecordRightLog { get; set; }
	}

    /// <summary>
    /// Current org, user and project, sent along with a drop.
    /// </summary>
    public class UserDataInfo
    {
        public string orgId { get; set; }
        public string orgName { get; set; }
        public string userId { get; set; }
        public string projectId { get; set; }
    } 

}
