/*
 * Gives the description text for the selected tree item: a method's own documentation, or the
 * documentation of a class entry's key. Any other value, including null, gets the default
 * description text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Ranorex.Common.Extensions;
using Ranorex.Controls.Infrastructure.Converters;

namespace Ranorex.Controls.UserCodeMethodInfoUI
{
    internal class SelectedValueToDocumentationConverter : NoConvertBackConverter
    {
        public static readonly IValueConverter Instance = new SelectedValueToDocumentationConverter();

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var docu = (value as Core.Recorder.UserCodeMethodInfo)?.Documentation ?? (value is KeyValuePair<Core.Recorder.UserCodeClassInfo, List<Core.Recorder.UserCodeMethodInfo>> ? ((KeyValuePair<Core.Recorder.UserCodeClassInfo, List<Core.Recorder.UserCodeMethodInfo>>)value).Key.Documentation : MethodViewResources.DescriptionDefaultText);
            // Only empty or whitespace documentation reaches the placeholders. A method with null
            // documentation falls through to the default description instead. Blank method text
            // becomes the method placeholder, and blank class text becomes the class placeholder.
            return (docu.IsNullOrWhiteSpace()
                ? (value is Core.Recorder.UserCodeMethodInfo
                    ? MethodViewResources.MethodDescriptionPlaceholderText
                    : MethodViewResources.ClassDescriptionPlaceholderText)
                : docu);
        }
    }
}
