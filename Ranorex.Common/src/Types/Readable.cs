using System;
using System.Diagnostics;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Types
{
    /// <summary>
    /// Represents a readable string value.
    /// </summary>
    [PublicAPI]
    [DebuggerDisplay("{value}")]
    [JsonConverter(typeof(ReadableJsonConv))]
    public sealed class Readable : IConstrainedValue<Readable>, IEquatable<Readable>, IComparable<Readable>
    {
        /// <summary>
        /// Holds the string exactly as passed once CheckIsReadable accepts it, so equality,
        /// ordering and hashing all work on that unaltered text.
        /// </summary>
        private readonly string value;

        /// <summary>
        /// Creates a new instance of the <see cref="Readable" /> class.
        /// </summary>
        /// <param name="value">The value. Must not be <c>null</c>, empty nor consist of whitespace only.</param>
        /// <exception cref="ArgumentNullException">If value is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">If value is empty, consists only of whitespace or contains invalid characters.</exception>
        public Readable(string value)
        {
            // Throws for null, empty, whitespace-only or invalid characters, so a constructed
            // instance never holds such a value.
            this.value = value.CheckIsReadable(nameof(value));
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value => value;

        /// <exception cref="ArgumentNullException">If value is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">If value is empty, consists only of whitespace or contains invalid characters.</exception>
        public static explicit operator Readable(string readable) => new Readable(readable);

        /// <summary>
        /// Converts the specified readable value to string.
        /// </summary>
        /// <param name="readable">The readable value.</param>
        /// <returns>A string that represents the readable value.</returns>
        public static explicit operator string(Readable readable) => readable.Value;

        /// <summary>
        /// Indicates whether the current <see cref="Readable"/> object has same
        /// value as the specified object.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns><c>true</c> if both <see cref="Readable"/> objects represent the same
        /// value.</returns>
        public static bool operator ==(Readable x, Readable y)
        {
            // Catches two nulls and the same instance before the null test, so null == null is
            // true and a null never equals a value.
            if (ReferenceEquals(x, y)) return true;
            if (x is null || y is null) return false;
            // Ordinal, case-sensitive comparison; "a" and "A" are different values.
            return x.value == y.value;
        }

        /// <summary>
        /// Indicates whether the current <see cref="Readable"/> object
        /// does not have same value as the specified object.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns><c>true</c> if both <see cref="Readable"/> objects are not equal.</returns>
        public static bool operator !=(Readable x, Readable y) => !(x == y);

        /// <summary>
        /// Determines whether the first <see cref="Readable"/> is less than the second one.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>
        /// <c>true</c> if the first <see cref="Readable"/> is less than the second one; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator <(Readable x, Readable y) =>
            x != y && y != null && (x == null || x.CompareTo(y) < 0);

        /// <summary>
        /// Determines whether the first <see cref="Readable" /> is greater than the second one.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>
        /// <c>true</c> if the first <see cref="Readable" /> is greater than the second one; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator >(Readable x, Readable y) =>
            x != y && x != null && (y == null || x.CompareTo(y) > 0);

        /// <summary>
        /// Compares the specified object with the current object
        /// </summary>
        /// <param name="other">The specified object to compare with the current object.</param>
        /// <returns>An integer representing the relationship between the two objects.</returns>
        public int CompareTo(Readable other)
        {
            // Culture-sensitive comparison, unlike the ordinal equality above, so two unequal
            // values may still compare as 0. A null other sorts first.
            return other == null ? 1 : value.CompareTo(other.value);
        }


        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="r">The other object.</param>
        /// <returns>
        ///   <c>true</c> if the current <see cref="Readable" /> equals the other parameter; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(Readable r) => this == r;

        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj) => obj is Readable &&  this == (Readable)obj;

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Uses the same string as equality, so equal instances always hash alike.
            return value.GetHashCode();
        }

        /// <summary>
        /// Returns the value of this instance.
        /// </summary>
        /// <returns>
        /// The value.
        /// </returns>
        public override string ToString() => value;

        /// <summary>
        /// Serializes as a bare JSON string; reading goes through the constructor, so invalid JSON
        /// text throws instead of producing an instance.
        /// </summary>
        private sealed class ReadableJsonConv : JsonTypeConverter<Readable, string>
        {
            protected override string ToJson(Readable obj)
            {
                return obj.value;
            }

            protected override Readable ToObj(string json)
            {
                return new Readable(json);
            }
        }
    }
}
