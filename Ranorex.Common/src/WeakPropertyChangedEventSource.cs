/*
 * A PropertyChanged event store that holds subscribers weakly. Subscribe splits a handler into its
 * single delegates and wraps each one in a WeakDelegate, which keeps only a weak reference to the
 * target and a compiled delegate that takes the target as an argument. Raise calls every wrapper
 * and removes those whose target has been collected, so entries for collected subscribers are
 * cleared only when an event is raised. A single lock on the handler list serializes Subscribe,
 * Unsubscribe and Raise.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime;
using System.Runtime.CompilerServices;

namespace Ranorex.Common
{
    public class WeakPropertyChangedEventSource
    {
        private sealed class WeakDelegate
        {
            private delegate void OpenEventHandler(object target, object sender, PropertyChangedEventArgs e);

            /// <summary>
            /// The cache is shared by all instances and keyed by MethodInfo, so each handler
            /// method's expression is compiled once and then reused for every subscriber of that
            /// method.
            /// </summary>
            private static readonly ConcurrentDictionary<MethodInfo, OpenEventHandler> openHandlerCache = new ConcurrentDictionary<MethodInfo, OpenEventHandler>();

            private readonly WeakReference weakTarget;

            private readonly MethodInfo method;

            private readonly OpenEventHandler openHandler;

            private static OpenEventHandler CreateOpenHandler(MethodInfo method)
            {
                var target = Expression.Parameter(typeof(object), "target");
                var sender = Expression.Parameter(typeof(object), "sender");
                var eventArgs = Expression.Parameter(typeof(PropertyChangedEventArgs), "e");
                // A static method has no target, so the target parameter is ignored. For an
                // instance method, the target is cast to the declaring type before the call is
                // made.
                if (method.IsStatic)
                {
                    return Expression.Lambda<OpenEventHandler>(
                        Expression.Call(method, sender, eventArgs), target, sender, eventArgs).Compile();
                }

                return Expression.Lambda<OpenEventHandler>(
                    Expression.Call(Expression.Convert(target, method.DeclaringType), method, sender, eventArgs),
                    target, sender, eventArgs).Compile();
            }

            public WeakDelegate(Delegate handler)
            {
                weakTarget = handler.Target != null
                    ? new WeakReference(handler.Target)
                    : null;
                method = handler.Method;
                openHandler = openHandlerCache.GetOrAdd(method, CreateOpenHandler);
            }

            /// <summary>
            /// Returns false only when a target that was once present has been collected, which
            /// tells Raise to drop this entry. A static handler has no weak target and always runs.
            /// </summary>
            public bool Invoke(object sender, PropertyChangedEventArgs e)
            {
                object target = null;
                if (weakTarget != null)
                {
                    target = weakTarget.Target;
                    if (target == null)
                    {
                        return false;
                    }
                }

                openHandler(target, sender, e);
                return true;
            }

            /// <summary>
            /// Targets are compared by reference. A static handler's null Target matches a null
            /// weakTarget.
            /// </summary>
            public bool IsMatch(PropertyChangedEventHandler handler)
            {
                return handler.Target == weakTarget?.Target && handler.Method.Equals(method);
            }
        }

        private readonly List<WeakDelegate> handlers;

        public WeakPropertyChangedEventSource()
        {
            handlers = new List<WeakDelegate>();
        }

        public void Raise(object sender, PropertyChangedEventArgs e)
        {
            lock (handlers)
            {
                // The ToArray snapshot lets a handler on the same thread subscribe while the event
                // is raised, because the lock can be re-entered. A handler added that way is not
                // called in the current pass. All handlers run while the lock is held.
                var dead = handlers.ToArray().Where(h => !h.Invoke(sender, e)).ToList();
                handlers.RemoveAll(dead.Contains);
            }
        }

        public void Subscribe(PropertyChangedEventHandler handler)
        {
            // The wrappers are built outside the lock, so compiling a new handler does not block
            // Raise calls on other threads.
            var newWeakReferences = handler.GetInvocationList().Select(d => new WeakDelegate(d)).ToList();

            lock (handlers)
            {
                handlers.AddRange(newWeakReferences);
            }
        }

        public void Unsubscribe(PropertyChangedEventHandler handler)
        {
            lock (handlers)
            {
                // Only the first match is removed. A handler that was subscribed twice therefore
                // needs two Unsubscribe calls, and an unknown handler is silently ignored.
                var index = handlers.FindIndex(h => h.IsMatch(handler));
                if (index >= 0)
                {
                    handlers.RemoveAt(index);
                }
            }
        }
    }
}
