using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Ranorex.Common.Prism
{
    /// <summary>
    /// Defines the subscription with ThreadOption PublisherThread
    /// </summary>
    public class EventSubscription : IEventSubscription
    {
        private readonly IDelegateReference actionReference;

        /// <summary>
        /// Initializes a new instance of the <see cref="EventSubscription"/> class.
        /// </summary>
        /// <param name="actionReference">The reference to the subscriber's delegate.</param>
        public EventSubscription(IDelegateReference actionReference)
        {
            if (actionReference == null)
            {
                throw new ArgumentNullException("actionReference");
            }

            // Target is resolved now, so this rejects a delegate of another type as well as a weak
            // reference whose target is already gone.
            if (!(actionReference.Target is Action))
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Localization.InvalidDelegateRerefenceTypeException, typeof(Action).FullName), "actionReference");
            }

            this.actionReference = actionReference;
        }
        /// <summary>
        /// Gets the <see cref="Delegate"/> of type <see cref="Action"/>.
        /// </summary>
        /// <value>Returns <see langword="null" /> if the action's target is garbage collected.</value>
        public Action Action
        {
            get { return ((Action)this.actionReference.Target); }
        }

        /// <summary>
        /// Gets or sets the token to be returned from the Subscribe method.
        /// </summary>
        public SubscriptionToken SubscriptionToken { get; set; }

        /// <summary>
        /// When overridden in a derived class, creates an <see cref="Action{Object()}"/> that references <c>InvokeAction</c>.
        /// </summary>
        /// <returns>An callable action.</returns>
        public virtual Action<object[]> GetExecutionStrategy()
        {
            // The action is resolved once, so its target stays alive until the strategy runs. Null
            // means the subscriber was collected. The object[] argument is ignored.
            Action action = this.Action;
            return action != null ? delegate { InvokeAction(action); } : (Action<object[]>)null;
        }

        /// <summary>
        /// When overridden in a derived class, executes the <paramref name="action"/> on the calling thread.
        /// </summary>
        /// <param name="action">Delegated to be executed.</param>
        public virtual void InvokeAction(Action action)
        {
            // The action runs synchronously on the publishing thread, so its exceptions propagate
            // to the publisher.
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            action();
        }
    }
}
