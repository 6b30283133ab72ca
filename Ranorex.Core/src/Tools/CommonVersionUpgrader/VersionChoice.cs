using System;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    /// <summary>
    /// Denotes a bound to a <see cref="VersionRange"/>. Can either be an actual <see cref="Version"/>, <see cref="Min"/> or <see cref="Max"/>.
    /// </summary>
    internal sealed class VersionChoice : IEquatable<VersionChoice>, IEquatable<Version>, IComparable<VersionChoice>, IComparable<Version>
    {
        /// <summary>
        /// Null only for the Min and Max instances; every public constructor demands a version.
        /// </summary>
        private readonly System.Version version;

        /// <summary>
        /// Creates a new choice containing a <see cref="Version"/>.
        /// </summary>
        public VersionChoice(Version version)
        {
            if (version == null)
                throw new ArgumentNullException(nameof(version));
            this.version = version;
        }

        /// <summary>
        /// Used only to build the Min and Max sentinels, which are told apart by reference.
        /// </summary>
        private VersionChoice()
        {
        }

        /// <summary>
        /// Instance of this choice denoting the lower bound of a range. Unless two ranges are explicitly defined, there should be no other representation for the minimal bound in a range.
        /// </summary>
        public static VersionChoice Min { get; } = new VersionChoice();

        /// <summary>
        /// Instance of this choice denoting the upper bound of a range. Unless two ranges are explicitly defined, there should be no other representation for the maximal bound in a range.
        /// </summary>
        public static VersionChoice Max { get; } = new VersionChoice();

        public bool IsMin
        {
            get
            {
                // Identity, not value, marks the sentinel, so no other instance is ever Min.
                return ReferenceEquals(this, Min);
            }
        }

        public bool IsMax
        {
            get
            {
                return ReferenceEquals(this, Max);
            }
        }

        public bool IsVersion
        {
            get
            {
                return !IsMin && !IsMax;
            }
        }

        /// <summary>
        /// Gets the version value contained in this choice. Throws an <see cref="InvalidOperationException"/>, if <see cref="IsVersion"/> is <em>false</em>.
        /// </summary>
        /// <exception cref="InvalidOperationException">the instance is not of type version</exception>
        public Version Version
        {
            get
            {
                if (version == null)
                    throw new InvalidOperationException($"instance is not of type version");
                return version;
            }
        }

        // --- Operators
        public static bool operator <(Version left, VersionChoice right)
        {
            if (left == null)
                throw new ArgumentNullException(nameof(left));
            return new VersionChoice(left) < right;
        }

        public static bool operator >(Version left, VersionChoice right)
        {
            if (left == null)
                throw new ArgumentNullException(nameof(left));
            return new VersionChoice(left) > right;
        }

        public static bool operator <(VersionChoice left, VersionChoice right)
        {
            if (left == null)
                throw new ArgumentNullException(nameof(left));
            if (right == null)
                throw new ArgumentNullException(nameof(right));
            return left.CompareTo(right) < 0;
        }

        public static bool operator >(VersionChoice left, VersionChoice right)
        {
            if (left == null)
                throw new ArgumentNullException(nameof(left));
            if (right == null)
                throw new ArgumentNullException(nameof(right));
            return left.CompareTo(right) > 0;
        }

        public static bool operator <=(VersionChoice left, VersionChoice right)
        {
            if (left == null)
                throw new ArgumentNullException(nameof(left));
            if (right == null)
                throw new ArgumentNullException(nameof(right));
            return left.CompareTo(right) <= 0;
        }

        public static bool operator >=(VersionChoice left, VersionChoice right)
        {
            if (left == null)
                throw new ArgumentNullException(nameof(left));
            if (right == null)
                throw new ArgumentNullException(nameof(right));
            return left.CompareTo(right) >= 0;
        }

        /// <summary>
        /// Unlike the ordering operators, equality accepts nulls: two nulls are equal, one null is
        /// not.
        /// </summary>
        public static bool operator ==(VersionChoice left, VersionChoice right)
        {
            if (ReferenceEquals(left, right))
                return true;
            if (left is null || right is null)
                return false;
            return left.Equals(right);
        }

        public static bool operator !=(VersionChoice left, VersionChoice right)
        {
            return !(left == right);
        }

        // --- System.Object + System.String
        public override string ToString()
        {
            if (IsMin)
                return "Min";
            if (IsMax)
                return "Max";
            return version.ToString();
        }

        // --- System.Object
        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;
            var o = obj as VersionChoice;
            if (o != null)
                return Equals(o);
            var c = obj as Version;
            if (c != null)
                return Equals(c);
            return false;
        }

        // --- System.Object
        public override int GetHashCode()
        {
            // Fixed hashes for the sentinels; they only need to be stable, as sentinels never
            // equal a version.
            if (IsMin)
                return 13;
            if (IsMax)
                return 3571;
            return version.GetHashCode();
        }

        // --- System.IEquatable

        public bool Equals(VersionChoice other)
        {
            if (other is null)
                return false;
            if (IsMin && other.IsMin)
                return true;
            if (IsMax && other.IsMax)
                return true;
            return
                IsVersion
                && other.IsVersion
                && version == other.version;
        }

        /// <summary>
        /// A sentinel never equals a plain version.
        /// </summary>
        public bool Equals(Version other)
        {
            if (other == null)
                return false;
            if (IsMin || IsMax)
                return false;
            if (!IsVersion)
                throw new InvalidOperationException("instance is not of type version");
            return version == other;
        }

        // --- System.IComparable

        public int CompareTo(VersionChoice other)
        {
            if (other == null)
                throw new ArgumentNullException(nameof(other));
            if (Equals(other))
                return 0;
            if (IsMin || other.IsMax)
                return -1;
            if (IsMax || other.IsMin)
                return 1;
            // Reaching here both sides are versions and unequal, so anything not smaller is
            // larger.
            if (version < other.version)
                return -1;
            return 1;
        }

        public int CompareTo(Version other)
        {
            return CompareTo(new VersionChoice(other));
        }
    }
}
