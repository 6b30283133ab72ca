using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ranorex.Mvvm
{
    /// <summary>
    /// Converts a sequence to <see cref="Visibility.Visible"/> when it holds items, else to <see cref="Visibility.Collapsed"/>.
    /// </summary>
    public sealed class SequenceToVisibilityConverter : IValueConverter
    {
        private readonly SequenceNonEmptyConverter nonEmpty = new SequenceNonEmptyConverter();

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return (bool)nonEmpty.Convert(value, typeof(bool), parameter, culture) ? Visibility.Visible : Visibility.Collapsed;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
