/*
 * Yields whether the value's text equals the parameter, ignoring case. Converting back parses the
 * parameter as a RemotePlatform when true, and gives null when false.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Controls
{
	internal class PlatformConverter : IValueConverter
	{
		public object Convert(
			object value,
			Type targetType,
			object parameter,
			CultureInfo culture)
		{
			return value.ToString().ToLowerInvariant() ==
			       parameter.ToString().ToLowerInvariant();
		}

		public object ConvertBack(
			object value,
			Type targetType,
			object parameter,
			CultureInfo culture)
		{
			if ((bool) value)
			{
				return Enum.Parse(typeof(RemotePlatform),
					parameter.ToString(), true);
			}

			return null;
		}
	}
}
