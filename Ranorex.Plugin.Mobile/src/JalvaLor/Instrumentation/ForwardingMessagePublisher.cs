using Ranorex.Core.Messaging;

namespace Ranorex.Plugin.Mobile.JalvaLor.Instrumentation
{
    /// <summary>
    /// Publishes its own messages and passes on those of the tools it subscribes to.
    /// </summary>
    internal abstract class ForwardingMessagePublisher : MessagePublisher, IMessageSubscriber
    {
        public void ReceiveMessage(Message msg)
        {
            PublishMessage(msg);
        }
    }
}
