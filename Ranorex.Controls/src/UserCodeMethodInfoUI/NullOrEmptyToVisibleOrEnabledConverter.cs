/*
 * Nearly the inverse of the sibling converter. It shows or enables an element only when the method
 * dictionary is non-null but empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ranorex.Controls.Infrastructure.Converters;

namespace Ranorex.Controls.UserCodeMethodInfoUI
{
    internal class NullOrEmptyToVisibleOrEnabledConverter : NoConvertBackConverter
    {
        public static readonly IValueConverter Instance = new NullOrEmptyToVisibleOrEnabledConverter();

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value yields Collapsed, so both null and a non-empty dictionary hide the
            // element. Only an empty dictionary gives Visible.
            var visibilityBasedOnEmptyness = value == null ? Visibility.Collapsed : ((Dictionary<Core.Recorder.UserCodeClassInfo, List<Core.Recorder.UserCodeMethodInfo>>)value).Any() ? Visibility.Collapsed : Visibility.Visible;
            // A bool target receives true only in the Visible case.
            return targetType == typeof (bool)
                ? (object)(visibilityBasedOnEmptyness == Visibility.Visible)
                : visibilityBasedOnEmptyness;
        }
    }
}
