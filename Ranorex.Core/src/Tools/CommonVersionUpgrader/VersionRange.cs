using Ranorex.Core;
using System;
using System.Linq;
using System.Text;
using Ranorex.Common.Data;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    /// <summary>
    /// Defines a range of <see cref="Version"/> objects.
    /// A met versions may be included in this range or not.
    /// </summary>
    internal sealed class VersionRange : IEquatable<VersionRange>
    {
        /// <summary>
        /// Instance which matches all versions from zero to a further undefined boundary.
        /// </summary>
        public static VersionRange Any { get; } = new VersionRange();

        /// <summary>
        /// Initialize a new range comprising of all versions defined to and from beneath there own global limits.
        /// </summary>
        public VersionRange()
        {
            From = VersionChoice.Min;
            To = VersionChoice.Max;
        }

        /// <summary>
        /// Initialize a range with two versions that implement <see cref="VersionChoice"/> objects.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="from"/> or <paramref name="to"/> is null</exception>
        /// <exception cref="ArgumentException"><paramref name="from"/> must be lower than <paramref name="to"/></exception>
        public VersionRange(VersionChoice from, VersionChoice to)
        {
            CheckArguments(from, to);
            From = from;
            To = to;
        }

        /// <summary>
        /// Initialize a range with a <see cref="VersionChoice"/> and a <see cref="Version"/>.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="from"/> or <paramref name="to"/> is null</exception>
        /// <exception cref="ArgumentException"><paramref name="from"/> must be lower than <paramref name="to"/></exception>
        public VersionRange(VersionChoice from, Version to)
        {
            CheckArguments(from, new VersionChoice(to));
            From = from;
            To = new VersionChoice(to);
        }

        /// <summary>
        /// Initialize a range with a <see cref="Version"/> and a <see cref="VersionChoice"/>.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="from"/> or <paramref name="to"/> is null</exception>
        /// <exception cref="ArgumentException"><paramref name="from"/> must be lower than <paramref name="to"/></exception>
        public VersionRange(Version from, VersionChoice to)
        {
            CheckArguments(new VersionChoice(from), to);
            From = new VersionChoice(from);
            To = to;
        }

        /// <summary>
        /// Initialize a range with two versions.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="from"/> or <paramref name="to"/> is null</exception>
        /// <exception cref="ArgumentException"><paramref name="from"/> must be lower than <paramref name="to"/></exception>
        public VersionRange(Version from, Version to)
        {
            CheckArguments(new VersionChoice(from), new VersionChoice(to));
            From = new VersionChoice(from);
            To = new VersionChoice(to);
        }

        public VersionChoice From { get; }

        public VersionChoice To { get; }

        /// <summary>
        /// Checks if this range contains the given version.
        /// </summary>
        public bool Contains(Version version)
        {
            return LargerOrEqualsFrom(version) && LessThanToVersion(version);
        }

        /// <summary>
        /// Checks if this range ends before the given version is met. If the given version is not met, the range ends after that version and the method will return false.
        /// </summary>
        public bool EndsBefore(Version version)
        {
            return !LessThanToVersion(version);
        }

        /// <summary>
        /// Check if this range begins after the given version has been met. If the given version has not been met, the range has not begun and the method will return false.
        /// </summary>
        public bool BeginsAfter(Version version)
        {
            return !LargerOrEqualsFrom(version);
        }

        // --- System.Object + System.String

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append('[');
            sb.Append(From);
            sb.Append(",");
            sb.Append(To);
            sb.Append(')');
            return sb.ToString();
        }

        // --- System.Object

        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;
            var t = obj as VersionRange;
            return t != null && Equals(t);
        }

        // --- System.IEquatable<>

        public bool Equals(VersionRange other)
        {
            return From == other.From && To == other.To;
        }

        // --- System.Object

        public override int GetHashCode()
        {
            return HashHelper.HashCode(From.GetHashCode(), To.GetHashCode());
        }

        private static void CheckArguments(VersionChoice from, VersionChoice to)
        {
            if (from == null)
                throw new ArgumentNullException(nameof(from));
            if (to == null)
                throw new ArgumentNullException(nameof(to));
            // Rejects empty ranges such as [3.0,3.0) and reversed bounds, so every range holds at
            // least one version.
            if (from.CompareTo(to) >= 0) // from >= to
                throw new ArgumentException($"'{nameof(from)}' must be strictly lower than '{nameof(to)}'");
        }

        private bool LargerOrEqualsFrom(Version version)
        {
            return From.IsMin || (From.IsVersion && From.Version <= version); // From is a constraint and it is fulfilled
        }

        private bool LessThanToVersion(Version version)
        {
            return To.IsMax || (To.IsVersion && version < To.Version); // To is a constraint and it is fulfilled
        }
    }
}
