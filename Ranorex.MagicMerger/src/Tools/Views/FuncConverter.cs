using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ranorex.Tools.Views {
  /// <summary>
  /// A flexible value converter for XAML that takes lambdas as converter functions.
  /// </summary>
  /// <remarks>
  /// The conversion functions are set as C# lambdas. It's just a fallback for situations where the other converters don't suffice.
  /// </remarks>
  public sealed class FuncConverter : IValueConverter {
    /// <summary>Sets the value that is returned when a conversion function throws.</summary>
    public object FallbackValue { private get; set; }

    /// <summary>
    /// Sets the convert function that takes an input object, plus optional parameter, and returns an output object.
    /// Unless another one is specified, the converter returns <c>null</c>.
    /// </summary>
    public Func<object, object, object> Convert { private get; set; } = (_, __) => null;

    /// <summary>
    /// Sets the convert back function that takes an input object, plus optional parameter, and returns an output object.
    /// Unless another one is specified, the converter returns <c>null</c>.
    /// </summary>
    public Func<object, object, object> ConvertBack { private get; set; } = (_, __) => null;

    object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture) {
      try {
        // A throwing lambda yields FallbackValue, which is null unless set, so XAML bindings never
        // see the exception.
        return Convert(value, parameter);
      } catch {
        return FallbackValue;
      }
    }

    object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
      try {
        return ConvertBack(value, parameter);
      } catch {
        return FallbackValue;
      }
    }
  }
}
