using Ranorex.Common;

namespace Ranorex.Mvvm
{
    /// <summary>
    /// Abstract Base Class of all bindable objects.<br/>
    /// Currently provides property change notification only.
    /// </summary>
    /// <seealso cref="Ranorex.Common.NotifyPropertyChanged" />
    public abstract class Bindable : NotifyPropertyChanged
    {
        /// <summary>
        /// Protected so that only derived types can be created; all change notification comes from
        /// NotifyPropertyChanged.
        /// </summary>
        protected Bindable()
        {
        }
    }
}
