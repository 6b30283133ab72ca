using System;

namespace Ranorex.Dex.Common.Prism;

public interface IDelegateReference {
    Delegate Target { get; }
}

public interface IEventSubscription {
    SubscriptionToken SubscriptionToken { get; set; }

    Action<object[]> GetExecutionStrategy();
}

/// <summary>
/// Provides access to application-wide events.
/// </summary>
public interface IEventAggregator {
    /// <summary>
    /// Gets an event object of the type specified
    /// </summary>
    /// <typeparam name="TEventType">The type of event to retrieve.</typeparam>
    /// <returns>An instance of an event object of type <typeparamref name="TEventType"/>.</returns>
    TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
}

/// <summary>
/// Specifies under which thread a subscriber must be invoked.
/// </summary>
public enum ThreadOption {
    /// <summary>
    /// Specifies that the subscriber will be invoked in the same thread on which the <see cref="EventBase"/> was published.
    /// </summary>
    PublisherThread,
    /// <summary>
    /// Specifies that the subscriber will be invoked on the UI thread.
    /// </summary>
    UIThread,
    /// <summary>
    /// Specifies that the subscriber will be invoked on a background thread.
    /// </summary>
    BackgroundThread
}
