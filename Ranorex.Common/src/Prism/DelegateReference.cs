using System;
using System.Reflection;

namespace Ranorex.Common.Prism
{
    /// <summary>
    /// Holds a reference to a delegate. The reference can be weak or strong.
    /// </summary>
    public class DelegateReference : IDelegateReference
    {
        private readonly Delegate @delegate;
        private readonly WeakReference weakReference;
        private readonly MethodInfo method;
        private readonly Type delegateType;

        /// <summary>
        /// Initializes a new instance of the <see cref="DelegateReference"/> class
        /// </summary>
        /// <param name="delegate">The original delegate to keep a reference to.</param>
        /// <param name="keepReferenceAlive">When <see langword="true" />, keeps a strong reference to the delegate. When <see langword="false" /> keeps a weak reference to it</param>
        public DelegateReference(Delegate @delegate, bool keepReferenceAlive)
        {
            if (@delegate == null)
            {
                throw new ArgumentNullException("delegate");
            }

            if (keepReferenceAlive)
            {
                this.@delegate = @delegate;
                return;
            }
            // Only the target is held weakly. A capture object referenced by nothing but this
            // delegate can be collected soon after subscribing, and the subscriber then stops
            // receiving events.
            weakReference = new WeakReference(@delegate.Target);
            method = @delegate.GetMethodInfo();
            delegateType = @delegate.GetType();
        }

        /// <summary>
        /// Gets the <see cref="Delegate"/> referenced.
        /// </summary>
        /// <value>If the <see cref="Delegate"/> reference is not garbage collected, it will return a <see cref="Delegate"/>, otherwise <see langword="null" />.</value>
        public Delegate Target
        {
            get { return @delegate ?? TryGetDelegate(); }
        }

        /// <summary>
        /// A new delegate is built on every call. A static method has no target and is always
        /// rebuilt; an instance method gives null once its target was collected.
        /// </summary>
        private Delegate TryGetDelegate()
        {
            if (method.IsStatic)
            {
                return method.CreateDelegate(delegateType, null);
            }

            var target = weakReference.Target;
            if (target != null)
            {
                return method.CreateDelegate(delegateType, target);
            }
            return null;
        }
    }
}
