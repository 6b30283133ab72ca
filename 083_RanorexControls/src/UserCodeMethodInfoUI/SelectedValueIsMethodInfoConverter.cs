using System;
using System.Globalization;
using System.Windows.Data;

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
