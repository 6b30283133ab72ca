/*
 * Turns an agent result status into a brush for bindings. The status is looked up in a replaceable
 * map that starts with a brush for Error. Any unmapped status or non-status value gets
 * DefaultBrush.
 */
namespace Ranorex.Dex.Client.Panel.Views
{
	using Ranorex.Dex.Client.Common.Types;
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Windows.Data;
	using System.Windows.Media;

	public class StateToColorMap : Dictionary<AgentResultStatus, Brush> { }

	public class StateToBrushConverter : global::System.Windows.Data.IValueConverter
	{
		public SolidColorBrush DefaultBrush { get; set; }
		public StateToColorMap Mapping { get; set; }

		public StateToBrushConverter()
		{
			Mapping = new StateToColorMap();
			DefaultBrush = new SolidColorBrush(Color.FromArgb(255, 46, 155, 91));
			Mapping.Add(AgentResultStatus.Error, new SolidColorBrush(Color.FromArgb(255, 225, 0, 0)));
		}

		public object Convert(object value, global::System.Type targetType, object parameter, global::System.Globalization.CultureInfo culture)
		{
			// Any exception thrown during the lookup is swallowed, and the default brush is
			// returned.
			try
			{
				if (value is AgentResultStatus status)
				{
					if (Mapping.ContainsKey(status))
					{
						return Mapping[status];
					}
				}
			}
			catch
			{
			}

            return DefaultBrush;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
	}
}
