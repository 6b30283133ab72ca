/*
 * Pairs two values as one key with value equality, for use in hashed collections. Each part is
 * compared with its default equality comparer.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
    /// <summary>
    /// A two-part key with value equality.
    /// </summary>
    internal struct PropertyKey<TFirst, TSecond> : IEquatable<PropertyKey<TFirst, TSecond>>
    {
        public PropertyKey(TFirst first, TSecond second)
        {
            First = first;
            Second = second;
        }

        public TFirst First { get; }

        public TSecond Second { get; }

        public bool Equals(PropertyKey<TFirst, TSecond> other) =>
            EqualityComparer<TFirst>.Default.Equals(First, other.First) && EqualityComparer<TSecond>.Default.Equals(Second, other.Second);

        public override bool Equals(object obj) => obj is PropertyKey<TFirst, TSecond> other && Equals(other);

        /// <summary>
        /// For example, part hashes 2 and 5 give 67, while 5 and 2 give 157, so swapped pairs
        /// usually hash differently. A null part hashes as 0 through the default comparer.
        /// </summary>
        public override int GetHashCode() =>
            EqualityComparer<TFirst>.Default.GetHashCode(First) * 31 + EqualityComparer<TSecond>.Default.GetHashCode(Second);
    }
}
