/*
 * Wraps a string so that equality, ordering and hashing all use ordinal ignore-case comparison. A
 * null passed to the constructor becomes the empty string, so the wrapped value is never null.
 * Implicit conversions to and from string and to CIString map null to null. Equals(object) also
 * accepts a plain string, and CompareTo(object) wraps one before comparing.
 */
using System;
using System.Diagnostics;
using Ranorex.Common.Types;

namespace Ranorex.Core
{
    /// <summary>
    /// A string that compares, sorts and hashes without regard to case.
    /// </summary>
    [Serializable, DebuggerDisplay("{value}")]
    public sealed class CaseInsensitiveString : IEquatable<CaseInsensitiveString>, IComparable<CaseInsensitiveString>, IComparable
    {
        private readonly string value;

        public CaseInsensitiveString(string value)
        {
            this.value = value ?? string.Empty;
        }

        public CaseInsensitiveString(Guid guid)
            : this(guid.ToString())
        {
        }

        public static implicit operator CaseInsensitiveString(string value)
        {
            // Unlike the constructor, a null string converts to a null reference rather than to an
            // empty value.
            return value == null ? null : new CaseInsensitiveString(value);
        }

        public static implicit operator string(CaseInsensitiveString value)
        {
            return value?.value;
        }

        public static implicit operator CIString(CaseInsensitiveString value)
        {
            return value == null ? null : new CIString(value.value);
        }

        public static bool operator ==(CaseInsensitiveString x, CaseInsensitiveString y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (ReferenceEquals(x, null) || ReferenceEquals(y, null)) return false;
            // Ordinal ignore-case, so "ABC" == "abc" is true.
            return string.Equals(x.value, y.value, StringComparison.OrdinalIgnoreCase);
        }

        public static bool operator !=(CaseInsensitiveString x, CaseInsensitiveString y)
        {
            return !(x == y);
        }

        public int CompareTo(CaseInsensitiveString other)
        {
            // Any instance sorts after null.
            if (ReferenceEquals(other, null)) return 1;
            return string.Compare(value, other.value, StringComparison.OrdinalIgnoreCase);
        }

        int IComparable.CompareTo(object obj)
        {
            // A plain string is wrapped first; an object of any other type, or null, becomes null
            // and yields 1.
            return CompareTo(obj as CaseInsensitiveString ?? (obj as string));
        }

        public bool Equals(CaseInsensitiveString other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            var s = obj as string;
            return s != null ? this == (CaseInsensitiveString)s : this == obj as CaseInsensitiveString;
        }

        public override int GetHashCode()
        {
            // Hashing with the matching ignore-case comparer gives equal values the same hash,
            // e.g. "Abc" and "aBC".
            return StringComparer.OrdinalIgnoreCase.GetHashCode(value);
        }

        public bool StartsWith(CaseInsensitiveString prefix)
        {
            // A null prefix gives false; an empty prefix gives true.
            return prefix != null && value.StartsWith(prefix.value, StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return value;
        }
    }
}
