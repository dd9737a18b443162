namespace PririVio.Model.MsgCls;
using System.Collections.Generic;

/// <summary>
/// Chat notification; the payload sits in content.data.
/// </summary>
public class ChatMsg : BaseMsg
{
    public ChatContent content { get; set; }

}

/// <summary>
/// Same content/users shape as the apply, org and system messages.
/// </summary>
public class ChatContent
{
    public ChatData data { get; set; }
    public List<string> users { get; set; }
}

/// <summary>
/// Chat notice data. It extends the common message fields with document fields (docId, fileName,
/// rfsId).
/// </summary>
public class ChatData
{
    public string id { get; set; }
    public string orgId { get; set; }
    public string projectId { get; set; }
    /// <summary>
    /// Property name kept exactly as spelled, because it has to match the JSON key.
    /// </summary>
    public string projecName { get; set; }
    public string context { get; set; }
    public string title { get; set; }
    public string type { get; set; }
    /// <summary>
    /// Kept as the raw string sent. No values are defined here.
    /// </summary>
    public string typeWay { get; set; }
    public string relationId { get; set; }
    public string sendId { get; set; }
    public string acceptId { get; set; }
    public string orgName { get; set; }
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
    /// <summary>
    /// The document fields are set only for document-related notices; otherwise they stay null.
    /// </summary>
    public string docId { get; set; }
    public string fileName { get; set; }
    public string rfsId { get; set; }


}
