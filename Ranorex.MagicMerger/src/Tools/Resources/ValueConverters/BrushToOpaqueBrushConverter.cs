/*
 * Value converter that returns a new SolidColorBrush with the input brush's color and the
 * configured Opacity. Null or non-solid values pass through unchanged.
 */
namespace Ranorex.Tools.Resources.ValueConverters
{
	using System;
	using System.Globalization;
	using System.Windows.Data;
	using System.Windows.Media;

	public sealed class BrushToOpaqueBrushConverter : IValueConverter
	{
		/// <summary>
		/// Not set in code, so it stays 0 and the brush is fully transparent unless it is assigned.
		/// </summary>
		public double Opacity { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var brush = value as SolidColorBrush;
			if (brush != null)
			{
				return new SolidColorBrush(brush.Color) { Opacity = this.Opacity };
			}
			else
			{
				return value;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
