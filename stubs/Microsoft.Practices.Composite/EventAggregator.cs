// Stand-in for the old Prism (Composite Application Library) event aggregator, which no package registry serves.
// Only the members the program calls are here.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Microsoft.Practices.Composite.Events
{
    /// <summary>
    /// Hands out one shared instance per event type.
    /// </summary>
    public interface IEventAggregator
    {
        TEvent GetEvent<TEvent>() where TEvent : EventBase, new();
    }

    /// <summary>
    /// Base of all aggregated events.
    /// </summary>
    public abstract class EventBase
    {
        /// <summary>
        /// Context that UIThread subscribers run on; null runs them inline.
        /// </summary>
        internal SynchronizationContext UiContext { get; set; }
    }

    /// <summary>
    /// Event aggregator; UIThread subscribers use the SynchronizationContext current when it was made.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> mEvents = new Dictionary<Type, EventBase>();
        private readonly SynchronizationContext mUiContext = SynchronizationContext.Current;

        public TEvent GetEvent<TEvent>() where TEvent : EventBase, new()
        {
            lock (mEvents)
            {
                if (!mEvents.TryGetValue(typeof(TEvent), out EventBase existing))
                {
                    existing = new TEvent { UiContext = mUiContext };
                    mEvents[typeof(TEvent)] = existing;
                }
                return (TEvent)existing;
            }
        }
    }
}
