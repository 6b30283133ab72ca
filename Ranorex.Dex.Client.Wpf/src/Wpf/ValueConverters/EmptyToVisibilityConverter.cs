/*
 * Returns Collapsed for null, the empty string, or an ICollection with zero items, and Visible for
 * anything else. Conversion back is unsupported.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ranorex.Dex.Client.Wpf.ValueConverters
{
    public sealed class EmptyToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A whitespace-only string, or an empty sequence that is not an ICollection, still
            // counts as non-empty.
            if (value == null || (value is string && (value as string) == string.Empty) || (value is ICollection && (value as ICollection).Count == 0))
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
