/*
 * One-way WPF converter. A value that converts to false yields Visible. A true value yields
 * Collapsed, or Hidden when the parameter is the string "Hidden". Converting back always returns
 * null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ranorex.Addins.Infrastructure
{

    [ValueConversion(typeof(object), typeof(Visibility))]
    public class InvertBoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !System.Convert.ToBoolean(value)
                ? Visibility.Visible
                : parameter != null && (string)parameter == "Hidden"
                    ? Visibility.Hidden
                    : Visibility.Collapsed;
        }

        public object? ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
