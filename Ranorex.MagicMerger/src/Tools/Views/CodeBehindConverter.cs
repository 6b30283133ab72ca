using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;

namespace Ranorex.Tools.Views {
  /// <summary>
  /// A <see cref="IValueConverter" /> that delegates the conversion to a static method on a class as specified with <see cref="Type" />.
  /// </summary>
  public sealed class CodeBehindConverter : IValueConverter {
    /// <summary>
    /// Caches one invoker per method name so reflection lookup happens once per name.
    /// </summary>
    readonly Dictionary<string, Func<object, object>> functions = new Dictionary<string, Func<object, object>>();

    /// <summary>
    /// Sets the static class that contains the converter methods.
    /// </summary>
    public Type Type { get; set; }
    /// <summary>
    /// Sets the forward conversion method.
    /// </summary>
    public string ConvertFunction { private get; set; }
    /// <summary>
    /// Sets the reverse conversion method.
    /// </summary>
    public string ConvertBackFunction { private get; set; }

    /// <summary>
    /// Converts a value.
    /// </summary>
    /// <returns>
    /// A converted value. If the method returns null, the valid null value is used.
    /// </returns>
    /// <param name="value">The value produced by the binding source.</param><param name="targetType">The type of the binding target property.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      => InvokeFunction(parameter as string ?? ConvertFunction, value);

    /// <summary>
    /// Converts a value.
    /// </summary>
    /// <returns>
    /// A converted value. If the method returns null, the valid null value is used.
    /// </returns>
    /// <param name="value">The value that is produced by the binding target.</param><param name="targetType">The type to convert to.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      => InvokeFunction(ConvertBackFunction, value);

    object InvokeFunction(string functionName, object value) {
      // A missing method is not detected here: GetMethod returns null and the failure only appears
      // when the cached delegate is called.
      if(!functions.ContainsKey(functionName)) {
        var function = Type.GetMethod(functionName, BindingFlags.Static | BindingFlags.Public);
        // The method must be public, static and take one argument; Invoke passes null as the
        // target.
        functions[functionName] = o => function.Invoke(null, new[] { o });
      }

      return functions[functionName](value);
    }
  }
}
