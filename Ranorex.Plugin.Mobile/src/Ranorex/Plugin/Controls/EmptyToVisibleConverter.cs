/*
 * Returns Visible only when the bound value is an IList with no elements, and Collapsed for null,
 * non-list values or non-empty lists; ConvertBack throws, so bindings must be one-way.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ranorex.Plugin.Controls
{
	internal class EmptyToVisibleConverter : IValueConverter
	{
		public object Convert(
			object value,
			Type targetType,
			object parameter,
			CultureInfo culture)
		{
			if ((value is IList) && ((value as IList).Count == 0))
			{
				return Visibility.Visible;
			}

			return Visibility.Collapsed;
		}

		public object ConvertBack(
			object value,
			Type targetType,
			object parameter,
			CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
