/*
 * Multi-binding converter that takes a selection flag in values[0] and a SolidColorBrush in
 * values[1] and returns a new brush of the same color. The new brush gets SelectedOpacity when the
 * flag is true and DefaultOpacity otherwise, which default to 0.30 and 0.15. Any other input
 * throws NotSupportedException.
 */
namespace Ranorex.Tools.Resources.ValueConverters
{
	using System;
	using System.Globalization;
	using System.Windows.Data;
	using System.Windows.Media;

	public sealed class BooleanAndBrushToOpaqueBrushConverter : IMultiValueConverter
	{
		public double SelectedOpacity { get; set; }

		public double DefaultOpacity { get; set; }

		public BooleanAndBrushToOpaqueBrushConverter()
		{
			this.DefaultOpacity = 0.15;
			this.SelectedOpacity = 0.30;
		}

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			var selectedValue = values[0];
			if (selectedValue is bool)
			{
				var selected = (bool)selectedValue;
				// A new brush is built, so the bound brush keeps its own opacity.
				var brush = values[1] as SolidColorBrush;

				if (brush != null)
				{
					if (selected == false)
					{
						// Use default opacity
						return new SolidColorBrush(brush.Color) { Opacity = this.DefaultOpacity };
					}
					else
					{
						return new SolidColorBrush(brush.Color) { Opacity = this.SelectedOpacity };
					}
				}
			}
			throw new NotSupportedException();
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
