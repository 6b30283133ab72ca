using System;
using System.IO;
using Newtonsoft.Json;
using Ranorex.Common.Extensions;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Types
{
    /// <summary>
    /// Represents a pattern of file names.
    /// </summary>
    [JsonConverter(typeof(PatternJsonConv))]
    public struct Pattern : IConstrainedValue<Pattern>, IEquatable<Pattern>, IComparable<Pattern>
    {
        /// <summary>
        /// Pattern that matches any file.
        /// </summary>
        public static readonly Pattern MatchAny = new Pattern("*");

        /// <summary>
        /// Pattern that matches any file also fro subdirectories
        /// </summary>
        public static readonly Pattern MatchAnyRecusively = new Pattern("**\\" + MatchAny);

        /// <summary>
        /// Because this is a struct, default(Pattern) bypasses the constructor and holds null.
        /// MatchAny must stay declared above MatchAnyRecusively. Static fields initialize in
        /// textual order, and an uninitialized MatchAny would add nothing to the concatenation,
        /// leaving "**\".
        /// </summary>
        private readonly string value;

        /// <summary>
        /// Initializes the object with a pattern.
        /// <para>
        /// This object does not perform any checks for validity of the pattern.
        /// This is desired, because a pattern is used by an application, but
        /// not by Ranorex itself. Another reason is a limitation of the
        /// underlying .NET interface, which cannot properly checked for
        /// valid pattern in all cases.
        /// </para>
        /// </summary>
        /// <param name="pattern"></param>
        public Pattern(string pattern)
        {
            // CheckIsReadable is the only check; the wildcard syntax is not validated.
            value = pattern.CheckIsReadable("pattern");
        }

        /// <summary>
        /// Gets the string.
        /// </summary>
        public string Value
        {
            get { return value; }
        }

        /// <summary>
        /// Creates a pattern that matches all files with a given file extension.
        /// </summary>
        /// <param name="fileExtension">The file extension to create pattern for.</param>
        public static Pattern FilesOfType(FileExtension fileExtension)
        {
            // ".csv" gives "*.csv". NoExtension gives "*", which equals MatchAny.
            return new Pattern($"*{fileExtension.Value}");
        }

        /// <summary>
        /// Constructs a Pattern from a string.
        /// </summary>
        /// <param name="s">The string to convert.</param>
        public static explicit operator Pattern(string s)
        {
            return new Pattern(s);
        }

        /// <summary>
        /// Converts a Pattern to a string.
        /// </summary>
        /// <param name="p">The pattern to convert.</param>
        public static explicit operator string(Pattern p)
        {
            return p.Value;
        }

        /// <summary>
        /// Returns whether the patterns are equal.
        /// </summary>
        /// <param name="x">The pattern to compare.</param>
        /// <param name="y">The pattern to compare.</param>
        public static bool operator ==(Pattern x, Pattern y)
        {
            // Ordinal, case-sensitive string comparison.
            return x.value == y.value;
        }

        /// <summary>
        /// Checks for unequality.
        /// </summary>
        /// <param name="x">First Pattern to compare.</param>
        /// <param name="y">Second Pattern to compare.</param>
        public static bool operator !=(Pattern x, Pattern y)
        {
            return !(x == y);
        }

        /// <summary>
        /// Returns whether the first directory path is less than the second.
        /// </summary>
        /// <param name="x">The directory path to compare.</param>
        /// <param name="y">The directory path to compare.</param>
        public static bool operator <(Pattern x, Pattern y)
        {
            if (x == y)
                return false;
            return x.CompareTo(y) < 0;
        }

        /// <summary>
        /// Returns whether the first directory path is greater than the second.
        /// </summary>
        /// <param name="x">The directory path to compare.</param>
        /// <param name="y">The directory path to compare.</param>
        public static bool operator >(Pattern x, Pattern y)
        {
            if (x == y)
                return false;
            return x.CompareTo(y) > 0;
        }

        /// <summary>
        /// Returns an integer that indicates whether this instance precedes,
        /// follows, or appears in the same position in the sort order as
        /// the specified pattern object.
        /// </summary>
        /// <param name="other">The pattern object to compare with
        /// this instance.</param>
        public int CompareTo(Pattern other)
        {
            // string.CompareTo uses the current culture's rules, so the order of patterns can vary
            // by culture.
            return value.CompareTo(other.value);
        }

        /// <inheritdoc/>
        public bool Equals(Pattern other)
        {
            return this == other;
        }

        ///<inheritdoc/>
        public override bool Equals(object obj)
        {
            return obj is Pattern && this == (Pattern)obj;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        /// <summary>
        /// Returns the value of this pattern. Equivalent to accessing the ValueProperty.
        /// </summary>
        public override string ToString()
        {
            return value;
        }

        /// <summary>
        /// Ensures that the pattern is rooted. In particular in means that
        /// filepaths which are not already rooted are concatenated to create
        /// a rooted path, which is used when the relative paths will be resolved.
        /// </summary>
        public Pattern EnsureRooted(string root)
        {
            root.CheckIsReadable("root");
            // A rooted pattern is returned unchanged. Otherwise a backslash is ensured at the end
            // of root before combining, so root "C:\data" with "*.csv" gives "C:\data\*.csv".
            return new Pattern(Path.IsPathRooted(value) ? value : Path.Combine(root.EnsureEndsWith("\\"), value));
        }

        /// <summary>
        /// JSON conversion allowing to read/write <see cref="Pattern"/>s from/to JSON.
        /// </summary>
        private sealed class PatternJsonConv : JsonTypeConverter<Pattern, string>
        {
            protected override string ToJson(Pattern obj)
            {
                return obj.value;
            }

            protected override Pattern ToObj(string json)
            {
                // JSON values pass through the same constructor check as code-built patterns.
                return new Pattern(json);
            }
        }
    }
}
