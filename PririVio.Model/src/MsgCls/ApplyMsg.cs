namespace PririVio.Model.MsgCls
{
    using System.Collections.Generic;

    /// <summary>
    /// Approval message: the BaseMsg routing fields plus approval content.
    /// </summary>
    public class ApplyMsg : BaseMsg
    {
        public ApplyContent content { get; set; }
    }

    public class ApplyContent
    {
        /// <summary>
        /// Flag fields on ApplyData default to "0" when the sender leaves them out.
        /// </summary>
        public ApplyData data { get; set; }
        /// <summary>
        /// Ids of the users the message is addressed to.
        /// </summary>
        public List<string> users { get; set; }
    }

    public class ApplyData
    {
        /// <summary>
        /// All ids are strings, so the JSON value goes through as sent, with no numeric conversion.
        /// </summary>
        public string id { get; set; }
        public string orgId { get; set; }
        public string projectId { get; set; }
        public string context { get; set; }
        public string title { get; set; }
        /// <summary>
        /// 申请类型 apply_update_file_type
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// 审批人id
        /// </summary>
        public string approveId { get; set; }
        /// <summary>
        /// 发送人id
        /// </summary>
        public string sendId { get; set; }
        /// <summary>
        /// The message carries the organisation name, so no separate lookup is needed.
        /// </summary>
        public string orgName { get; set; }
        public string acceptId { get; set; }
        /// <summary>
        /// 消息是否已读
        /// </summary>
        public string readFlag { get; set; } = "0";
        /// <summary>
        /// 是否是最新消息
        /// </summary>
        public string isNew { get; set; } = "0";
        /// <summary>
        /// 是否推送
        /// </summary>
        public string push { get; set; } = "0";
        /// <summary>
        /// 发送时间
        /// </summary>
        public string sendTime { get; set; }
        /// <summary>
        /// 重试结果操作（retry 重试, close 关闭）
        /// </summary>
        public string operation { get; set; }

    }
}
