using System;

namespace Ranorex.Common.Prism
{
    /// <summary>
    /// Defines a contract for an event subscription to be used by <see cref="EventBase"/>.
    /// </summary>
    public interface IEventSubscription
    {
        /// <summary>
        /// Gets or sets a <see cref="Prism.SubscriptionToken"/> that identifies this <see cref="IEventSubscription"/>.
        /// </summary>
        SubscriptionToken SubscriptionToken { get; set; }

        /// <summary>
        /// Gives the execution strategy to publish this event, or null when the subscriber is gone.
        /// </summary>
        Action<object[]> GetExecutionStrategy();
    }
}
