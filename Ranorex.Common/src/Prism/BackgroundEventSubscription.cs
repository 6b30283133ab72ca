using System.Threading.Tasks;

namespace Ranorex.Common.Prism
{
    /// <summary>
    /// Defines the subscription with thread option BackgroundThread.
    /// </summary>
    public class BackgroundEventSubscription : EventSubscription
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BackgroundEventSubscription"/> class.
        /// </summary>
        /// <param name="actionReference">The reference to the subscriber's delegate.</param>
        public BackgroundEventSubscription(IDelegateReference actionReference) : base(actionReference)
        {
        }

        /// <summary>
        /// Executes the action on a background thread.
        /// </summary>
        /// <param name="action">Delegated to be executed.</param>
        public override void InvokeAction(System.Action action)
        {
            // The publisher does not wait for this. Exceptions stay in the discarded task and
            // never reach the publisher, and no order is kept among background subscribers.
            Task.Run(action);
        }
    }

    /// <summary>
    /// Defines the subscription with thread option BackgroundThread and with payload of TPayload
    /// </summary>
    /// <typeparam name="TPayload"></typeparam>
    public class BackgroundEventSubscription<TPayload> : EventSubscription<TPayload>
    {
        /// <summary>
        /// Initializes a new instance of <see cref="BackgroundEventSubscription{TPayload}" />.
        /// </summary>
        /// <param name="actionReference">The reference to the subscriber's delegate.</param>
        /// <param name="filterReference">The reference to a filter to be evaluated before executing the delegate.</param>
        public BackgroundEventSubscription(IDelegateReference actionReference, IDelegateReference filterReference)
            : base(actionReference, filterReference)
        {
        }

        /// <summary>
        /// When overridden in a derived class, executes the action on the proper thread.
        /// </summary>
        /// <param name="action">Delegated to be executed</param>
        /// <param name="argument">Argument that will be passed to the action delegated.</param>
        public override void InvokeAction(System.Action<TPayload> action, TPayload argument)
        {
            // The payload is captured by the closure, and the action may run after Publish has
            // returned.
            Task.Run(() => action(argument));
        }
    }
}
