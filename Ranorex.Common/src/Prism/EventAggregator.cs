using System;
using System.Collections.Generic;
using System.Threading;

namespace Ranorex.Common.Prism
{
    /// <summary>
    /// Provides a default implementation for event aggregation.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

	    /// <summary>
	    /// Taken from the constructing thread. UIThread subscriptions therefore need the aggregator
	    /// to be created on the UI thread, since a null context is rejected at subscribe time.
	    /// </summary>
	    private readonly SynchronizationContext syncContext = SynchronizationContext.Current;

        /// <summary>
        /// Gets an instance of an event object of type <typeparamref name="TEventType"/>. 
        /// </summary>
        /// <typeparam name="TEventType">A type inheriting from <see cref="EventBase"/>.</typeparam>
        /// <returns>An instance of an event object of type <typeparamref name="TEventType"/>. </returns>
        /// <remarks>
        /// If the event does not exist, this method will create it.
        /// </remarks>
        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            // The lock makes concurrent callers share one instance per event type.
            lock (events)
            {
                EventBase existingEvent = null;

                if (!events.TryGetValue(typeof(TEventType), out existingEvent))
                {
                    TEventType newEvent = new TEventType { SynchronizationContext = syncContext };
                    events[typeof(TEventType)] = newEvent;
                    return newEvent;
                }

                // The cast always holds because each entry is stored under its own type.
                return (TEventType)existingEvent;
            }
        }
    }
}
