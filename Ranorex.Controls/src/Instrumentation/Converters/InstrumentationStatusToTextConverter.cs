/*
 * Turns an InstrumentationStatus into its display text from Properties.Resources, ignoring
 * parameter and culture.
 */
using System;
using System.Windows.Data;
using Ranorex.Controls.Instrumentation.Enums;

namespace Ranorex.Controls.Instrumentation.Converters
{
	public class InstrumentationStatusToTextConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			switch((InstrumentationStatus)value)
			{
				case InstrumentationStatus.NoChanges: return Properties.Resources.InstrumentationNoChangesText;
				// NotProcessedYet maps to an empty string rather than a resource, so the bound
				// text stays blank.
				case InstrumentationStatus.NotProcessedYet: return string.Empty;
				case InstrumentationStatus.Fail: return Properties.Resources.InstrumentationFailText;
				case InstrumentationStatus.Removed: return Properties.Resources.InstrumentationRemovedText;
				case InstrumentationStatus.Success: return Properties.Resources.InstrumentationSuccessfulText;
				// Any status without a case throws, so a new InstrumentationStatus member needs a
				// case here.
				default: throw new Exception("Unrecognized InstrumentationStatus");
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
