/// <summary>
/// $CheckTaskNotificationLocationEvent$类
/// </summary>
using Prism.Events;
using PririVio.Model.DataModels;
namespace PririVio.Model.EventModels.Notification;

/// <summary>
/// Same payload as CheckTaskNotificationEvent, on a separate channel for locating the task.
/// </summary>
public class CheckTaskNotificationLocationEvent : PubSubEvent<TaskNotification>
{
}
