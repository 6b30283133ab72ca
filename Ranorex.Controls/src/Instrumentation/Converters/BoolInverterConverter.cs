/*
 * WPF value converter that negates bool values in both directions, so true becomes false and false
 * becomes true. Any value that is not a bool, null included, is returned unchanged.
 */
using System;
using System.Windows.Data;

namespace Ranorex.Controls.Instrumentation.Converters
{
	public class BoolInverterConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return InvertValue(value);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return InvertValue(value);
		}

		private static object InvertValue(object value)
		{
			if(value is bool)
			{
				return !(bool)value;
			}
			return value;
		}
	}
}
