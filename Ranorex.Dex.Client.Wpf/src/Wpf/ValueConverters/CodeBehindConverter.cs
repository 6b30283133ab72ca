/*
 * Binding converter that calls a public static method on Type, passing the bound value as the only
 * argument. Convert uses the method named by a string converter parameter, or else
 * ConvertFunction. ConvertBack uses ConvertBackFunction. Each name is looked up once per converter
 * instance and cached as a delegate. Any exception yields FallbackValue.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;

namespace Ranorex.Dex.Client.Wpf.ValueConverters
{
    public sealed class CodeBehindConverter : IValueConverter
    {
        public Type Type {set; get; }
        public string ConvertFunction { private get; set; }
        public string ConvertBackFunction { private get; set; }
        public object FallbackValue { private get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A string parameter takes precedence over ConvertFunction, so one converter instance
            // can serve several methods.
            return InvokeFunction(parameter as string ?? ConvertFunction, value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return InvokeFunction(ConvertBackFunction, value);
        }

        private object InvokeFunction(string functionName, object value)
        {
            try
            {
                // If GetMethod finds nothing, a delegate wrapping null is cached. Each later call
                // then throws inside the try and returns FallbackValue. A null name makes
                // ContainsKey throw, which is caught in the same way.
                if(!functions.ContainsKey(functionName))
                {
                    var method = Type.GetMethod(functionName, BindingFlags.Public | BindingFlags.Static);
                    functions[functionName] = (object o) => { return method.Invoke(null, new[] { o }); };
                }

                return functions[functionName].Invoke(value);
            }
            catch
            {
                // Covers lookup failures as well as exceptions thrown by the invoked method
                // itself.
                return FallbackValue;
            }
        }

        private readonly Dictionary<string, Func<object, object>> functions = new Dictionary<string, Func<object, object>>();
    }
}
