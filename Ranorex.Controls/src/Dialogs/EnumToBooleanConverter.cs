/*
 * Converts between an enum value and a bool by comparing the value's string form with the
 * converter parameter, so a radio-button group can bind to one enum property.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Ranorex.Controls.Dialogs
{
	class EnumToBooleanConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null || parameter == null)
				return false;
			string checkValue = value.ToString();
			string targetValue = parameter.ToString();
			// Comparison ignores case; for example, value Yes with parameter "yes" gives true.
			return checkValue.Equals(targetValue, StringComparison.InvariantCultureIgnoreCase);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null || parameter == null)
				return Binding.DoNothing;
			bool useValue = (bool)value;
			string targetValue = parameter.ToString();
			// Unchecking writes nothing back, so only the button that becomes checked sets the
			// enum, parsed from the parameter into targetType.
			if (useValue == false)
				return Binding.DoNothing;
			return Enum.Parse(targetType, targetValue);
		}

		public static readonly IValueConverter Instance = new EnumToBooleanConverter();
	}
}
