using System;
using System.Globalization;
using System.Windows.Data;

namespace Ranorex.Controls.Infrastructure.Converters
{
    /// <summary>
    /// A one-way value converter: converting back is not supported.
    /// </summary>
    internal abstract class NoConvertBackConverter : IValueConverter
    {
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
