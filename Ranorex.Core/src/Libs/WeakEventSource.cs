/*
 * Keeps event subscribers without keeping their target objects alive. Each subscription stores a
 * weak reference to the handler's target plus its MethodInfo instead of the delegate, while static
 * handlers keep the delegate because they have no target. Raise, Subscribe and Unsubscribe share
 * the subscription list under its lock, and Raise and Unsubscribe prune dead subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ranorex.Libs
{
    /// <summary>
    /// An event whose subscribers are held weakly: a subscriber object that is no longer used
    /// elsewhere is collected and silently dropped.
    /// </summary>
    internal sealed class WeakEventSource<TEventArgs> : IWeakEventSource<TEventArgs>
        where TEventArgs : EventArgs
    {
        private readonly List<Subscription> subscriptions = new List<Subscription>();

        public void Raise(object sender, TEventArgs e)
        {
            List<Subscription> current;
            lock (subscriptions)
            {
                subscriptions.RemoveAll(s => !s.IsAlive);
                // Handlers run on this copy outside the lock, so a handler may subscribe or
                // unsubscribe without deadlock. An exception from a handler leaves Raise, and
                // later handlers in the copy are not called.
                current = new List<Subscription>(subscriptions);
            }
            foreach (var subscription in current)
                subscription.Invoke(sender, e);
        }

        public void Subscribe(EventHandler<TEventArgs> handler)
        {
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));
            lock (subscriptions)
                subscriptions.Add(new Subscription(handler));
        }

        /// <summary>
        /// Removes every subscription with the same method and target, so a handler subscribed
        /// twice is gone after one call.
        /// </summary>
        public void Unsubscribe(EventHandler<TEventArgs> handler)
        {
            lock (subscriptions)
                subscriptions.RemoveAll(s => !s.IsAlive || s.Matches(handler));
        }

        private sealed class Subscription
        {
            /// <summary>
            /// The target must stay referenced elsewhere; a lambda's closure object held only by
            /// the delegate can be collected, and its subscription then drops out.
            /// </summary>
            private readonly WeakReference target;
            private readonly MethodInfo method;
            private readonly EventHandler<TEventArgs> staticHandler;

            public Subscription(EventHandler<TEventArgs> handler)
            {
                if (handler.Target == null)
                    staticHandler = handler;
                else
                    target = new WeakReference(handler.Target);
                method = handler.Method;
            }

            public bool IsAlive
            {
                get { return staticHandler != null || target.IsAlive; }
            }

            public bool Matches(EventHandler<TEventArgs> handler)
            {
                return method == handler.Method && (staticHandler != null ? handler.Target == null : target.Target == handler.Target);
            }

            public void Invoke(object sender, TEventArgs e)
            {
                if (staticHandler != null)
                {
                    staticHandler(sender, e);
                    return;
                }
                // The target may be collected after Raise pruned the list, so a null target is
                // skipped; reflection invocation wraps a handler's exception in
                // TargetInvocationException.
                var obj = target.Target;
                if (obj != null)
                    method.Invoke(obj, new object[] { sender, e });
            }
        }
    }
}
