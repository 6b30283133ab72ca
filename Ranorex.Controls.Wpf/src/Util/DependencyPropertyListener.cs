/*
 * Observes a property of another object by binding it one way onto a private dependency property
 * of the listener itself, so every change of the source value raises that property's change
 * callback. The static callback casts the sender back to the listener and passes the change
 * arguments to its OnChanged method. Dispose clears the binding, which stops further
 * notifications.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Ranorex.Controls.Wpf.Util
{
    /// <summary>
    /// Utility class for making Dependency properties bindable.
    /// </summary>
    /// <remarks>
    /// This works because this class is itself a DependencyObject,
    /// which can be a binding source.
    /// </remarks>
    public sealed class DependencyPropertyListener : DependencyObject, IDisposable
    {
        #region dummyProperty Dependency Property
        /// <summary>
        /// With a null default, the first non-null source value the binding delivers already counts
        /// as a change and reaches the callback, while an initial null does not.
        /// </summary>
        private static readonly DependencyProperty dummyProperty =
            DependencyProperty.Register(
                                        "dummy",
                                        typeof(object),
                                        typeof(DependencyPropertyListener),
                                        new PropertyMetadata(null, OnSourceChanged));
        #endregion dummyProperty Dependency Property

        #region Construction
        public DependencyPropertyListener(DependencyObject source, DependencyProperty property)
            : this(source, new PropertyPath(property))
        { }

        public DependencyPropertyListener(DependencyObject source, string property)
            : this(source, new PropertyPath(property))
        { }

        public DependencyPropertyListener(DependencyObject source, PropertyPath property)
        {
            Binding = new Binding {
                Source = source,
                Path = property,
                Mode = BindingMode.OneWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            // SetBinding returns the base expression type; for a Binding it is a
            // BindingExpression, so the cast holds.
            BindingExpression = (BindingExpression)
                                BindingOperations.SetBinding(this, dummyProperty, Binding);
        }
        #endregion Construction

        #region Public Properties
        public BindingExpression BindingExpression { get; private set; }

        public Binding Binding { get; private set; }

        /// <summary>
        /// The cast holds because every constructor stores a DependencyObject as the binding
        /// source.
        /// </summary>
        public DependencyObject Source => (DependencyObject) Binding.Source;
        #endregion Public Properties

        #region Public Methods
        public void Dispose()
        {
            BindingOperations.ClearBinding(this, dummyProperty);
        }
        #endregion Public Methods

        #region Private Methods
        // Event handler for Dependency Properties changes.
        private static void OnSourceChanged(DependencyObject d,
                                            DependencyPropertyChangedEventArgs e)
        {
            // The cast holds because the private property is only bound on listener instances.
            var listener = (DependencyPropertyListener) d;
            listener.OnChanged(e);
        }
        /// <summary>
        /// Handler for changes in the Dependency Properties we're listening on.
        /// </summary>
        private void OnChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion Private Methods
    }
}
