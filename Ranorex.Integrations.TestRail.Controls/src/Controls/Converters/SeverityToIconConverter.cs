/*
 * Picks the 48-pixel image for a Severity: error, warning or info. Any other value yields null, so
 * no image is shown.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Windows.Data;
using Ranorex.Common.Validation;
using Ranorex.Integrations.TestRail.Controls.ViewModels;
using Ranorex.Controls;
using Ranorex.Controls.Wpf.Util;

namespace Ranorex.Integrations.TestRail.Controls.Controls.Converters
{
	public sealed class SeverityToIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            value.CheckNotNull(nameof(value));
            // The value must be a boxed Severity for this cast to succeed.
            switch ((Severity)value)
            {
                case Severity.Error:
                    return Images.Error48.ConvertToImageSource();
                case Severity.Warning:
                    return Images.Warning48.ConvertToImageSource();
                case Severity.Info:
                    return Images.Info48.ConvertToImageSource();
                // Unlike the brush converter, unlisted severities get no fallback and yield null.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Converting back yields null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
