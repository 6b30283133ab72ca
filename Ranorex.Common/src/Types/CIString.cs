/*
 * Wraps any non-null string, the empty one included, and compares it for equality and containment
 * ordinally while ignoring case. Ordering uses culture-sensitive String.CompareTo. The hash code
 * is computed from the upper-invariant text on first use and then cached. Implicit conversions go
 * both ways with string, and JSON stores the plain text.
 */
namespace Ranorex.Common.Types
{
    using System;
    using System.Diagnostics;
    using Newtonsoft.Json;
    using Validation;

    [DebuggerDisplay("{value}"), JsonConverter(typeof(CIStringJsonConv))]
    public sealed class CIString : IConstrainedValue<CIString>, IEquatable<CIString>, IComparable<CIString>
    {
        public static readonly CIString Empty = new CIString("");

        private readonly string value;
        /// <summary>
        /// Zero marks the hash as not yet computed; a string whose real hash is 0 is simply
        /// rehashed on each call, with the same result.
        /// </summary>
        private int hashCode;

        public CIString(string caseInsensitiveString)
        {
            // Unlike CIName, the text is kept as given, without trimming, and an empty string is
            // allowed.
            value = caseInsensitiveString.CheckNotNull("caseInsensitiveString");
            hashCode = 0;
        }

        /// <summary>
        /// The contained string.
        /// </summary>
        public string Value
        {
            get { return value; }
        }

        public int Length
        {
            get { return value.Length; }
        }



        public static implicit operator CIString(string caseInsensitiveString)
        {
            return new CIString(caseInsensitiveString);
        }

        public static implicit operator string(CIString caseInsensitiveString)
        {
            // This dereferences its argument, so a null CIString cannot be converted to a string.
            return caseInsensitiveString.Value;
        }

        public static bool operator ==(CIString x, CIString y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (ReferenceEquals(x, null) || ReferenceEquals(y, null)) return false;

            // The ordinal ignore-case comparison makes "ABC" == "abc" true.
            return string.Compare(x.value, y.value, StringComparison.OrdinalIgnoreCase) == 0;
        }

        public static bool operator !=(CIString s1, CIString s2)
        {
            return !(s1 == s2);
        }

        public static bool operator <(CIString x, CIString y)
        {
            // When the values are equal ignoring case, this returns false before the
            // case-sensitive CompareTo is reached.
            if (x == y || y == null) return false;
            if (x == null) return true;
            return x.value.CompareTo(y.value) < 0;
        }

        public static bool operator >(CIString x, CIString y)
        {
            if (x == y || x == null) return false;
            if (y == null) return true;
            return x.value.CompareTo(y.value) > 0;
        }

        public CIString Trim()
        {
            return new CIString(value.Trim());
        }

        public int CompareTo(CIString other)
        {
            if (other == null) return 1;
            return value.CompareTo(other.value);
        }

        public bool Equals(CIString other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is CIString && this == (CIString) obj;
        }

        public override int GetHashCode()
        {
            // The cache is filled on first use; concurrent first calls each compute and store the
            // same value.
            if (hashCode == 0)
                return hashCode = value.ToUpperInvariant().GetHashCode();

            return hashCode;
        }

        /// <returns>True if <code>other</code> is contained in this string.</returns>
        public bool Contains(CIString other)
        {
            var o = other.CheckNotNull(nameof(other)).value;
            // Matching is ordinal and ignores case; an empty other is found at index 0, so it
            // always counts as contained.
            return value.IndexOf(o, StringComparison.OrdinalIgnoreCase) > -1;
        }

        public override string ToString()
        {
            return value;
        }

        private sealed class CIStringJsonConv : JsonTypeConverter<CIString, string>
        {
            protected override string ToJson(CIString obj)
            {
                return obj.value;
            }

            protected override CIString ToObj(string json)
            {
                return new CIString(json);
            }
        }
    }
}
