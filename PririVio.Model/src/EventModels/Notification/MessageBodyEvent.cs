using Prism.Events;
using PririVio.Model.DataModels;
using System.Collections.Generic;

namespace PririVio.Model.EventModels.Notification
{
    /// <summary>
    /// Publishes the whole session list; LocationEvent carries a single session.
    /// </summary>
    public class MessageBodyEvent : PubSubEvent<List<MessageBody>>
    {
    }
    public class LocationEvent : PubSubEvent<MessageBody>
    {
    }

    /// <summary>
    /// Payload-free event; subscribers take no argument.
    /// </summary>
    public class ClearMessageEvent : PubSubEvent
    {
    }

    /// <summary>
    /// Carries the index and state of a reminder popup when it is shown or closed.
    /// </summary>
    public class TaskNotificationLifeScopeEvent:PubSubEvent<TaskNotificationLifeScope>
    {
    }
}
