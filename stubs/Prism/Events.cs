// Stand-in for Prism 4's event aggregator: only the members this module calls.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Events
{
    public interface IEventAggregator
    {
        TEvent GetEvent<TEvent>() where TEvent : new();
    }

    /// <summary>
    /// Hands out one instance per event type, so publishers and subscribers meet.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, object> _events = new Dictionary<Type, object>();

        public TEvent GetEvent<TEvent>() where TEvent : new()
        {
            lock (_events)
            {
                object found;
                if (!_events.TryGetValue(typeof(TEvent), out found))
                {
                    found = new TEvent();
                    _events.Add(typeof(TEvent), found);
                }
                return (TEvent)found;
            }
        }
    }

    /// <summary>
    /// An event with a payload; Publish calls every subscriber on the publisher's thread.
    /// </summary>
    public class CompositePresentationEvent<TPayload>
    {
        private readonly List<Action<TPayload>> _subscribers = new List<Action<TPayload>>();

        public void Subscribe(Action<TPayload> action)
        {
            _subscribers.Add(action);
        }

        public void Publish(TPayload payload)
        {
            foreach (var subscriber in _subscribers.ToArray())
            {
                subscriber(payload);
            }
        }
    }
}
