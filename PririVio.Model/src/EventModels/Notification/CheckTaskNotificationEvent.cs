/// <summary>
/// $CheckTaskNotificationEvent$类
/// </summary>
using Prism.Events;
using PririVio.Model.DataModels;
namespace PririVio.Model.EventModels.Notification;

/// <summary>
/// Publishes a task reminder for display.
/// </summary>
public class CheckTaskNotificationEvent : PubSubEvent<TaskNotification>
{
}
