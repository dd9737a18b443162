namespace GalviRia.Util
{
    /// <summary>
    /// Plain property bag with no logic or validation, so any field may be null.
    /// </summary>
    public class CRMLink
    {
        /// <summary>
        /// 进件四位码
        /// </summary>
        public string trade_code { get; set; }
        /// <summary>
        /// 申请渠道
        /// </summary>
        public string channel { get; set; }
        /// <summary>
        /// 用户手机号
        /// </summary>
        public string userPhone { get; set; }
        /// <summary>
        /// 用户邮箱
        /// </summary>
        public string userEmail { get; set; }
    }
}
