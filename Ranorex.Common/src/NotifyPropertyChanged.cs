/*
 * A base class for change notification: derived setters call SetProperty, which raises
 * PropertyChanged through OnPropertyChanged only when the stored value actually changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ranorex.Common
{
    public abstract class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        [System.Obsolete("Please use OnPropertyChanged instead (coding standard adaption)")]
        protected void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Uses the static object.Equals, so null on either side is handled and value types compare
        /// by value. With a setter written as SetProperty(ref name, value), CallerMemberName
        /// supplies the property's name. Returns false and raises nothing when the value is
        /// unchanged.
        /// </summary>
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
