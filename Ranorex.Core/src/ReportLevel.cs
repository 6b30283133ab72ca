namespace Ranorex
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Log levels for messages in Ranorex report.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ReportLevelConverter))]
    public struct ReportLevel : IComparable, IComparable<ReportLevel>, IEquatable<ReportLevel>, IFormattable
    {
        /// <summary>
        /// Report level debug.
        /// </summary>
        public static readonly ReportLevel Debug = new ReportLevel("Debug", 10, null);

        /// <summary>
        /// Report level info.
        /// </summary>
        public static readonly ReportLevel Info = new ReportLevel("Info", 20, null);

        /// <summary>
        /// Report level warn.
        /// </summary>
        public static readonly ReportLevel Warn = new ReportLevel("Warn", 30, null);

        /// <summary>
        /// Report level error.
        /// </summary>
        public static readonly ReportLevel Error = new ReportLevel("Error", 40, null);


        /// <summary>
        /// Report level success.
        /// </summary>
        public static readonly ReportLevel Success = new ReportLevel("Success", 110, null);

        /// <summary>
        /// Report level specifying the default behavior of a specific action.
        /// Default behavior means no failure occurs if the condition does not met,
        /// in case of a multifind action "all" is used by default, for all other
        /// actions "once" is used.
        /// </summary>
        public static readonly ReportLevel Failure = new ReportLevel("Failure", 120, null);

        /// <summary>
        /// Report level maximum level specified that each message is logged.
        /// </summary>
        public static readonly ReportLevel Always = CreateMaxLevel("Always");

        /// <summary>
        /// This property has been deprecated, use <see cref="Always"/> instead.
        /// </summary>
        [Obsolete("This property has been deprecated, use Always instead", true)]
        public static readonly ReportLevel None = CreateMaxLevel("None");

        /// <summary>
        /// Report level specifying that default report level should be used.
        /// </summary>
        public static readonly ReportLevel Inherit = new ReportLevel("Inherit", -1, null);

        /// <summary>
        /// Constant cache of standard values, sorted by level.
        /// </summary>
        private static readonly ReportLevel[] cachedStandardValues = CreateCachedStandardValues();

        private readonly string name;
        private readonly int level;
        private readonly string customStyle;

        public ReportLevel(string name, int level, string customStyle)
        {
            // A null name is stored as empty, so ToString("H") picks the numeric form for it.
            if (name == null)
            {
                name = string.Empty;
            }

            this.name = name;
            this.level = level;
            this.customStyle = customStyle;
        }

        public static ReportLevel[] StandardValues
        {
            get
            {
               // Returns a new array on each call, so callers may change it freely. Inherit and
               // Always are left out, unlike the cache behind IsStandardValue.
               return new[] { Debug, Info, Warn, Error, Success, Failure };
            }
        }

        public static ReportLevel[] StandardErrorValues
        {
            get
            {
                return new[] { Warn, Error, Failure };
            }
        }

        public string Name
        {
            // The field is null in default(ReportLevel), which bypasses the constructor.
            get { return this.name ?? string.Empty; }
        }

        public int Level
        {
            get { return this.level; }
        }

        public string CustomStyle
        {
            get { return this.customStyle; }
        }

        /// <summary>
        /// Converts the specified report level string to its corresponding <see cref="ReportLevel"/>
        /// representation.
        /// </summary>
        /// <param name="reportLevelString">String containing the report level, must have the format
        /// <c>"&lt;Name&gt;;&lt;IntLevel&gt;"</c></param>
        /// <returns>A new ReportLevel instance corresponding to the specified string.</returns>
        /// <exception cref="ArgumentNullException">If <paramref name="reportLevelString"/> is <c>null</c>.</exception>
        /// <exception cref="FormatException">If the input string is not valid.</exception>
        public static ReportLevel Parse(string reportLevelString)
        {
            ReportLevel level;
            var ex = TryParseInternal(reportLevelString, out level);
            if (ex != null) { throw ex; }
            else { return level; }
        }

        /// <summary>
        /// Tries to convert the specified report level string to its corresponding <see cref="ReportLevel"/>
        /// representation.
        /// </summary>
        /// <param name="reportLevelString">String containing the report level, must have the format
        /// <c>"&lt;Name&gt;;&lt;IntLevel&gt;"</c></param>
        /// <param name="reportLevel">Receives the <see cref="ReportLevel"/> representation of the input string
        /// or <see langword="default"/>(<see cref="ReportLevel"/>), if the operation fails.</param>
        /// <returns><c>true</c> if the string could be parsed, <c>false</c> otherwise.</returns>
        public static bool TryParse(string reportLevelString, out ReportLevel reportLevel)
        {
            return TryParseInternal(reportLevelString, out reportLevel) == null;
        }

        /// <summary>
        /// Indicates whether the specified report level is a standard report level value.
        /// </summary>
        /// <param name="reportLevel">The report level to check.</param>
        /// <returns><c>true</c> if the specified report level is a standard report level value.</returns>
        public static bool IsStandardValue(ReportLevel reportLevel)
        {
            // The binary search uses StandardValueComparer, which matches the level and the
            // case-insensitive name. So "info;20" is standard, but "Custom;20" is not, even though
            // both == Info.
            return Array.BinarySearch(cachedStandardValues, reportLevel, StandardValueComparer.Instance) >= 0;
        }

        /// <summary>
        /// Equality and ordering compare the numeric level only. The name and custom style are
        /// ignored, so "Custom;20" == Info is true, and Always equals the obsolete None because
        /// both use int.MaxValue.
        /// </summary>
        public static bool operator == (ReportLevel r1, ReportLevel r2)
        {
            return r1.level == r2.level;
        }

        public static bool operator != (ReportLevel r1, ReportLevel r2)
        {
            return r1.level != r2.level;
        }

        public static bool operator > (ReportLevel r1, ReportLevel r2)
        {
            return r1.level > r2.level;
        }

        public static bool operator >= (ReportLevel r1, ReportLevel r2)
        {
            return r1.level >= r2.level;
        }

        public static bool operator < (ReportLevel r1, ReportLevel r2)
        {
            return r1.level < r2.level;
        }

        public static bool operator <= (ReportLevel r1, ReportLevel r2)
        {
            return r1.level <= r2.level;
        }

        public override bool Equals(object obj)
        {
            return obj is ReportLevel && this.Equals((ReportLevel)obj);
        }

        public override int GetHashCode()
        {
            // Hashes the level alone, so values that are equal under == share a hash whatever
            // their names.
            return this.level.GetHashCode();
        }

        public int CompareTo(object obj)
        {
            // null and any non-ReportLevel object throw instead of sorting first.
            if (obj is ReportLevel)
                return CompareTo((ReportLevel)obj);
            else
                throw new ArgumentException("Can only compare " + typeof(ReportLevel).Name + " instances.", "obj");
        }

        public int CompareTo(ReportLevel other)
        {
            return this.level.CompareTo(other.level);
        }

        public bool Equals(ReportLevel other)
        {
            return this.level.Equals(other.level);
        }

        public override string ToString()
        {
            return this.Name;
        }

        public string ToString(string format)
        {
            return ToString(format, null);
        }

        public string ToString(IFormatProvider formatProvider)
        {
            return ToString(null, formatProvider);
        }

        /// <summary>
        /// Converts the value of the current <see cref="ReportLevel"/> instance to its equivalent string representation
        /// using the specified format and culture-specific format information.
        /// </summary>
        /// <remarks>
        /// The following table shows the supported format strings:
        /// <list type="table">
        /// <listheader>
        /// <term>Constant</term>
        /// <description>Return value</description></listheader>
        /// <item><term>G, F or NULL</term>
        /// <description>Returns the <see cref="Name"/> property of this instance.</description></item>
        /// <item><term>H</term>
        /// <description>Hybrid format. Uses "G" format for standard values, "D" format if the name is empty,
        /// otherwise "R" format.</description></item>
        /// <item><term>D</term>
        /// <description>Uses the representation from <see cref="Int32.ToString(string, IFormatProvider)"/> on the current numeric value
        /// using the "D" format string and <paramref name="formatProvider"/>.</description></item>
        /// <item><term>X and platform specific representation, e.g. "X8" for 32bit platforms</term>
        /// <description>Uses the representation from <see cref="Int32.ToString(string, IFormatProvider)"/> on the current numeric value
        /// using the format string and <paramref name="formatProvider"/>.</description></item>
        /// <item><term>R</term>
        /// <description>Returns a string in the format "&lt;Name&gt;;&lt;NumericLevel&gt;" by concatenating
        /// the <see cref="Name"/> and <see cref="Level"/> using <paramref name="formatProvider"/>.</description></item>
        /// </list>
        /// </remarks>
        /// <exception cref="FormatException">The format string is not supported.</exception>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            // Format letters are case-insensitive, and null or empty acts as "G".
            if (string.IsNullOrEmpty(format)) { format = "g"; }

            string fmt = format.ToLowerInvariant();
            if (fmt == "h")
            {
                // "H" is the form Parse reads back: standard values by name, unnamed levels by
                // number, everything else as "Name;Level". A custom ("Foo", 25) gives "Foo;25".
                if (IsStandardValue(this)) { format = "g"; }
                else if (string.IsNullOrEmpty(this.Name)) { format = "d"; }
                else { format = "r"; }
                fmt = format; // Format changed, reevaluate.
            }

            if (fmt == "g" || fmt == "f")
            {
                return this.Name;
            }

            // The original format is passed on, so width specifiers keep working: level 25 with
            // "D4" gives "0025". A d- or x-prefixed format that Int32 rejects, such as "dz",
            // throws from Int32.ToString.
            if (fmt.StartsWith("x") || fmt.StartsWith("d"))
            {
                return this.level.ToString(format, formatProvider);
            }

            if (fmt == "r")
            {
                // Warn gives "Warn;30". Only the number uses formatProvider.
                return this.Name + ";" + this.level.ToString(formatProvider);
            }

            throw new FormatException("Invalid format string '" + format + "'.");
        }

        private static object ParseReturningObject(string s)
        {
            return Parse(s);
        }

        /// <summary>
        /// Tries to convert the specified report level string to its corresponding <see cref="ReportLevel"/>
        /// representation.
        /// </summary>
        /// <param name="reportLevelString">String containing the report level, must have the format
        /// <c>"&lt;Name&gt;;&lt;IntLevel&gt;"</c></param>
        /// <param name="reportLevel">Receives the <see cref="ReportLevel"/> representation of the input string
        /// or <see langword="default"/>(<see cref="ReportLevel"/>), if the operation fails.</param>
        /// <returns><c>null</c> if the string could be parsed, otherwise the exception describing the failure.</returns>
        private static Exception TryParseInternal(string reportLevelString, out ReportLevel reportLevel)
        {
            // Callers receive default(ReportLevel) on failure: empty Name, level 0.
            reportLevel = default(ReportLevel);

            if (reportLevelString == null)
            {
                return new ArgumentNullException("reportLevelString");
            }

            var levelNameString = reportLevelString;
            var levelNumberString = reportLevelString;

            // Only the first ';' splits. "A;B;3" gives name "A" and number "B;3", which fails to
            // parse.
            var splitAt = reportLevelString.IndexOf(';');
            if (splitAt > -1)
            {
                levelNameString = reportLevelString.Substring(0, splitAt);
                levelNumberString = reportLevelString.Substring(splitAt + 1);
            }
            else if(HasStandardValueWithSameName(levelNameString, out reportLevel))
            {
                return null;
            }

            try
            {
                // Parses with the current culture. Any failure, including a value outside int
                // range, is reported as a FormatException that wraps the original exception.
                var intLevel = Int32.Parse(levelNumberString);
                reportLevel = new ReportLevel(levelNameString, intLevel, null);
                return null;
            }
            catch (Exception ex)
            {
                return new FormatException("Invalid string format for report level: '" + reportLevelString + "'.", ex);
            }
        }
        
        /// <summary>
        /// Indicates whether there is a standard value that has a name the same as the specified one.
        /// </summary>
        /// <param name="name">The name of the report to check.</param>
        /// <param name="standardLevel">Receives the standard value with the same name if <c>true</c> is
        /// returned, <see langword="default"/>(<see cref="ReportLevel"/>) otherwise.</param>
        /// <returns><c>true</c> if a standard value with the same name was found, <c>false</c> otherwise.</returns>
        private static bool HasStandardValueWithSameName(string name, out ReportLevel standardLevel)
        {
            // name is never null here, because TryParseInternal returns before this call on null
            // input.
            var lowerName = name.Trim().ToLowerInvariant();
            foreach (var standarLevel in cachedStandardValues)
            {
                if (standarLevel.Name.ToLowerInvariant() == lowerName)
                {
                    standardLevel = standarLevel;
                    return true;
                }
            }
            
            standardLevel = default(ReportLevel);
            return false;
        }

        /// <summary>
        /// Creates a cached list of sorted standard values.
        /// </summary>
        private static ReportLevel[] CreateCachedStandardValues()
        {
            // Adds Inherit (-1) and Always (int.MaxValue) to the six standard values, giving
            // Inherit, Debug, Info, Warn, Error, Success, Failure, Always. Static fields
            // initialize in textual order, so this sees the levels only because the cache field is
            // declared after them. Sort orders by level alone, which matches StandardValueComparer
            // only while no two cached values share a level.
            var result = new List<ReportLevel>(StandardValues) { ReportLevel.Inherit, ReportLevel.Always };
            result.Sort();
            return result.ToArray();
        }

        private static ReportLevel CreateMaxLevel(string name)
        {
            return new ReportLevel(name, int.MaxValue, null);
        }

        private class StandardValueComparer : IComparer<ReportLevel>
        {
            public static readonly StandardValueComparer Instance = new StandardValueComparer();

            public int Compare(ReportLevel x, ReportLevel y)
            {
                int result = x.CompareTo(y);
                if (result == 0)
                {
                    // Equal levels are ordered by lower-cased name with an ordinal compare, so
                    // names differing only in case count as the same value.
                    return string.Compare(x.Name.ToLowerInvariant(), y.Name.ToLowerInvariant(), StringComparison.Ordinal);
                }

                return result;
            }
        }

        /// <summary>
        /// Custom type converter for <see cref="ReportLevel"/>.
        /// </summary>
        public class ReportLevelConverter : TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                if (sourceType == typeof(string)) { return true; }
                return base.CanConvertFrom(context, sourceType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                var strValue = value as string;
                if (strValue != null)
                {
                    // Invalid text throws FormatException from Parse instead of returning null.
                    return ReportLevel.Parse(strValue);
                }

                return base.ConvertFrom(context, culture, value);
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                // Writes the "H" form so that ConvertFrom reads the same level back. The culture
                // argument is not used, and value must be a ReportLevel or the cast throws.
                if (destinationType == typeof(string)) { return ((ReportLevel)value).ToString("H"); }

                return base.ConvertTo(context, culture, value, destinationType);
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // Property editors offer only the six standard values. GetStandardValuesExclusive
                // is not overridden, so other text can still be typed.
                return new StandardValuesCollection(ReportLevel.StandardValues);
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
        }
    }
}
