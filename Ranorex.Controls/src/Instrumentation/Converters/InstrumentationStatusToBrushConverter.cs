/*
 * Multi-value converter that picks a brush for an InstrumentationStatus. It takes the status from
 * values[0] and looks up named brushes in the resources of the FrameworkElement in values[1].
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Ranorex.Controls.Instrumentation.Enums;

namespace Ranorex.Controls.Instrumentation.Converters
{
	public class InstrumentationStatusToBrushConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if(values[0] == DependencyProperty.UnsetValue)
			{
				return null;
			}

			switch((InstrumentationStatus)values[0])
			{
				case InstrumentationStatus.NoChanges: return new SolidColorBrush(Colors.DimGray);
				// NotProcessedYet yields null, the same as an unset status above, so no brush is
				// supplied for it. NoChanges gets a new DimGray brush rather than a resource.
				case InstrumentationStatus.NotProcessedYet: return null;
				case InstrumentationStatus.Fail: return ((FrameworkElement)values[1]).FindResource("RanorexRed");
				case InstrumentationStatus.Removed: return ((FrameworkElement)values[1]).FindResource("RanorexLightOrange");
				case InstrumentationStatus.Success: return ((FrameworkElement)values[1]).FindResource("RanorexGreen");
				default: throw new Exception("Unrecognized InstrumentationStatus");
			}
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
