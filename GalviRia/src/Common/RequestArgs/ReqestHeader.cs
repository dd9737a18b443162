namespace GalviRia.Common.RequestArgs
{
    /// <summary>
    /// 请求头
    /// </summary>
    public class ReqestHeader
    {
        /// <summary>
        /// 机构标识
        /// </summary>
        public string orgId { get; set; } = "0";
        /// <summary>
        /// 登陆标识
        /// </summary>
        public string token { get; set; } = "0";
        /// <summary>
        /// 用户标识
        /// </summary>
        public string userId { get; set; } = "0";
        /// <summary>
        /// 项目标识
        /// </summary>
        public string projectId { get; set; } = "0";

        /// <summary>
        /// 加密参数
        /// </summary>
        public string rfsid { get; set; }

        /// <summary>
        /// 登陆渠道
        /// </summary>
        public string loginType { get; set; } = "pc";
        /// <summary>
        /// 云客户标识
        /// </summary>
        public string crmId { get; set; } = "0";
    }
}
