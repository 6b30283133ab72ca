using System;
using System.ComponentModel;
using Ranorex.Common;

namespace Ranorex.Libs
{
    /// <summary>
    /// Base class for objects with weak references to <see cref="PropertyChangedEventHandler"/>.  
    /// The references will be garbage collected.
    /// </summary>
    internal abstract class WeakNotifyPropertyChanged
    {
        private readonly WeakPropertyChangedEventSource eventSource = new WeakPropertyChangedEventSource();

        /// <summary>
        /// This event is raised whenever the value of a property of this <see cref="WeakNotifyPropertyChanged"/> changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { eventSource.Subscribe(value); }
            remove { eventSource.Unsubscribe(value); }
        }

        /// <summary>
        /// Raises the <see cref="INotifyPropertyChanged.PropertyChanged"/> event with related
        /// <paramref name="propertyName"/> parameter.
        /// </summary>
        /// <param name="propertyName">Name of the changed property.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            eventSource.Raise(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Sets the reference to a backing field and raises the <see cref="INotifyPropertyChanged.PropertyChanged"/> event
        /// with related <paramref name="propertyName"/> parameter, if the <paramref name="value"/> has been changed.
        /// </summary>
        /// <typeparam name="T">Type of the property and backing field.</typeparam>
        /// <param name="backingField">Reference to the backing field of the property.</param>
        /// <param name="value">New value for the property.</param>
        /// <param name="propertyName">Name of the changed property.</param>
        /// <returns>
        /// true, if <paramref name="value"/> has been changed; otherwise, false.
        /// </returns>
        protected bool SetProperty<T>(ref T backingField, T value, string propertyName)
        {
            if (!Equals(backingField, value))
            {
                backingField = value;
                OnPropertyChanged(propertyName);
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
