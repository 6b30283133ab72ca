using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ranorex.Controls.SourceControl.Converters
{
    /// <summary>
    /// Used in <see cref="SourceControl.Views.Pages.SourceControlSelectionPage"/> or <see cref="SourceControl.ViewModels.Pages.SourceControlSelectionPageViewModel"/>
    /// for two way binding between a radio button and a property.
    /// </summary>
    public class EnumToBooleanConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((bool)value == false)
                return Binding.DoNothing;
            return parameter;
        }
    }
}
