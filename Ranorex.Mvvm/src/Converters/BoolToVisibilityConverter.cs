using System;
using System.Windows;

namespace Ranorex.Mvvm.Converters
{
    /// <summary>
    /// Converts between a <see cref="Boolean"/> and a <see cref="Visibility"/> type WPF
    /// is using to display controls.
    /// <br/>
    /// Following mapping is applied for converting from <see cref="Boolean"/> to <see cref="Visibility"/>:
    /// <code>
    /// false => <see cref="Visibility.Collapsed"/> 
    /// true => <see cref="Visibility.Visible"/>
    /// </code>
    /// </summary>
    public sealed class BoolToVisibilityConverter : ValueConverterBase<Boolean, Visibility>
    {
        public BoolToVisibilityConverter()
        {
            // Only true equals TargetValue and gets Visible; false, the only other Boolean, takes
            // ConvertedOtherwise and collapses the control.
            TargetValue = true;
            ConvertedWhenEqual = Visibility.Visible;
            ConvertedOtherwise = Visibility.Collapsed;
        }
    }
}
