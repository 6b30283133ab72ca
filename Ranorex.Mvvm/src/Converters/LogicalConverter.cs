/*
 * Combines several bound boolean values into one, using AND or OR as chosen by Operation, for a
 * WPF multi-binding; converting back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Linq;

namespace Ranorex.Mvvm.Converters
{
    public sealed class LogicalConverter : IMultiValueConverter
    {
        public LogicalConverterOperation Operation { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null or non-bool values, which includes unset values during binding setup,
            // give an unset result instead of a cast.
            if (values.Any(v => !(v is bool)))
                return DependencyProperty.UnsetValue;
            var convValues = values.Select(v => (bool) v).ToList();

            switch (Operation)
            {
                case LogicalConverterOperation.And:
                    // An empty value array yields false for both operations, although All alone
                    // would return true on an empty list.
                    return convValues.Count > 0 && convValues.All(b => b);
                case LogicalConverterOperation.Or:
                    return convValues.Count > 0 && convValues.Any(b => b);
                default:
                    // Any other operation value yields false.
                    return false;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
