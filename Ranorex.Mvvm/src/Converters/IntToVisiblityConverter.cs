using System;
using System.Windows;

namespace Ranorex.Mvvm.Converters
{
    /// <summary>
    /// Converts between a <see cref="Int32"/> and a <see cref="Visibility"/> type WPF
    /// is using to display controls.
    /// <br/>
    /// Following mapping is applied for converting from <see cref="Int32"/> to <see cref="Visibility"/>:
    /// <code>
    /// 0 => <see cref="Visibility.Collapsed"/> 
    /// 1 => <see cref="Visibility.Visible"/>
    /// </code>
    /// </summary>
    public sealed class IntToVisiblityConverter : ValueConverterBase<Int32, Visibility>
    {
        public IntToVisiblityConverter()
        {
            // Zero is the only matching value, so every other integer, negative or above 1, gets
            // ConvertedOtherwise: for example 5 and -1 are Visible.
            TargetValue = 0;
            ConvertedWhenEqual = Visibility.Collapsed;
            ConvertedOtherwise = Visibility.Visible;
        }
    }
}
