namespace GalviRia.Common
{
    /// <summary>
    /// 消息推送的通知类型（noticeType）
    /// </summary>
    public enum MessageSocketType
    {
        TaskRemind = 1,
        WorkLog = 2
    }
}
