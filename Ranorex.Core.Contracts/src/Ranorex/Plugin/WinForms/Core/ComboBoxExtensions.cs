using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Ranorex.Plugin.WinForms.Core
{
	/// <summary>
	/// Proxy extensions for proxying special property or method calls for <see cref="ComboBox"/> controls.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506")]
	internal static class ComboBoxExtensions
	{
		/// <summary>
		/// Gets special values for <see cref="ComboBox"/> controls.
		/// </summary>
		/// <param name="comboBox">The <see cref="ComboBox"/> instance.</param>
		/// <param name="propertyName">The name of the property to get.</param>
		/// <returns>The property value.</returns>
		public static object GetSpecialValue(this ComboBox comboBox, string propertyName)
		{
			// The match ignores case, so "SelectedItemText" and "selecteditemtext" both take this
			// path. Any other name falls through to reflection.
			if (propertyName.ToLowerInvariant() == "selecteditemtext")
			{
				return comboBox.GetSelectedItemText();
			}

			return WinFormsAutomation.GetValueInternal(
				comboBox,
				WinFormsAutomation.BindingFlagsPublicInstanceIgnoreCase,
				propertyName);
		}

		/// <summary>
		/// Sets special values for <see cref="ComboBox"/> controls.
		/// </summary>
		/// <param name="comboBox">The <see cref="ComboBox"/> instance.</param>
		/// <param name="propertyName">The name of the property to set.</param>
		/// <param name="value">The new value.</param>
		/// <returns>The property value.</returns>
		public static object SetSpecialValue(this ComboBox comboBox, string propertyName, object value)
		{
			if (propertyName.ToLowerInvariant() == "selecteditemtext")
			{
				// A non-string value makes this cast throw InvalidCastException, and null passes
				// through and clears the selection.
				return comboBox.SetSelectedItemText((string)(value));
			}

			return WinFormsAutomation.SetValueInternal(
				comboBox,
				WinFormsAutomation.BindingFlagsPublicInstanceIgnoreCase,
				propertyName,
				value);
		}

		private static object GetSelectedItemText(this ComboBox comboBox)
		{
			object selectedItem = comboBox.SelectedItem;
			if (selectedItem != null)
			{
				// GetItemText applies DisplayMember and formatting, so the text matches what the
				// user sees rather than ToString.
				return comboBox.GetItemText(selectedItem);
			}

			return null;
		}

		private static object SetSelectedItemText(this ComboBox comboBox, string value)
		{
			if (value == null)
			{
				comboBox.SelectedItem = null;
				return null;
			}

			// The comparison is exact and case-sensitive, and the first matching item wins when
			// several items share the same text.
			foreach (object item in comboBox.Items)
			{
				if (comboBox.GetItemText(item) == value)
				{
					comboBox.SelectedItem = item;
					return null;
				}
			}

			// An unmatched text throws instead of leaving the old selection, so callers cannot
			// mistake a missed lookup for success.
			throw new InvalidOperationException("No item with text '" + value + "' found.");
		}
	}
}
