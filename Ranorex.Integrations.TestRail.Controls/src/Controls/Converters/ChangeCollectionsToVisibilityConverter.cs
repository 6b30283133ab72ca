/*
 * Decides whether an element is shown from three lists of sync changes passed through a
 * multi-binding. The element becomes visible only when all three lists are empty and is collapsed
 * otherwise.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Integrations.TestRail.Controls.ViewModels;

namespace Ranorex.Integrations.TestRail.Controls.Controls.Converters
{
    public sealed class ChangeCollectionsToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound values are read by position: sync changes, informational changes, then
            // unchanged items.
            var synchronizeChanges = values[0] as IEnumerable<SyncChangeViewModel>;
            var informationalChanges = values[1] as IEnumerable<SyncChangeViewModel>;
            var noChanges = values[2] as IEnumerable<SyncChangeViewModel>;

            // A value that is not a sequence of SyncChangeViewModel counts like null, so the
            // result is null rather than a Visibility.
            if (synchronizeChanges == null || informationalChanges == null || noChanges == null)
            {
                return null;
            }

            // Example: counts of 0, 0 and 0 give Visible, while counts of 0, 3 and 0 give
            // Collapsed.
            if (!synchronizeChanges.Any() && !informationalChanges.Any() && !noChanges.Any())
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        /// <summary>
        /// Converting back yields null.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
