/*
 * Multi-value converter that picks the foreground brush for a BrowserStatus. values[0] is the
 * status, and values[1] is a FrameworkElement whose resources supply the named brushes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Ranorex.Controls.Instrumentation.Enums;

namespace Ranorex.Controls.Instrumentation.Converters
{
	public class BrowserStatusToColorConverter : IMultiValueConverter
	{
		public SolidColorBrush ToBeInstalledBrush { get; set; }

		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// UnsetValue means the status binding has no value, and returning null supplies no
			// brush.
			if(values[0] == DependencyProperty.UnsetValue)
			{
				return null;
			}

			switch((BrowserStatus)values[0])
			{
				case BrowserStatus.NotDetected: return new SolidColorBrush(Colors.DimGray);
				// FindResource searches the element's resource tree and then the application
				// resources, and throws if the key is missing. NotDetected instead gets a new
				// DimGray brush, and any status without a case throws.
				case BrowserStatus.NotInstalled: return ((FrameworkElement)values[1]).FindResource("BrushForegroundSecondary");
				case BrowserStatus.AlreadyInstrumented: return ((FrameworkElement)values[1]).FindResource("RanorexGreen");
				case BrowserStatus.ToBeInstalled: return ((FrameworkElement)values[1]).FindResource("BrushControlForeground");
				case BrowserStatus.ToBeUninstalled: return ((FrameworkElement)values[1]).FindResource("RanorexLightOrange");
				default: throw new NotImplementedException();
			}
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
