/*
 * Turns a Severity into a solid brush for coloring severity-dependent text or shapes: red for
 * errors, orange for warnings and dark grey otherwise.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Windows.Data;
using System.Windows.Media;
using Ranorex.Common.Validation;
using Ranorex.Integrations.TestRail.Controls.ViewModels;

namespace Ranorex.Integrations.TestRail.Controls.Controls.Converters
{
    public sealed class SeverityToColorBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            value.CheckNotNull(nameof(value));
            // The value must be a boxed Severity, since the unboxing cast fails for other types.
            switch ((Severity)value)
            {
                case Severity.Error:
                    // A new brush is created on every call.
                    return new SolidColorBrush(Color.FromRgb(225, 0, 0));
                case Severity.Warning:
                    return new SolidColorBrush(Color.FromRgb(234, 155, 51));
                // Info shares the grey brush with any unlisted Severity value, so an unknown
                // severity still gets a color.
                case Severity.Info:
                default:
                    return new SolidColorBrush(Color.FromRgb(84, 84, 84));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
