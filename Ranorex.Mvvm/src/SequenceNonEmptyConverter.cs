using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ranorex.Mvvm
{
    /// <summary>
    /// Converts a sequence to true when it holds at least one item (null is empty).
    /// </summary>
    public sealed class SequenceNonEmptyConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var sequence = value as IEnumerable;
            return sequence != null && sequence.Cast<Object>().Any();
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
