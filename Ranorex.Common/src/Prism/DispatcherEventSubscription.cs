using System;
using System.Threading;

namespace Ranorex.Common.Prism
{
    /// <summary>
    /// Defines the subscription with thread option UIThread
    /// </summary>
    public class DispatcherEventSubscription : EventSubscription
    {
        /// <summary>
        /// Captured at construction. A null context makes InvokeAction throw, which is why
        /// PubSubEvent checks for it before constructing this.
        /// </summary>
        private readonly SynchronizationContext syncContext;

        /// <summary>
        /// Initializes a new instance of the <see cref="DispatcherEventSubscription" /> class.
        /// </summary>
        /// <param name="actionReference">The reference to the subscriber's delegate.</param>
        /// <param name="context">The synchronization context to use to execute the event.</param>
        public DispatcherEventSubscription(IDelegateReference actionReference, SynchronizationContext context)
            : base(actionReference)
        {
            syncContext = context;
        }

        /// <summary>
        /// Executes the action on the thread of the synchronization context.
        /// </summary>
        /// <param name="action">Delegated to be executed.</param>
        public override void InvokeAction(System.Action action)
        {
            // Post queues the call and returns at once. The publisher does not wait, and
            // exceptions are raised on the context's thread.
            syncContext.Post(o => action(), null);
        }
    }

    /// <summary>
    /// Defines the subscription with thread option UIThread and with payload of TPayload
    /// </summary>
    /// <typeparam name="TPayload"></typeparam>
    public class DispatcherEventSubscription<TPayload> : EventSubscription<TPayload>
    {
        private readonly SynchronizationContext syncContext;

        /// <summary>
        /// Initializes a new instance of <see cref="DispatcherEventSubscription{TPayload}" />.
        /// </summary>
        /// <param name="actionReference">The reference to the subscriber's delegate.</param>
        /// <param name="filterReference">The reference to a filter to be evaluated before executing the delegate.</param>
        /// <param name="context">The synchronization context to use to execute the event.</param>
        public DispatcherEventSubscription(IDelegateReference actionReference, IDelegateReference filterReference, SynchronizationContext context)
            : base(actionReference, filterReference)
        {
            syncContext = context;
        }

        /// <summary>
        /// When overridden in a derived class, executes the action on the proper thread.
        /// </summary>
        /// <param name="action">Delegated to be executed</param>
        /// <param name="argument">Argument that will be passed to the action delegated.</param>
        public override void InvokeAction(Action<TPayload> action, TPayload argument)
        {
            // The payload travels as Post's state object and is cast back, so value-type payloads
            // are boxed on the way.
            syncContext.Post(o => action((TPayload)o), argument);
        }
    }
}
