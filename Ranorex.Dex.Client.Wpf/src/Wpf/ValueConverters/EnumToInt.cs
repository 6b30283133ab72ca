/*
 * Maps enum values to integer indexes through a string-keyed table filled from XAML, and back
 * again. Convert looks up value.ToString(), and null or unmapped values give FallbackIndex parsed
 * as an int. ConvertBack finds an entry with the given index and parses its key into T through
 * EnumEx.Parse. Otherwise it parses FallbackValue.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ranorex.Common.Data;

namespace Ranorex.Dex.Client.Wpf.ValueConverters
{
    public sealed class EnumToInt<T> : IValueConverter
    {
        public Dictionary<string, int> EnumValueToIndexMap { get; set; }
        public string FallbackIndex { get; set; }
        public string FallbackValue { get; set; }

        /// <summary>
        /// FallbackIndex is parsed on each access, so it must hold an integer string whenever a
        /// fallback index is returned.
        /// </summary>
        private int FallBackIndexValue { get { return Int32.Parse(FallbackIndex); } }
        private T TypedFallbackValue { get { return EnumEx.Parse<T>(FallbackValue); } }

        public EnumToInt()
        {
            EnumValueToIndexMap = new Dictionary<string, int>();
            FallbackIndex = string.Empty;
        }
        
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                var stringvalue = value.ToString();
                if (EnumValueToIndexMap.ContainsKey(stringvalue))
                {
                    return EnumValueToIndexMap[stringvalue];
                }
                else
                {
                    return FallBackIndexValue;
                }
            }
            return FallBackIndexValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-int values, such as null or a long, go straight to the fallback.
            if (value is int)
            {
                // Example: with the map {"A": 0, "B": 1} and value 1, the match is "B", which
                // becomes EnumEx.Parse<T>("B"). The default KeyValuePair has a null Key, which
                // signals that no entry matched.
                var kvp = EnumValueToIndexMap.ToList().Where(kv => kv.Value == (int)value).FirstOrDefault();
                if (kvp.Key != null)
                {
                    return EnumEx.Parse<T>(kvp.Key);
                }
            }
            return TypedFallbackValue;
        }

        #endregion
    }
}
