using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ranorex.Controls.Wpf.Generic
{
	/// <summary>
	/// Generic ViewModel class for all ViewModels.
	/// </summary>
	[Obsolete("Please use Ranorex.Mvvm.ViewModel instead.")]
	public abstract class ViewModel : INotifyPropertyChanged
	{
		/// <summary>
		/// Event to indicate that a property value has changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Notifies listeners that a certain problerty value has changed.
		/// </summary>
		/// <param name="propertyName">property that a value has changed for.</param>
		protected virtual void RaisePropertyChanged(string propertyName)
		{
			// Copying the delegate to a local means a handler removed between the null check and
			// the call cannot cause a NullReferenceException.
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Updates a backing field if the value is different from the current one and notifies listeners that the property's value has changed.
		/// </summary>
		/// <typeparam name="T">type of the property.</typeparam>
		/// <param name="backingField">backing field to update.</param>
		/// <param name="value">new value to set for the backing field.</param>
		/// <param name="propertyName">name of the property being updated.</param>
		/// <returns>true if the value was updated; false if it was the same.</returns>
		protected bool SetProperty<T>(ref T backingField, T value, [CallerMemberName] string propertyName = null)
		{
			// The static object.Equals accepts null on either side. Null replaced by null raises
			// no event, and value types are boxed for the comparison.
			if (!Equals(backingField, value))
			{
				backingField = value;
				// The field is assigned before the event, so handlers that read the property see
				// the new value.
				RaisePropertyChanged(propertyName);
				return true;
			}
			return false;
		}
	}
}
