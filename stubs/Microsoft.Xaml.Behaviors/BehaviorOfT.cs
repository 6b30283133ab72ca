// Stand-in for Microsoft.Xaml.Behaviors' Behavior<T> (the package is not served).
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// Attaching an element not of type T throws InvalidCastException here, not the package's
    /// InvalidOperationException.
    /// </summary>
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected T AssociatedObject { get; private set; }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        internal override void Attach(DependencyObject element)
        {
            AssociatedObject = (T)element;
            OnAttached();
        }

        internal override void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }
    }
}
