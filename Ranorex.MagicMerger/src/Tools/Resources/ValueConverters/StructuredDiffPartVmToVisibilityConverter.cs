/*
 * Converts a structured diff part view model into a Visibility for XAML binding. It returns one
 * configured value when none of the four child view models is set, and another when at least one
 * is set.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ranorex.Tools.ViewModels.Implementations.Runtime;

namespace Ranorex.Tools.Resources.ValueConverters
{
    /// <summary>
    /// Acts as a visibility setter for structured diff part descriptions (control in StructuredDiffPartView.xaml)
    /// </summary>
    public sealed class StructuredDiffPartVmToVisibilityConverter
        : IValueConverter
    {
        /// <summary>
        /// Chosen when all four child view models are null. An unset property keeps the enum
        /// default, which is Visible.
        /// </summary>
        public Visibility AllChildrenNullVisibilty { get; set; }

        public Visibility AnyChildHasValueVisibilty { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value is StructuredDiffPartVm partValue)
            {
                return partValue.MultiAttributeViewModel == null
                        && partValue.NodeViewModel == null
                        && partValue.ParentViewModel == null
                        && partValue.TextDetailViewModel == null
                            ? AllChildrenNullVisibilty
                            : AnyChildHasValueVisibilty;
            }

            // Any other input, including null, gives Collapsed whatever the two properties hold.
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Works one way only, so a TwoWay binding throws on write-back.
            throw new NotSupportedException();
        }
    }
}
