/*
 * WPF binding converter that negates a boolean in both directions, letting a flag drive its
 * opposite. A non-bool value makes the cast throw.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ranorex.Addins.Infrastructure
{
    [ValueConversion(typeof(bool), typeof(bool))]
    public class InvertBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object? ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
