namespace Ranorex.Core.Messaging
{
    /// <summary>
    /// A message a <see cref="IMessagePublisher"/> sends to its subscribers.
    /// </summary>
    public class Message
    {
        public Message(MessageTypes messageType, string messageText)
        {
            MessageType = messageType;
            MessageText = messageText;
        }

        public MessageTypes MessageType { get; }

        public string MessageText { get; }
    }
}
