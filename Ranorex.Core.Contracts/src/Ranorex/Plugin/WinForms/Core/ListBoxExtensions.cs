using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Ranorex.Plugin.WinForms.Core
{
	/// <summary>
	/// Proxy extensions for proxying special property or method calls for <see cref="ListBox"/> controls.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506")]
	internal static class ListBoxExtensions
	{
		/// <summary>
		/// Gets special values for <see cref="ListBox"/> controls.
		/// </summary>
		/// <param name="listBox">The <see cref="ListBox"/> instance.</param>
		/// <param name="propertyName">The name of the property to get.</param>
		/// <returns>The property value.</returns>
		public static object GetSpecialValue(this ListBox listBox, string propertyName)
		{
			// The match ignores case, and any other name falls through to public reflection
			// lookup.
			if (propertyName.ToLowerInvariant() == "selecteditemtext")
			{
				return listBox.GetSelectedItemText();
			}

			return WinFormsAutomation.GetValueInternal(
				listBox,
				WinFormsAutomation.BindingFlagsPublicInstanceIgnoreCase,
				propertyName);
		}

		/// <summary>
		/// Sets special values for <see cref="ListBox"/> controls.
		/// </summary>
		/// <param name="listBox">The <see cref="ListBox"/> instance.</param>
		/// <param name="propertyName">The name of the property to set.</param>
		/// <param name="value">The new value.</param>
		/// <returns>The property value.</returns>
		public static object SetSpecialValue(this ListBox listBox, string propertyName, object value)
		{
			if (propertyName.ToLowerInvariant() == "selecteditemtext")
			{
				// A non-string value makes this cast throw InvalidCastException, and null clears
				// the selection.
				return listBox.SetSelectedItemText((string)(value));
			}

			return WinFormsAutomation.SetValueInternal(
				listBox,
				WinFormsAutomation.BindingFlagsPublicInstanceIgnoreCase,
				propertyName,
				value);
		}

		private static object GetSelectedItemText(this ListBox listBox)
		{
			object selectedItem = listBox.SelectedItem;
			if (selectedItem != null)
			{
				// GetItemText applies DisplayMember and formatting, so the result matches the
				// displayed text.
				return listBox.GetItemText(selectedItem);
			}

			return null;
		}

		private static object SetSelectedItemText(this ListBox listBox, string value)
		{
			// Setting SelectedItem to null clears the selection, even in a multi-select list box.
			if (value == null)
			{
				listBox.SelectedItem = null;
				return null;
			}

			// The comparison is exact and case-sensitive, and the first match wins. In a
			// multi-select list, setting SelectedItem adds to the current selection.
			foreach (object item in listBox.Items)
			{
				if (listBox.GetItemText(item) == value)
				{
					listBox.SelectedItem = item;
					return null;
				}
			}

			// An unmatched text throws, and the existing selection stays unchanged.
			throw new InvalidOperationException("No item with text '" + value + "' found.");
		}
	}
}
