using Prism.Events;
using PririVio.Model.DataModels;

namespace PririVio.Model.EventModels.Notification
{
    /// <summary>
    /// Publishes a log reminder.
    /// </summary>
    public class CheckLogNotificationEvent : PubSubEvent<LogNotification>
    {
    }
}
