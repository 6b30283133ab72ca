/*
 * Raises property changes like NotifyPropertyChanged, but stores subscribers in a
 * WeakPropertyChangedEventSource. A subscribed object can therefore still be collected while this
 * object lives.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ranorex.Common
{
    public abstract class WeakNotifyPropertyChanged : INotifyPropertyChanged
    {
        private readonly WeakPropertyChangedEventSource eventSource = new WeakPropertyChangedEventSource();

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { eventSource.Subscribe(value); }
            remove { eventSource.Unsubscribe(value); }
        }

        /// <summary>
        /// Unlike the other base class, this method has no CallerMemberName attribute. Direct
        /// callers must pass the property name themselves, while SetProperty still supplies it
        /// automatically.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            eventSource.Raise(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetProperty<T>(ref T backingField, T value, [CallerMemberName] string propertyName = null)
        {
            if (!Equals(backingField, value))
            {
                backingField = value;
                OnPropertyChanged(propertyName);
                return true;
            }

            return false;
        }
    }
}
