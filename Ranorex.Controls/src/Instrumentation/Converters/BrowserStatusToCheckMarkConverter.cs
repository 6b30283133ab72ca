/*
 * Converts an InstrumentationStatus to Visible or Hidden for one status mark, picked by the
 * ConverterParameter string, so several icons can share this converter.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Ranorex.Controls.Instrumentation.Enums;

namespace Ranorex.Controls.Instrumentation.Converters
{
	public class BrowserStatusToCheckMarkConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var status = (InstrumentationStatus)value;
			// "CheckMark" shows on Success and "XMark" on Fail; any other parameter, null
			// included, shows on NoChanges.
			if((string)parameter == "CheckMark")
				return status == InstrumentationStatus.Success ? Visibility.Visible : Visibility.Hidden;
			else if((string)parameter == "XMark")
				return status == InstrumentationStatus.Fail ? Visibility.Visible : Visibility.Hidden;
			else
				return status == InstrumentationStatus.NoChanges ? Visibility.Visible : Visibility.Hidden;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
