/*
 * One-way converter that collapses an element when the bound value is a null or empty string and
 * shows it otherwise; it returns itself from ProvideValue, so XAML can use it inline without a
 * resource entry.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Ranorex.Controls.Dialogs
{
	class StringNullOrEmptyToVisibilityConverter : MarkupExtension, IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Non-string values also give Collapsed, because "as string" turns them into null.
			return string.IsNullOrEmpty(value as string) ? Visibility.Collapsed : Visibility.Visible;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return null;
		}

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return this;
		}
	}
}
