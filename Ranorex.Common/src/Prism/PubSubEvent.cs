using System;
using System.Linq;

namespace Ranorex.Common.Prism
{
    /// <summary>
    /// Acts as an event that maintains a list of subscribers and invokes their actions when the event is fired.
    /// </summary>
    /// <remarks>
    /// This implementation of <see cref="EventBase"/> does not support returning any values from
    /// subscribers when the event is published and instead provides a mechanism for supplying parameters while
    /// publishing the event and retrieving those parameters in subscribers.
    /// </remarks>
    public class PubSubEvent : EventBase
    {
        /// <summary>
        /// Subscribes a delegate to an event that will be published on the <see cref="ThreadOption.PublisherThread"/>.
        /// </summary>
        /// <param name="action">The delegate that gets executed when the event is published.</param>
        /// <returns>A <see cref="SubscriptionToken"/> that uniquely identifies the added subscription.</returns>
        /// <remarks>This method uses a <see cref="WeakReference"/> to keep a reference to <paramref name="action"/> delegate, which does not prevents the Garbace Collector
        /// from disposing it. If you do not want that to happen, please consider using <see cref="Subscribe(Action,ThreadOption,bool)"/> specifying true for the <code>keepAlive</code> parameter. </remarks>
        public SubscriptionToken Subscribe(Action action)
        {
            return Subscribe(action, ThreadOption.PublisherThread);
        }

        /// <summary>
        /// Subscribes a delegate to an event that will be published on the thread specified.
        /// </summary>
        /// <param name="action">The delegate that gets executed when the event is published.</param>
        /// <param name="threadOption">Specifies on which thread to receive the delegate callback.</param>
        /// <returns>A <see cref="SubscriptionToken"/> that uniquely identifies the added subscription.</returns>
        /// <remarks>This method uses a <see cref="WeakReference"/> to keep a reference to <paramref name="action"/> delegate, which does not prevents the Garbace Collector
        /// from disposing it. If you do not want that to happen, please consider using <see cref="Subscribe(Action,ThreadOption,bool)"/> specifying true for the <code>keepAlive</code> parameter. </remarks>
        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption)
        {
            return Subscribe(action, threadOption, false);
        }

        /// <summary>
        /// Subscribes a delegate to an event that will be published on the <see cref="ThreadOption.PublisherThread"/>.
        /// </summary>
        /// <param name="action">The delegate that gets executed when the event is published.</param>
        /// <param name="keepSubscriberReferenceAlive">If <c>true</c> the reference handler for the delegate will be a strong
        /// reference which does not get disposed by garbage collector. If a <c>false</c> then the reference is a <see cref="WeakReference"/>.
        /// else a strong reference to the <paramref name="action"/> delegate.</param>
        /// <returns>A <see cref="SubscriptionToken"/> that uniquely identifies the added subscription.</returns>
        public SubscriptionToken Subscribe(Action action, bool keepSubscriberReferenceAlive)
        {
            return Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);
        }

        /// <summary>
        /// Subscribes a delegate to an event that will be published on the thread specified.
        /// </summary>
        /// <param name="action">The delegate that gets executed when the event is published.</param>
        /// <param name="threadOption">Specifies on which thread to receive the delegate callback.</param>
        /// <param name="keepSubscriberReferenceAlive">If <c>true</c> the reference handler for the delegate will be a strong
        /// reference which does not get disposed by garbage collector. If a <c>false</c> then the reference is a <see cref="WeakReference"/>.
        /// else a strong reference to the <paramref name="action"/> delegate.</param>
        /// <returns>A <see cref="SubscriptionToken"/> that uniquely identifies the added subscription.</returns>
        public virtual SubscriptionToken Subscribe(Action action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            // References are weak by default. A lambda capturing locals can be collected and
            // silently stop receiving events unless keepSubscriberReferenceAlive is true.
            IDelegateReference actionReference = new DelegateReference(action, keepSubscriberReferenceAlive);
            EventSubscription subscription;

            // The option picks where the subscriber runs: PublisherThread inline on the publishing
            // thread, BackgroundThread on the thread pool, UIThread through the aggregator's
            // synchronization context.
            switch (threadOption)
            {
                case ThreadOption.PublisherThread:
                    subscription = new EventSubscription(actionReference);
                    break;
                case ThreadOption.BackgroundThread:
                    subscription = new BackgroundEventSubscription(actionReference);
					break;
                case ThreadOption.UIThread:
                    // Null when the aggregator was created on a thread without a synchronization
                    // context. UIThread then fails here at subscribe time rather than at publish
                    // time.
                    if (SynchronizationContext == null)
                    {
                        throw new InvalidOperationException(Localization.EventAggregatorNotConstructedOnUIThread);
                    }

                    subscription = new DispatcherEventSubscription(actionReference, SynchronizationContext);

                    break;
                // Values outside the enum fall back to delivery on the publisher's thread.
                default:
                    subscription = new EventSubscription(actionReference);
                    break;
            }

            return InternalSubscribe(subscription);
        }

        /// <summary>
        /// Publishes the event to all subscribers.
        /// </summary>
        public virtual void Publish()
        {
            // Each subscriber is delivered according to its thread option. With background or UI
            // subscribers, Publish can return before they have run.
            InternalPublish();
        }

        /// <summary>
        /// Unsubscribes a subscriber from the event.
        /// </summary>
        /// <param name="subscriber">The previously subscribed delegate.</param>
        public virtual void Unsubscribe(Action subscriber)
        {
            // Removes only the first subscription whose action equals subscriber. Delegate
            // equality compares target and method, so a weak subscription, rebuilt on each access,
            // still matches. A delegate subscribed twice needs two calls.
            lock (Subscriptions)
            {
                // The cast assumes every entry is an EventSubscription, which holds while only
                // these Subscribe methods add entries; any other type throws InvalidCastException.
                IEventSubscription subscription = Subscriptions.Cast<EventSubscription>().FirstOrDefault(evt => evt.Action == subscriber);

                if (subscription != null)
                {
                    Subscriptions.Remove(subscription);
                }
            }
        }

        /// <summary>
        /// Returns <see langword="true"/> if the <paramref name="subscriber"/> is subscribed to the event.
        /// </summary>
        /// <param name="subscriber">The instance of the subscriber delegate to verify.</param>
        /// <returns>Returns <see langword="true"/> if <paramref name="subscriber"/> is registered on the event, <see langword="false"/> otherwise.</returns>
        public virtual bool Contains(Action subscriber)
        {
            IEventSubscription subscription;

            // The result is a snapshot. Another thread may subscribe or unsubscribe right after
            // the lock is released.
            lock (Subscriptions)
            {
                subscription = Subscriptions.Cast<EventSubscription>().FirstOrDefault(evt => evt.Action == subscriber);
            }

            return subscription != null;
        }
    }

    /// <summary>
    /// <para>Represents a <see cref="PubSubEvent"/> that passes a payload of type <typeparamref name="TPayload"/> to its subscribers.</para>
    /// </summary>
    /// <typeparam name="TPayload">The type of message that will be passed to the subscribers.</typeparam>
    public class PubSubEvent<TPayload> : EventBase
    {
        /// <summary>
        /// Subscribes a delegate to an event that will be published on the <see cref="ThreadOption.PublisherThread"/>.
        /// </summary>
        /// <param name="action">The delegate that gets executed when the event is published.</param>
        /// <returns>A <see cref="SubscriptionToken"/> that uniquely identifies the added subscription.</returns>
        /// <remarks>This method uses a <see cref="WeakReference"/> to keep a reference to <paramref name="action"/> delegate, which does not prevents the Garbace Collector
        /// from disposing it. If you do not want that to happen, please consider using <see cref="Subscribe(Action{TPayload},ThreadOption,bool)"/> specifying true for the <code>keepAlive</code> parameter.</remarks>
        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return this.Subscribe(action, ThreadOption.PublisherThread);
        }

        /// <summary>
        /// Subscribes a delegate to an event that will be published on the thread specified.
        /// </summary>
        /// <param name="action">The delegate that gets executed when the event is published.</param>
        /// <param name="threadOption">Specifies on which thread to receive the delegate callback.</param>
        /// <returns>A <see cref="SubscriptionToken"/> that uniquely identifies the added subscription.</returns>
        /// <remarks>This method uses a <see cref="WeakReference"/> to keep a reference to <paramref name="action"/> delegate, which does not prevents the Garbace Collector
        /// from disposing it. If you do not want that to happen, please consider using <see cref="Subscribe(Action{TPayload},ThreadOption,bool)"/> specifying true for the <code>keepAlive</code> parameter.</remarks>
        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            return this.Subscribe(action, threadOption, false);
        }

        /// <summary>
        /// Subscribes a delegate to an event that will be published on the <see cref="ThreadOption.PublisherThread"/>.
        /// </summary>
        /// <param name="action">The delegate that gets executed when the event is published.</param>
        /// <param name="keepSubscriberReferenceAlive">If <c>true</c> the reference handler for the delegate will be a strong
        /// reference which does not get disposed by garbage collector. If a <c>false</c> then the reference is a <see cref="WeakReference"/>.
        /// else a strong reference to the <paramref name="action"/> delegate.</param>
        /// <returns>A <see cref="SubscriptionToken"/> that uniquely identifies the added subscription.</returns>
        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
        {
            return this.Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);
        }

        /// <summary>
        /// Subscribes a delegate to an event that will be published on the thread specified.
        /// </summary>
        /// <param name="action">The delegate that gets executed when the event is published.</param>
        /// <param name="threadOption">Specifies on which thread to receive the delegate callback.</param>
        /// <param name="keepSubscriberReferenceAlive">If <c>true</c> the reference handler for the delegate will be a strong reference
        /// which does not get disposed by garbage collector. If a <c>false</c> then a <see cref="WeakReference"/> is used.
        /// else a strong reference to the <paramref name="action"/> delegate.</param>
        /// <returns>A <see cref="SubscriptionToken"/> that uniquely identifies the added subscription.</returns>
        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            return this.Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);
        }

        /// <summary>
        /// Subscribes a delegate to an event that will be published on the thread specified.
        /// </summary>
        /// <param name="action">The delegate that gets executed when the event is published.</param>
        /// <param name="threadOption">Specifies on which thread to receive the delegate callback.</param>
        /// <param name="keepSubscriberReferenceAlive">If <c>true</c> the reference handler for the delegate will be a strong reference which does not get 
        /// disposed by garbage collector. If a <c>false</c> then the reference is a <see cref="WeakReference"/>, else a strong reference of the <paramref name="action"/> delegate.
        /// </param>
        /// <param name="filter">Filter to evaluate if the subscriber should receive the event.</param>
        /// <returns>A <see cref="SubscriptionToken"/> that uniquely identifies the added subscription.</returns>
        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            // A given filter follows the same strong or weak choice as the action.
            var actionReference = new DelegateReference(action, keepSubscriberReferenceAlive);
            IDelegateReference filterReference;
            if (filter != null)
            {
                filterReference = new DelegateReference(filter, keepSubscriberReferenceAlive);
            }
            else
            {
                // Without a filter every payload passes. This default is held strongly so it
                // cannot be collected.
                filterReference = new DelegateReference(new Predicate<TPayload>(delegate { return true; }), true);
            }

            EventSubscription<TPayload> subscription;
            // As in the non-generic event: inline on the publisher, on the thread pool, or through
            // the aggregator's synchronization context.
            switch (threadOption)
            {
                case ThreadOption.PublisherThread:
                        subscription = new EventSubscription<TPayload>(actionReference, filterReference);
                    break;
                case ThreadOption.BackgroundThread:
                        subscription = new BackgroundEventSubscription<TPayload>(actionReference, filterReference);
					break;
                case ThreadOption.UIThread:
                    // A null context means the aggregator was created off the UI thread, so
                    // UIThread fails here at subscribe time.
                    if (SynchronizationContext == null)
                    {
                        throw new InvalidOperationException(Localization.EventAggregatorNotConstructedOnUIThread);
                    }

                        subscription = new DispatcherEventSubscription<TPayload>(actionReference, filterReference, SynchronizationContext);

                    break;
                // Values outside the enum fall back to delivery on the publisher's thread.
                default:
                        subscription = new EventSubscription<TPayload>(actionReference, filterReference);
                    break;
            }

            return InternalSubscribe(subscription);
        }

        /// <summary>
        /// Publishes the event with the given payload to all subscribers.
        /// </summary>
        /// <param name="payload">The payload passed to the subscribers.</param>
        public virtual void Publish(TPayload payload)
        {
            // Background and UI subscribers run later, so Publish can return before they have seen
            // the payload.
            this.InternalPublish(payload);
        }

        /// <summary>
        /// Unsubscribes a subscriber from the event.
        /// </summary>
        /// <param name="subscriber">The previously subscribed delegate</param>
        /// <remarks>
        /// Removes the reference to the <paramref name="subscriber"/> delegate based on the handling of the reference done within the <see cref="Subscribe(Action{TPayload})"/> method. 
        /// </remarks>
        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            // Removes only the first matching subscription. Delegate equality compares target and
            // method, so a weakly held action still matches the delegate that was subscribed.
            lock (Subscriptions)
            {
                // The cast assumes every entry is an EventSubscription<TPayload>; an entry of
                // another type throws InvalidCastException.
                IEventSubscription eventSubscription = Subscriptions.Cast<EventSubscription<TPayload>>().FirstOrDefault(evt => evt.Action == subscriber);

                if (eventSubscription != null)
                {
                    Subscriptions.Remove(eventSubscription);
                }
            }
        }

        /// <summary>
        /// Returns <see langword="true"/> if the <paramref name="subscriber"/> is subscribed to the event.
        /// </summary>
        /// <param name="subscriber">The instance of the subscriber delegate to verify.</param>
        /// <returns>Returns <see langword="true"/> if <paramref name="subscriber"/> is registered on the event, <see langword="false"/> otherwise.</returns>
        public virtual bool Contains(Action<TPayload> subscriber)
        {
            IEventSubscription eventSubscription;

            // The result is a snapshot and can be outdated as soon as the lock is released.
            lock (Subscriptions)
            {
                eventSubscription = Subscriptions.Cast<EventSubscription<TPayload>>().FirstOrDefault(evt => evt.Action == subscriber);
            }

            return eventSubscription != null;
        }
    }
}
