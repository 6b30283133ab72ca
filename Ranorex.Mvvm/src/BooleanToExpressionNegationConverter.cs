/*
 * Value converter that negates a bool in both directions; any value that is not a bool converts to
 * true.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ranorex.Mvvm
{
    /// <summary>
    /// Negates a <see cref="Boolean"/> in both directions.
    /// </summary>
    public sealed class BooleanToExpressionNegationConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // For example, true gives false, false gives true, and null or "x" gives true.
            return !(value is bool && (bool)value);
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }
    }
}
