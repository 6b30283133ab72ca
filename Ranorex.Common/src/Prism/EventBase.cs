/*
 * Keeps a list of subscriptions and publishes by running each one's execution strategy.
 * Subscribing gives each subscription a token tied back to Unsubscribe, and Unsubscribe and
 * Contains find subscriptions by token equality. Every access to the list locks the list itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Ranorex.Common.Prism
{
    /// <summary>
    /// Defines a base class to publish and subscribe to events.
    /// </summary>
    public abstract class EventBase
    {
        private readonly List<IEventSubscription> subscriptions = new List<IEventSubscription>();

        /// <summary>
        /// Set by the <see cref="EventAggregator"/>; used to invoke UIThread subscribers.
        /// </summary>
        public SynchronizationContext SynchronizationContext { get; set; }

        protected ICollection<IEventSubscription> Subscriptions => subscriptions;

        protected virtual SubscriptionToken InternalSubscribe(IEventSubscription eventSubscription)
        {
            if (eventSubscription == null)
                throw new ArgumentNullException(nameof(eventSubscription));

            // The token holds this event's Unsubscribe as a delegate, and it is set before the
            // subscription is added to the list.
            eventSubscription.SubscriptionToken = new SubscriptionToken(Unsubscribe);

            lock (Subscriptions)
            {
                Subscriptions.Add(eventSubscription);
            }
            return eventSubscription.SubscriptionToken;
        }

        /// <summary>
        /// Runs every live subscription's strategy with the arguments and drops subscriptions whose
        /// subscriber was collected.
        /// </summary>
        protected virtual void InternalPublish(params object[] arguments)
        {
            // The strategies are copied out under the lock and run after it is released, so a
            // handler can subscribe to or unsubscribe from this event while it is being published.
            foreach (var executionStrategy in PruneAndReturnStrategies())
                executionStrategy(arguments);
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (Subscriptions)
            {
                // Only the first subscription with an equal token is removed; an unknown token
                // leaves the list unchanged.
                var subscription = Subscriptions.FirstOrDefault(evt => Equals(evt.SubscriptionToken, token));
                if (subscription != null)
                    Subscriptions.Remove(subscription);
            }
        }

        public virtual bool Contains(SubscriptionToken token)
        {
            lock (Subscriptions)
            {
                return Subscriptions.Any(evt => Equals(evt.SubscriptionToken, token));
            }
        }

        private List<Action<object[]>> PruneAndReturnStrategies()
        {
            var returnList = new List<Action<object[]>>();

            lock (Subscriptions)
            {
                // Walking backwards keeps RemoveAt from shifting items not yet visited. It also
                // reverses the order: for subscriptions A, B and C, the strategies run as C, B, A.
                for (var i = subscriptions.Count - 1; i >= 0; i--)
                {
                    var listItem = subscriptions[i].GetExecutionStrategy();
                    if (listItem == null)
                        subscriptions.RemoveAt(i);
                    else
                        returnList.Add(listItem);
                }
            }
            return returnList;
        }
    }
}
