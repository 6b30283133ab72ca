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

        /// <summary>A message about a failure; the exception's message follows the text.</summary>
        public Message(MessageTypes messageType, string messageText, System.Exception error)
            : this(messageType, error == null ? messageText : messageText + " " + error.Message)
        {
            Exception = error;
        }

        public MessageTypes MessageType { get; }

        public string MessageText { get; }

        public System.Exception Exception { get; }

        /// <summary>The kind name of a <see cref="MessageTypes.Custom"/> message.</summary>
        public string CustomMessageType { get; set; }
    }
}
