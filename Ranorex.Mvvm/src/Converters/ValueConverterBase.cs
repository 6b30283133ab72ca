/*
 * Base for one-way WPF converters that map a bound value to one of two configured results by
 * equality with TargetValue; subclasses choose the source and target types.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ranorex.Mvvm.Converters
{
    /// <summary>
    /// Converts a value to <see cref="ConvertedWhenEqual"/> when it equals <see cref="TargetValue"/>,
    /// otherwise to <see cref="ConvertedOtherwise"/>.
    /// </summary>
    public abstract class ValueConverterBase<TSource, TTarget> : IValueConverter
    {
        public TSource TargetValue { get; set; }

        public TTarget ConvertedWhenEqual { get; set; }

        public TTarget ConvertedOtherwise { get; set; }

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Object.Equals treats two nulls as equal and one null as unequal, so a null value
            // matches only a null TargetValue; a boxed 5 does not match a TargetValue of 5L.
            return Object.Equals(value, TargetValue) ? ConvertedWhenEqual : ConvertedOtherwise;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
