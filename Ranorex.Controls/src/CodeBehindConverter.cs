/*
 * Turns a WPF binding conversion into a call to a public static method on Type, found by name and
 * cached as a delegate per name. Convert uses the binding's string parameter as the method name
 * when there is one, else ConvertFunction, while ConvertBack always uses ConvertBackFunction. Any
 * exception during lookup or invocation, including a null name, returns FallbackValue instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;

namespace Ranorex.Controls
{
	/// <summary>
	/// A convenient converter class that calls
	/// the given function for binding update
	/// </summary>
	public sealed class CodeBehindConverter : IValueConverter
	{
		/// <summary>
		/// One invoker per method name, so reflection lookup runs once per name.
		/// </summary>
		private readonly Dictionary<string, Func<object, object>> functions = new Dictionary<string, Func<object, object>>();

		public Type Type { get; set; }
		public string ConvertFunction { private get; set; }
		public string ConvertBackFunction { private get; set; }
		public object FallbackValue { private get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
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
				if(!functions.ContainsKey(functionName))
				{
					var method = Type.GetMethod(functionName, BindingFlags.Static | BindingFlags.Public);
					// The converted value is passed as the method's single argument, and its
					// return value is the result.
					functions[functionName] = o => method.Invoke(null, new[] { o });
				}
				return functions[functionName](value);
			}
			catch(Exception)
			{
				//if something goes wrong, we return
				//the fallback value
				return FallbackValue;
			}
		}
	}
}
