namespace Ranorex.Core.Messaging
{
    /// <summary>
    /// Publishes messages to registered subscribers.
    /// </summary>
    public interface IMessagePublisher
    {
        /// <summary>
        /// Registers a subscriber.
        /// </summary>
        void RegisterSubscriber(IMessageSubscriber s);

        /// <summary>
        /// Unregisters a subscriber.
        /// </summary>
        bool UnregisterSubscriber(IMessageSubscriber s);
    }

    /// <summary>
    /// Receives published messages.
    /// </summary>
    public interface IMessageSubscriber
    {
        /// <summary>
        /// Receives a message.
        /// </summary>
        void ReceiveMessage(Message msg);
    }

    /// <summary>
    /// Types of messages.
    /// </summary>
    public enum MessageTypes
    {
        /// <summary>
        /// Information.
        /// </summary>
        Info = 0,

        /// <summary>
        /// Warning.
        /// </summary>
        Warning = 1,

        /// <summary>
        /// Error.
        /// </summary>
        Error = 2,

        /// <summary>
        /// Success.
        /// </summary>
        Success = 3,

        /// <summary>
        /// Status.
        /// </summary>
        Status = 4,

        /// <summary>
        /// Custom message.
        /// </summary>
        Custom = 5,
    }
}
