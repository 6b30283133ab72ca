using System;
using System.Globalization;
using System.Windows.Data;

namespace Ranorex.Mvvm.Converters
{
    /// <summary>
    /// General purpose TSet&lt;TSource, TConverted&gt; WPF converter
    /// used to convert a value to another based on its existence within a set
    /// returning the appropriate converted object
    /// </summary>
    /// <typeparam name="TSet">Source type</typeparam>
    /// <typeparam name="TConverted">Convereted type</typeparam>
    public abstract class ValueInSetConverter<TSet, TConverted> : IValueConverter
    {
        /// <summary>
        /// Additional information that is helpful for debugging
        /// </summary>
        public string DebugName { get; set; } = "No Debug Name set";

        /// <summary>
        /// Default constructor
        /// </summary>
        public ValueInSetConverter()
        {
            // SetValues must stay non-null, since Convert iterates it unguarded; with this empty
            // default every non-null input yields ConvertedOtherwise.
            SetValues = new TSet[0];
        }

        /// <summary>
        /// Controls the value to test against
        /// </summary>
        public TSet[] SetValues { get; set; }

        /// <summary>
        /// Result when a value is contained in SetValues
        /// </summary>
        public TConverted ConvertedWhenInSet { get; set; }

        /// <summary>
        /// Result when a value is not contained in SetValues
        /// </summary>
        public TConverted ConvertedOtherwise { get; set; }

        /// <summary>
        /// Apply converter based on source value
        /// </summary>
        /// <param name="value">Source value</param>
        /// <param name="targetType">Converter will return this type or null</param>
        /// <param name="parameter">Optional converter parameter</param>
        /// <param name="culture">Converters' culture</param>
        /// <returns>Converted value or null</returns>
        /// <exception cref="ArgumentNullException">Throws ArgumentNullException when value is null</exception>
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Null is rejected before the set lookup, so a null entry in SetValues can never
            // match.
            if (value == null) throw new ArgumentNullException(nameof(value));
            // Throws InvalidCastException for another type; a boxed value type must match TSet
            // exactly, so a boxed long fails when TSet is int.
            TSet converted = (TSet)value;
            foreach (TSet SetValue in SetValues)
            {
                // Object.Equals compares strings and boxed values by value; the first match
                // returns, so duplicates in SetValues change nothing.
                if (Object.Equals(converted, SetValue)) { return ConvertedWhenInSet; }
            }
            return ConvertedOtherwise;
        }

        /// <summary>
        /// Revert converted value to source value based on converted value
        /// </summary>
        /// <param name="value">Convered value</param>
        /// <param name="targetType">Coneverter will return this type or null</param>
        /// <param name="parameter">Optional parameter</param>
        /// <param name="culture">Converters' culture</param>
        /// <returns>Source value or null</returns>
        /// <exception cref="NotSupportedException">ConvertBack is usually not supported so throw.</exception>
        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // One-way only: every ConvertBack call throws.
            throw new NotSupportedException();
        }
    }
}
