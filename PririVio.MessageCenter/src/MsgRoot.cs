namespace PririVio.MessageCenter
{
    /// <summary>
    /// 消息体
    /// </summary>
    public class MsgRoot
    {
        /// <summary>
        /// 消息串
        /// </summary>
        public MsgData data { get; set; }
        /// <summary>
        /// 操作类型 0：删除
        /// 1：更新
        /// 2：添加消息
        /// 3：单方面删除
        /// 4：修改推送时间
        /// 5：复制
        /// 6:转发
        /// 7:附件
        /// 8:批量转发
        /// 9:投诉
        /// 10:聊天划区域标注
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 用户信息
        /// </summary>
        public Userdata userdata { get; set; }

    }

    /// <summary>
    /// Deserialized with the message but not copied to the view model, so the pop-up never uses it.
    /// </summary>
    public class Userdata
    {
        /// <summary>
        /// These ids arrive with every message; the window shown here does not read them.
        /// </summary>
        public int orgId { get; set; }
        public int userId { get; set; }
        public int projectId { get; set; }
    }


}
