namespace GalviRia.Common.RequestArgs
{
    /// <summary>
    /// 请求头
    /// </summary>
    public class ReqesPersontHeader
    {

        /// <summary>
        /// 登陆标识
        /// </summary>
        public string token { get; set; } = "0";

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
