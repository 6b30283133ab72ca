/*
 * Adapts two optional delegates to the WPF IValueConverter interface, so a binding can convert
 * with plain functions. Both directions follow the same path. If the delegate is missing, the
 * matching fallback value is returned. Otherwise the delegate receives the value and parameter,
 * and an exception it throws becomes the fallback unless ThrowExceptions is set. The target type
 * and culture passed by the binding are not forwarded.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ranorex.Mvvm.Converters
{
    public sealed class FuncConverter : IValueConverter
    {
        private FuncConvertDelegate convert;

        public FuncConvertDelegate Convert
        {
            get => convert;
            set => convert = value;
        }

        private FuncConvertDelegate convertBack;

        public FuncConvertDelegate ConvertBack
        {
            get => convertBack;
            set => convertBack = value;
        }

        public object ConvertFallbackValue { get; set; }

        public object ConvertBackFallbackValue { get; set; }

        public bool ThrowExceptions { get; set; }

        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo _)
        {
            // Without a Convert delegate the converter always yields ConvertFallbackValue, which
            // is null unless it was set.
            if (convert == null)
            {
                return ConvertFallbackValue;
            }

            // The exception filter runs before unwinding, so when ThrowExceptions is true the
            // original exception propagates unchanged.
            try
            {
                return convert(value, parameter);
            }
            catch when (!ThrowExceptions)
            {
                return ConvertFallbackValue;
            }
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo _)
        {
            if (convertBack == null)
            {
                return ConvertBackFallbackValue;
            }

            try
            {
                return convertBack(value, parameter);
            }
            catch when (!ThrowExceptions)
            {
                return ConvertBackFallbackValue;
            }
        }
    }
}
