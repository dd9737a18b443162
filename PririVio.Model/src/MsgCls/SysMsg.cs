namespace PririVio.Model.MsgCls;
using System.Collections.Generic;

/// <summary>
/// System notice. Its data adds contextExt and has no orgName.
/// </summary>
public class SysMsg : BaseMsg
{
    public SysContent content { get; set; }
}

public class SysContent
{
    public SysData data { get; set; }
    public List<string> users { get; set; }
}

public class SysData
{
    public string id { get; set; }
    public string orgId { get; set; }
    public string projectId { get; set; }
    public string context { get; set; }
    /// <summary>
    /// Extra context beside context. This model gives it no structure.
    /// </summary>
    public string contextExt { get; set; }
    public string title { get; set; }
    public string type { get; set; }
    public string typeWay { get; set; }
    public string relationId { get; set; }
    public string sendId { get; set; }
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
