/*
 * Holds a single directory-name segment. The segment may not contain the platform's invalid path
 * or file-name characters or start or end with whitespace, and it may end with a dot only when it
 * is exactly ".". It is stored as a CIString, so equality and hashing ignore case. JSON stores the
 * plain name.
 */
namespace Ranorex.Common.Types
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using Newtonsoft.Json;
    using Validation;

    [DebuggerDisplay("{value}"), JsonConverter(typeof(DirNameJsonConv))]
    public sealed class DirName : IConstrainedValue<DirName>, IEquatable<DirName>, IComparable<DirName>
    {
        public static readonly DirName Current;
        private static readonly char[] InvalidChars;
        /// <summary>
        /// InvalidChars is assigned before Current because creating Current runs the constructor's
        /// check against InvalidChars; in the other order the check would receive null.
        /// </summary>
        static DirName()
        {
            // Union removes characters that appear in both platform lists.
            InvalidChars = Path.GetInvalidPathChars().Union(Path.GetInvalidFileNameChars()).ToArray();
            Current = new DirName(".");
        }

        private readonly CIString value;

        public DirName(CIString directoryName)
        {
            directoryName.CheckNotNull("directoryName");
            directoryName.Value.CheckDoesntContain("directoryName", InvalidChars).CheckIsReadable("directoryName");

            // The constructor does not trim, so " foo" is rejected here; FromString trims first
            // and would accept it.
            if (directoryName.Value.Trim().Length != directoryName.Value.Length)
                throw new ArgumentException(string.Format(Localization.DirNameStartOrEndIsWhitespace1A, directoryName));
            // "." is allowed, while "foo." and ".." (which ends with a dot and has length 2) are
            // rejected.
            if (directoryName.Value.EndsWith(".") && directoryName.Value.Length > 1) throw new ArgumentException(string.Format(Localization.DirectoryNameInvalid1A, directoryName));

            value = new CIString(directoryName);
        }

        public string Value
        {
            get { return value.Value; }
        }

        public static DirName FromString(string s)
        {
            // A null s stays null through ?. and is rejected by the CIString null check.
            return new DirName(s?.Trim());
        }

        public static explicit operator DirName(string directorName)
        {
            return new DirName(directorName);
        }

        public static explicit operator string(DirName dirName)
        {
            return dirName.Value;
        }

        public static bool operator ==(DirName x, DirName y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (ReferenceEquals(x, null) || ReferenceEquals(y, null)) return false;

            // This compares through CIString's ==, so "Foo" and "foo" are equal.
            return x.value == y.value;
        }

        public static bool operator !=(DirName n1, DirName n2)
        {
            return !(n1 == n2);
        }

        public static bool operator <(DirName x, DirName y)
        {
            if (x == y || y == null) return false;
            if (x == null) return true;
            return x.Value.CompareTo(y.Value) < 0;
        }

        public static bool operator >(DirName x, DirName y)
        {
            if (x == y || x == null) return false;
            if (y == null) return true;
            return x.value.CompareTo(y.value) > 0;
        }

        public int CompareTo(DirName other)
        {
            if (other == null) return 1;
            return value.CompareTo(other.value);
        }

        public bool Equals(DirName other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is DirName && this == (DirName) obj;
        }

        public override int GetHashCode()
        {
            // This uses CIString's case-insensitive hash, consistent with ==.
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value.Value;
        }

        private sealed class DirNameJsonConv : JsonTypeConverter<DirName, string>
        {
            protected override string ToJson(DirName obj)
            {
                // The CIString field converts implicitly to its string text.
                return obj.value;
            }

            protected override DirName ToObj(string json)
            {
                // Unlike FromString, this does not trim first, so a name with surrounding
                // whitespace in JSON is rejected.
                return new DirName(json);
            }
        }

    }
}
