namespace GalviRia.Common.RequestArgs.inputArgs
{
    public class WakeUpArgs:BaseInputArgs
    {
        public WakeupData data { get; set; }

    }

    /// <summary>
    /// 唤醒参数定义
    /// </summary>
    public class WakeupData
    {
        /// <summary>
        /// 用户key
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 唯一crm账户
        /// </summary>
        public string crmId { get; set; }

       
    }
}
