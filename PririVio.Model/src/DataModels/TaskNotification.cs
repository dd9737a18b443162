namespace PririVio.Model.DataModels;
using System;

/// <summary>
/// Task reminder, with formatted text for display.
/// </summary>
public class TaskNotification
{
    public string UserName { get; set; }

    public string StartTime { get; set; }

    public string EndTime { get; set; }

    public string TaskName { get; set; }

    public int? NoticeType { get; set; }

    public string RelationIds { get; set; }

    public int? OrgId { get; set; }

    public string ProjectId { get; set; }

    public int? MessageType { get; set; }

    /// <summary>
    /// Only MessageType 0 gives "分配". Null or any other value gives "抄送".
    /// </summary>
    public string Action => MessageType == 0 ? "分配" : "抄送";

    /// <summary>
    /// A blank or whitespace start time shows as "未设置".
    /// </summary>
    public string StartTimeStr => string.IsNullOrWhiteSpace(StartTime) ? "未设置" : StartTime;

    public string EndTimeStr => string.IsNullOrWhiteSpace(EndTime) ? "未设置" : EndTime;

    /// <summary>
    /// Example: UserName "A", MessageType 0, TaskName "T" gives "A：分配给你一个任务【T】".
    /// </summary>
    public string ContentStr => UserName + "：" + Action + "给你一个任务【" + TaskName + "】";
    /// <summary>
    /// 提醒类型,deadLine项目截至提醒,timeInterval通知时间提醒
    /// </summary>
    public int RemindType { get; set; }
}
