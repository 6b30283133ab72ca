using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Ranorex.Controls.Testing.View.Conditions
{
	/// <summary>
	/// converter to convert textual values into media brushes.
	/// </summary>
	internal class StateToBrushConverter : IValueConverter
	{
		/// <summary>
		/// the default brush to be used when no mapping is defined.
		/// </summary>
		public SolidColorBrush DefaultBrush { get; }

		/// <summary>
		/// the text to color mapping.
		/// </summary>
		public TextToColorMap Mapping { get; set; }

		/// <summary>
		/// initializes a new converter instance.
		/// </summary>
		public StateToBrushConverter()
		{
			Mapping = new TextToColorMap();
			DefaultBrush = Brushes.Black;
		}

		/// <inheritDoc/>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var key = System.Convert.ToString(value);
			// Values are matched by their string form. Any key without a mapping gets DefaultBrush
			// (black).
			if (Mapping.ContainsKey(key))
			{
				return Mapping[key];
			}

			return DefaultBrush;
		}

		/// <inheritDoc/>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// One-way only: a brush cannot be turned back into text.
			throw new NotSupportedException();
		}
	}
}
