/*
 * Wraps a trimmed, non-blank name whose equality ignores case ordinally, with a hash code taken
 * from the upper-invariant text so equal names hash alike. Ordering uses culture-sensitive
 * String.CompareTo, and the JSON converter reads and writes the plain string.
 */
namespace Ranorex.Common.Types
{
    using System;
    using System.Diagnostics;
    using Newtonsoft.Json;
    using Validation;

    [DebuggerDisplay("{value}"), JsonConverter(typeof(CINameJsonConv))]
    public sealed class CIName : IConstrainedValue<CIName>, IEquatable<CIName>, IComparable<CIName>
    {
        private readonly string value;

        public CIName(string name)
        {
            // Null raises ArgumentNullException, while empty or whitespace-only text raises
            // ArgumentException. The value is stored trimmed, so " Foo " equals "foo".
            if (name == null) throw new ArgumentNullException("name");
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException(Localization.NameIsEmpty);

            value = name.Trim();
        }

        public string Value
        {
            get { return value; }
        }

        public static explicit operator CIName(string name)
        {
            return new CIName(name);
        }

        public static explicit operator string(CIName name)
        {
            return name.Value;
        }

        public static bool operator ==(CIName x, CIName y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (ReferenceEquals(x, null) || ReferenceEquals(y, null)) return false;

            return x.value.Equals(y.value, StringComparison.OrdinalIgnoreCase);
        }

        public static bool operator !=(CIName x, CIName y)
        {
            return !(x == y);
        }

        public static bool operator <(CIName x, CIName y)
        {
            if (x == y || y == null) return false;
            if (x == null) return true;
            return x.CompareTo(y) < 0;
        }

        public static bool operator >(CIName x, CIName y)
        {
            if (x == y || x == null) return false;
            if (y == null) return true;
            return x.CompareTo(y) > 0;
        }

        public int CompareTo(CIName other)
        {
            if (other == null) return 1;
            // String.CompareTo treats case as a difference, unlike ==. The < and > operators test
            // == first, so names that differ only in case are neither less nor greater there.
            return value.CompareTo(other.value);
        }

        public bool Equals(CIName other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is CIName && this == (CIName) obj;
        }

        public override int GetHashCode()
        {
            // Uppercasing before hashing keeps the hash consistent with the case-insensitive ==.
            return value.ToUpperInvariant().GetHashCode();
        }

        public override string ToString()
        {
            return value;
        }

        private sealed class CINameJsonConv : JsonTypeConverter<CIName, string>
        {
            protected override string ToJson(CIName obj)
            {
                return obj.value;
            }

            protected override CIName ToObj(string json)
            {
                // Reading goes through the constructor, so JSON text is also trimmed and blank
                // text is rejected.
                return new CIName(json);
            }
        }
    }
}
