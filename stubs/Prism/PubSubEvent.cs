// Stands in for Prism.Events (Prism's event aggregator): EventBase, PubSubEvent, PubSubEvent<T>,
// ThreadOption, SubscriptionToken and EventAggregator, with only the members this repository calls.
// Subscriptions are held strongly whatever keepSubscriberReferenceAlive says.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Prism.Events
{
    /// <summary>
    /// Thread a subscriber's action runs on.
    /// </summary>
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    /// <summary>
    /// Base of every event the aggregator hands out.
    /// </summary>
    public abstract class EventBase
    {
    }

    /// <summary>
    /// Names one subscription, for Unsubscribe.
    /// </summary>
    public class SubscriptionToken
    {
    }

    /// <summary>
    /// Event without payload.
    /// </summary>
    public class PubSubEvent : EventBase
    {
    }

    /// <summary>
    /// Event carrying a payload of type TPayload.
    /// </summary>
    public class PubSubEvent<TPayload> : EventBase
    {
        private class Subscription
        {
            public Action<TPayload> Action;
            public ThreadOption Option;
            public Predicate<TPayload> Filter;
            public SynchronizationContext Context;
            public SubscriptionToken Token;
        }

        private readonly List<Subscription> subscriptions = new List<Subscription>();

        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return Subscribe(action, ThreadOption.PublisherThread, false, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
        {
            return Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            return Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);
        }

        /// <summary>
        /// A UIThread subscriber runs through the SynchronizationContext of the thread that subscribed
        /// (on the publisher thread when that thread had none).
        /// </summary>
        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            var token = new SubscriptionToken();
            lock (subscriptions)
            {
                subscriptions.Add(new Subscription
                {
                    Action = action,
                    Option = threadOption,
                    Filter = filter,
                    Context = SynchronizationContext.Current,
                    Token = token
                });
            }
            return token;
        }

        public void Unsubscribe(SubscriptionToken token)
        {
            lock (subscriptions)
            {
                subscriptions.RemoveAll(s => s.Token == token);
            }
        }

        public void Publish(TPayload payload)
        {
            Subscription[] current;
            lock (subscriptions)
            {
                current = subscriptions.ToArray();
            }
            foreach (var s in current)
            {
                if (s.Filter != null && !s.Filter(payload))
                {
                    continue;
                }
                var action = s.Action;
                switch (s.Option)
                {
                    case ThreadOption.UIThread when s.Context != null:
                        s.Context.Post(_ => action(payload), null);
                        break;
                    case ThreadOption.BackgroundThread:
                        ThreadPool.QueueUserWorkItem(_ => action(payload));
                        break;
                    default:
                        action(payload);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Hands out one instance per event type.
    /// </summary>
    public class EventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                if (!events.TryGetValue(typeof(TEventType), out var e))
                {
                    e = new TEventType();
                    events[typeof(TEventType)] = e;
                }
                return (TEventType)e;
            }
        }
    }
}
