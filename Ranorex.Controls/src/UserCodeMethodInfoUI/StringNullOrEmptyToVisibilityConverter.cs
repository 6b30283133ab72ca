/*
 * Collapses an element when the bound value is null, an empty string or not a string at all. It
 * shows the element otherwise.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ranorex.Controls.Infrastructure.Converters;

namespace Ranorex.Controls.UserCodeMethodInfoUI
{
    internal sealed class StringNullOrEmptyToVisibilityConverter : NoConvertBackConverter
    {
        public static readonly IValueConverter Instance = new StringNullOrEmptyToVisibilityConverter();

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrEmpty(value as string) ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
