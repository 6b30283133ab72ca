/*
 * Maps a bool to Visibility inversely: false gives Visible, and true gives Hidden, which still
 * keeps the element's layout space. Non-bool values, null included, are returned unchanged.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Ranorex.Controls.Instrumentation.Converters
{
	public class BoolInverterToVisibilityConverter : IValueConverter
	{
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if(value is bool)
			{
				return !(bool)value ? Visibility.Visible : Visibility.Hidden;
			}
			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
