namespace Ranorex.Controls.Dialogs.MaintenanceMode {
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// Converts the two values to visible, if both the match value and original match value are equal.
    /// </summary>
    public sealed class MatchValueEqualsOriginalToVisibleConverter : IMultiValueConverter {
        /// <summary>
        /// Converts the valid result into visible if the match value and original match value are equal.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            // "as" gives null for anything that is not a string. Both bindings must be present,
            // because fewer than two values throws on indexing.
            var matchValue = values[0] as string;
            var originalMatchValue = values[1] as string;
            // Ordinal, case-sensitive comparison. "abc" against "ABC" collapses, and a null match
            // value always collapses.
            if (matchValue != null && matchValue.Equals(originalMatchValue)) {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            // One-way only. Binding this back to a source throws.
            throw new NotSupportedException();
        }
    }
}
