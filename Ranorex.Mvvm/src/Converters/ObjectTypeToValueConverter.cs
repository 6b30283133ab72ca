using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Data;

namespace Ranorex.Mvvm.Converters
{
    /// <summary>Datatype to convert from an object instance to a given type according a few properties/conditions set on the instance.</summary>
    public abstract class ObjectTypeToValueConverter<T> : IValueConverter
    {
        /// <summary>Is used to provide debug information in case <see cref="EnableTracing"/> is set to true.</summary>
        public string DebugName { get; set; } = "Debug Name not set";

        /// <summary>Target type to convert to.</summary>
        public Type TargetType { get; set; }

        /// <summary>Set to true, to allow for inheritance during conversion.</summary>
        public bool WithInheritance { get; set; }

        /// <summary>Converted value to use when the input equals <see cref="TargetType"/> according to <see cref="WithInheritance"/></summary>
        public T ConvertedWhenEqual { get; set; }

        /// <summary>Converted value to use when the input does NOT equal <see cref="TargetType"/> according to <see cref="WithInheritance"/></summary>
        public T ConvertedOtherwise { get; set; }

        /// <summary>Is used to emit debug information of how the conversion happened.</summary>
        public bool EnableTracing { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null has no type to compare, so it always maps to ConvertedOtherwise.
            if (value == null)
            {
                var result = ConvertedOtherwise;
                Trace(() => Debug.WriteLine("Converter '{0}' with value NULL converted to '{1}'", DebugName, result));
                return result;
            }

            // IsSubclassOf excludes the type itself, so an exact match falls through to the
            // equality check below; this early return also skips tracing.
            if (WithInheritance && value.GetType().IsSubclassOf(TargetType))
            {
                return ConvertedWhenEqual;
            }

            // Exact runtime type comparison; a derived instance gets ConvertedOtherwise unless
            // WithInheritance is set.
            var resultWithoutInheritance = value.GetType() == TargetType
                ? ConvertedWhenEqual
                : ConvertedOtherwise;

            Trace(() => Debug.WriteLine("Converter '{0}' with value '{1}' converted to '{2}'", DebugName, value.GetType(), resultWithoutInheritance));

            return resultWithoutInheritance;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Takes a delegate so the trace message is only built when tracing is enabled.
        /// </summary>
        private void Trace(Action a)
        {
            if (EnableTracing) a();
        }
    }

    public sealed class ObjectTypeToVisibilityConverter : ObjectTypeToValueConverter<Visibility>
    {
        public ObjectTypeToVisibilityConverter()
        {
            // With typeof(object) and no inheritance only plain object instances are Visible; set
            // TargetType to show other types.
            TargetType = typeof(object);
            ConvertedOtherwise = Visibility.Collapsed;
            ConvertedWhenEqual = Visibility.Visible;
        }
    }
}
