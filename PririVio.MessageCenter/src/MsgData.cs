using System;


namespace PririVio.MessageCenter
{
    /// <summary>
    /// 消息串
    /// </summary>
    public class MsgData
    {
        /// <summary>
        /// seqId is the key used to find a message again when it is opened or dismissed; duplicate
        /// values would make only the first match act.
        /// </summary>
        public string groupId { get; set; }

        public string groupName { get; set; }

        /// <summary>
        /// Copied unchanged onto the view model; nothing shown reads it.
        /// </summary>
        public int push { get; set; }

        public string seqId { get; set; }

        public string sessionId { get; set; }

        /// <summary>
        /// 是否是单聊
        /// </summary>
        public bool isSingle { get; set; }

        /// <summary>
        /// 0单聊/1批量单聊/2群聊/3系统消息
        /// </summary>
        public int sessionType { get; set; }

        /// <summary>
        /// 发信息的用户名字
        /// </summary>
        public string siteText { get; set; }

        /// <summary>
        /// 发送时间
        /// </summary>
        public Int64 timestamp { get; set; }

        /// <summary>
        /// 转发消息时，新的标题
        /// </summary>
        public string title { get; set; }
    }

}
