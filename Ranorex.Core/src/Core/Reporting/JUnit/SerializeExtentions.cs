/*
 * Provides two string helpers for JUnit output: one strips spacing and one formats a time as UTC.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using Constants = Ranorex.Core.Constants;

namespace Ranorex.Core.Reporting.JUnit
{
    using DateTime = System.DateTime;
    /// <summary>
    /// Method extensions for writing JUnit reports.
    /// </summary>
    internal static class SerializeExtentions
    {
        /// <summary>
        /// Trims the string, then removes each pair of spaces and every tab. For example, "a  b"
        /// becomes "ab" and "a   b" becomes "a b".
        /// </summary>
        public static string ToTokenString(this string s)
        {
            return s.Trim().Replace("  ", "").Replace("\t", "");
        }

        /// <summary>
        /// Writes the UTC time in the sortable "s" format, yyyy-MM-ddTHH:mm:ss, without a zone
        /// suffix.
        /// </summary>
        public static string ToISO8601String(this DateTime dt)
        {
            return dt.ToUniversalTime().ToString("s", CultureInfo.InvariantCulture);
        }
    }
}
