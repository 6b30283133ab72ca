/*
 * Returns true when the bound value is a user code method, and false for anything else, including
 * null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Ranorex.Controls.Infrastructure.Converters;

namespace Ranorex.Controls.UserCodeMethodInfoUI
{
    internal class SelectedValueIsMethodInfoConverter : NoConvertBackConverter
    {
        public static readonly IValueConverter Instance = new SelectedValueIsMethodInfoConverter();

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Core.Recorder.UserCodeMethodInfo;
        }
    }
}
