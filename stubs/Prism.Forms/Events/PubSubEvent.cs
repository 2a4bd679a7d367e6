// Stands in for Prism's event aggregator (Prism.Events): one event object per type, whose
// subscribers are called on the publishing thread. Subscribers are held strongly here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var e))
                {
                    _events[typeof(TEventType)] = e = new TEventType();
                }
                return (TEventType)e;
            }
        }
    }

    public abstract class EventBase
    {
        private readonly List<Delegate> _subscribers = new List<Delegate>();

        internal void Add(Delegate subscriber)
        {
            lock (_subscribers) _subscribers.Add(subscriber);
        }

        internal void Remove(Delegate subscriber)
        {
            lock (_subscribers) _subscribers.Remove(subscriber);
        }

        internal T[] Subscribers<T>()
        {
            lock (_subscribers) return _subscribers.Cast<T>().ToArray();
        }
    }

    public class PubSubEvent : EventBase
    {
        /// <summary>
        /// Subscribe returns nothing here, unlike Prism, which returns a SubscriptionToken, and
        /// this stub has no overloads for a thread option, a filter or keeping the subscriber
        /// alive.
        /// </summary>
        public void Subscribe(Action action) => Add(action);

        public void Unsubscribe(Action subscriber) => Remove(subscriber);

        public void Publish()
        {
            foreach (var action in Subscribers<Action>())
            {
                action();
            }
        }
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public void Subscribe(Action<TPayload> action) => Add(action);

        public void Unsubscribe(Action<TPayload> subscriber) => Remove(subscriber);

        public void Publish(TPayload payload)
        {
            foreach (var action in Subscribers<Action<TPayload>>())
            {
                action(payload);
            }
        }
    }
}
