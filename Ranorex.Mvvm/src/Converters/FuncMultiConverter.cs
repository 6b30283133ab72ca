using System;
using System.Windows.Data;

using JetBrains.Annotations;

namespace Ranorex.Mvvm.Converters
{
    /// <summary>Datatype allowing multi-binding and using a function to perform the actual conversion.</summary>
    public class FuncMultiConverter : IMultiValueConverter
    {
        /// <summary>Convert incoming values to a single value using the provided converter.</summary>
        [CanBeNull]
        public FuncMultiConvertDelegate Convert { get; set; }

        /// <summary>Convert the incoming value back into multiple, reverse new values using the provided converter.</summary>
        [CanBeNull]
        public FuncMultiConvertBackDelegate ConvertBack { get; set; }

        /// <summary>Fallback value that should be returned when the conversion cannot be performed.</summary>
        [CanBeNull]
        public object ConvertFallbackValue { get; set; }

        /// <summary>Fallback value that should be returned when the reverse conversion cannot be performed.</summary>
        [NotNull]
        public object[] ConvertBackFallbackValue { get; set; } = new object[0];

        /// <summary>Indicates whether exceptions while executing a conversion should be propagated or not.</summary>
        public bool ThrowExceptions { get; set; }

        /// <summary>
        /// The binding engine calls this explicit implementation; the public Convert property holds
        /// the delegate, so the names do not clash.
        /// </summary>
        object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // With no delegate assigned the fallback is returned rather than throwing, so an
            // unconfigured converter degrades quietly.
            if (Convert == null)
                return ConvertFallbackValue;

            // The exception filter only catches when ThrowExceptions is false; otherwise the
            // original exception propagates with its stack intact.
            try
            {
                return Convert(values, parameter);
            }
            catch when (!ThrowExceptions)
            {
                return ConvertFallbackValue;
            }
        }

        object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Defaults to an empty array, so an unset ConvertBack yields no values for the bound
            // sources.
            if (ConvertBack == null)
                return ConvertBackFallbackValue;

            try
            {
                return ConvertBack(value, parameter);
            }
            catch when (!ThrowExceptions)
            {
                return ConvertBackFallbackValue;
            }
        }
    }
}
