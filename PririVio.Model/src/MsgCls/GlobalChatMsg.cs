namespace PririVio.Model.MsgCls
{
    using System.Collections.Generic;

    /// <summary>
    /// 聊天消息格式
    /// </summary>
    public class GlobalChatMsg : BaseMsg
    {
        /// <summary>
        /// Hides BaseMsg.type. Code holding the object as BaseMsg reads the base property, not this
        /// one.
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// Message body of one chat message.
        /// </summary>
        public GlobalData content { get; set; }

    }

    /// <summary>
    /// 消息内容
    /// </summary>
    public class GlobalData
    {
        /// <summary>
        /// Every field is a string, including timestamp and status, so callers parse them
        /// themselves.
        /// </summary>
        public string from { set; get; }
        public string to { set; get; }
        public string seqId { set; get; }
        public string sessionId { set; get; }
        public string sessionName { set; get; }
        public string text { set; get; }
        public string timestamp { set; get; }
        public string status { set; get; }
        public string sessionType { set; get; }
        public string messageType { set; get; }
        public string fromName { set; get; }
        public string userImg { set; get; }
        public string userName { set; get; }

    }


    /// <summary>
    /// Unread counts per session as the server returns them.
    /// </summary>
    public class MsgChatUnRead
    {
        public List<DataItem> data { get; set; }

    }

    public class DataItem
    {
        public string sessionId { get; set; }
        /// <summary>
        /// The count arrives as a string. MessageBody.NumberDesc turns such a string into display
        /// text.
        /// </summary>
        public string unreadNum { get; set; }
        /// <summary>
        /// Last message of the session, or null when the response leaves it out.
        /// </summary>
        public GlobalChatMsg lastMessageText { get; set; }

    }
}
