/*
 * Converts an InstrumentationStatus to Visible or Hidden for the status mark named by the
 * ConverterParameter string.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Ranorex.Controls.Instrumentation.Enums;

namespace Ranorex.Controls.Instrumentation.Converters
{
	public class InstrumentationStatusToCheckMarkConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var status = (InstrumentationStatus)value;
			// "CheckMark" shows for both Success and Removed, "XMark" for Fail, and any other
			// parameter, null included, for NoChanges. A parameter that is not a string fails the
			// cast.
			if((string)parameter == "CheckMark")
				return (status == InstrumentationStatus.Success || status == InstrumentationStatus.Removed) ? Visibility.Visible : Visibility.Hidden;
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
