/*
 * Keeps a lock-guarded list of subscribers and hands each published message to them in
 * registration order, on the publishing thread.
 */
using System.Collections.Generic;

namespace Ranorex.Core.Messaging
{
    /// <summary>
    /// Delivers published messages to the registered subscribers.
    /// </summary>
    public class MessagePublisher : IMessagePublisher
    {
        private readonly List<IMessageSubscriber> subscribers = new List<IMessageSubscriber>();

        public void RegisterSubscriber(IMessageSubscriber s)
        {
            lock (subscribers)
            {
                // Registering the same subscriber twice has no effect, so it gets each message
                // once.
                if (!subscribers.Contains(s))
                    subscribers.Add(s);
            }
        }

        public bool UnregisterSubscriber(IMessageSubscriber s)
        {
            lock (subscribers)
                return subscribers.Remove(s);
        }

        public void PublishMessage(Message msg)
        {
            IMessageSubscriber[] current;
            // Messages are delivered from a snapshot taken under the lock, so subscribers may
            // register or unregister during delivery. An exception from one subscriber stops
            // delivery to the rest.
            lock (subscribers)
                current = subscribers.ToArray();
            foreach (var subscriber in current)
                subscriber.ReceiveMessage(msg);
        }
    }
}
