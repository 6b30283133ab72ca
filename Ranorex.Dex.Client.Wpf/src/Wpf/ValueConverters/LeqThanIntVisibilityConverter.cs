/*
 * Compares an int with Than. Values at or below Than give LeqVisiblity, Hidden by default. Larger
 * values give GreaterVisiblity, Visible by default. As a multi-value converter it compares only
 * the element at SelectIntIndex. Both ConvertBack methods throw.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ranorex.Dex.Client.Wpf.ValueConverters
{
    public sealed class LeqThanIntVisibilityConverter : IValueConverter, IMultiValueConverter
    {
        public int SelectIntIndex { get; set; }
        public int Than { get; set; }
        public Visibility LeqVisiblity { get; set; }
        public Visibility GreaterVisiblity { get; set; }

        public LeqThanIntVisibilityConverter()
        {
            SelectIntIndex = 0;
            Than = 0;
            LeqVisiblity = Visibility.Hidden;
            GreaterVisiblity = Visibility.Visible;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // UnsetValue is passed through instead of reaching the int cast, which would throw.
            if (value == DependencyProperty.UnsetValue)
                return DependencyProperty.UnsetValue;

            // With the default Than of 0, a value of 0 gives Hidden and a value of 1 gives
            // Visible.
            return (int)value <= Than ? LeqVisiblity : GreaterVisiblity;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // SelectIntIndex must lie within the values array.
            return Convert(values[SelectIntIndex], targetType, parameter, culture);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
