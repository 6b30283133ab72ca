namespace Ranorex.Common.Prism
{
    /// <summary>
    /// Provides access to application-wide events.
    /// </summary>
    public interface IEventAggregator
    {
        /// <summary>
        /// Gets an event object of the type specified.
        /// </summary>
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }
}
