/*
 * Turns a BrowserStatus into its label text, using one Properties.Resources string per status. The
 * parameter and culture arguments are not read.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ranorex.Controls.Instrumentation.Enums;
using Ranorex.Controls.Instrumentation.ViewModels.Pages;

namespace Ranorex.Controls.Instrumentation.Converters
{
	public class BrowserStatusToTextConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// The value must unbox to BrowserStatus, so a null value throws before the switch is
			// reached.
			switch((BrowserStatus)value)
			{
                case BrowserStatus.NotDetected: return Properties.Resources.NotDetectedBrowserText;
				case BrowserStatus.NotInstalled: return Properties.Resources.NotInstalledBrowserText;
                case BrowserStatus.AlreadyInstrumented: return Properties.Resources.AlreadyInstrumentedBrowserText;
                case BrowserStatus.ToBeInstalled: return Properties.Resources.ToBeInstalledBrowserText;
                case BrowserStatus.ToBeUninstalled: return Properties.Resources.ToBeUninstalledBrowserText;
				// Any status without a case above ends here and throws, so a new BrowserStatus
				// member needs its own case and resource string.
				default: throw new Exception("Unrecognized BrowserStatus");
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
