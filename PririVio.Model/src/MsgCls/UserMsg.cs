namespace PririVio.Model.MsgCls;

/// <summary>
/// User invitation message. It does not derive from BaseMsg, so it has no source or orgId at top
/// level.
/// </summary>
public class UserMsg
{
    public Content content { get; set; }
    public string type { get; set; }
}

/// <summary>
/// Flag fields here have no defaults and stay null when missing, unlike the other message data
/// classes.
/// </summary>
public class Data
{
    public string sendId { get; set; }
    public string readFlag { get; set; }
    public string isNew { get; set; }
    public string type { get; set; }
    public string acceptId { get; set; }
    public string orgId { get; set; }
    public string push { get; set; }
    public string sendTime { get; set; }
    public string context { get; set; }
    public string id { get; set; }
    public string projectId { get; set; }
}

public class Content
{
    public string orgName { get; set; }
    public Data data { get; set; }
    public string projectName { get; set; }
    public string inviterName { get; set; }
    /// <summary>
    /// sendTime appears both here and in data. The two are separate values.
    /// </summary>
    public string sendTime { get; set; }
}
