using Prism.Events;

namespace PririVio.Utils.Events
{
    /// <summary>
    /// 整个程序共用的一个事件聚合器
    /// </summary>
    public static class EventHelper
    {
        private static readonly EventAggregator eventAggregator = new EventAggregator();

        public static TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            return eventAggregator.GetEvent<TEventType>();
        }

        /// <summary>
        /// 发布到 PubSubEvent&lt;T&gt; 事件
        /// </summary>
        public static void Publish<T>(T payload)
        {
            GetEvent<PubSubEvent<T>>().Publish(payload);
        }
    }
}
