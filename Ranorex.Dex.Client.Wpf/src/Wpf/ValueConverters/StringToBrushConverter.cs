/*
 * Maps a bound text to a brush for one-way WPF bindings, with DefaultBrush as the fallback for
 * every case it cannot match.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Ranorex.Dex.Client.Wpf.ValueConverters
{
    /// <summary>
    /// Looks the text up in Mapping; texts not listed get DefaultBrush.
    /// </summary>
    public class StringToBrushConverter : IValueConverter
    {
        public Brush DefaultBrush { get; set; }
        public TextToColorMap Mapping { get; set; } = new TextToColorMap();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-string value, a null Mapping or an unlisted text all fall through to
            // DefaultBrush, which stays null unless it is set.
            if (value is string text && Mapping != null && Mapping.TryGetValue(text, out var brush))
            {
                return brush;
            }

            return DefaultBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotSupportedException();
        }
    }
}
