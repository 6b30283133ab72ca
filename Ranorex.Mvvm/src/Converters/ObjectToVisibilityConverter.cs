using System;
using System.Windows;

namespace Ranorex.Mvvm.Converters
{
    /// <summary>
    /// Converts between a <see cref="Object"/> and a <see cref="Visibility"/> type WPF
    /// is using to display controls.
    /// <br/>
    /// Following mapping is applied for converting from <see cref="Object"/> to <see cref="Visibility"/>:
    /// <code>
    /// null => <see cref="Visibility.Collapsed"/> 
    /// /not null/ => <see cref="Visibility.Visible"/>
    /// </code>
    /// </summary>
    public sealed class ObjectToVisibilityConverter : ValueConverterBase<Object, Visibility>
    {
        public ObjectToVisibilityConverter()
        {
            // Only null matches; any other object, even a boxed false or 0, takes
            // ConvertedOtherwise and shows as Visible.
            TargetValue = null;
            ConvertedWhenEqual = Visibility.Collapsed;
            ConvertedOtherwise = Visibility.Visible;
        }
    }
}
