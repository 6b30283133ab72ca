/*
 * Maps a ResultMode to a grid row or column size rather than to a Visibility. Import and Sync give
 * one star share, while Export and any other mode give zero stars, which collapses the row or
 * column.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ranorex.Common.Validation;
using Ranorex.Integrations.TestRail.Controls.ViewModels;

namespace Ranorex.Integrations.TestRail.Controls.Controls.Converters
{
    public sealed class TestRailImportResultTypeToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            value.CheckNotNull(nameof(value));
            switch ((ResultMode)value)
            {
                case ResultMode.Import:
                case ResultMode.Sync:
                    // With 1*, the row or column takes its share of the remaining space.
                    return new GridLength(1, GridUnitType.Star);
                case ResultMode.Export:
                default:
                    // With 0*, the row or column gets no star space and is hidden in effect.
                    return new GridLength(0, GridUnitType.Star);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
