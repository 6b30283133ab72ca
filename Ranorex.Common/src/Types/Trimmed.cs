using System.Diagnostics;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Types
{
    /// <summary>
    /// Represents a string that's value will be trimmed at construction time.
    /// </summary>
    [PublicAPI]
    [DebuggerDisplay("{value}")]
    [JsonConverter(typeof(TrimmedJsonConvert))]
    public sealed class Trimmed : IConstrainedValue<Trimmed>, System.IEquatable<Trimmed>, System.IComparable<Trimmed>
    {
        /// <summary>
        /// Always trimmed and never null; may be empty.
        /// </summary>
        private readonly string value;

        /// <summary>
        /// Creates a new instance of the <see cref="Trimmed" /> class.
        /// </summary>
        /// <param name="trimmed">The value. Must be not <c>null</c> string.</param>
        /// <exception cref="System.ArgumentNullException">If trimmed is <c>null</c>.</exception>
        public Trimmed(string trimmed)
        {
            // Trim removes leading and trailing whitespace, so "  a " and "a" are equal values,
            // and a whitespace-only input becomes "".
            value = trimmed.CheckNotNull(nameof(trimmed)).Trim();
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value => value;

        /// <exception cref="System.ArgumentNullException">If the specified <paramref name="trimmed"/> is <c>null</c>.</exception>
        public static explicit operator Trimmed(string trimmed) => new Trimmed(trimmed);

        /// <summary>
        /// Converts the specified <see cref="Trimmed" /> to string.
        /// </summary>
        /// <param name="trimmed">The <see cref="Trimmed" />.</param>
        /// <returns>The string value of the specified <see cref="Trimmed" />.</returns>
        public static explicit operator string(Trimmed trimmed) => trimmed.Value;

        /// <summary>
        /// Indicates whether the current <see cref="Trimmed" /> object has same
        /// value as the specified object.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns><c>true</c> if both <see cref="Trimmed" /> objects represent the same
        /// value.</returns>
        public static bool operator ==(Trimmed x, Trimmed y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x is null || y is null) return false;
            // Ordinal comparison of the trimmed strings.
            return x.value == y.value;
        }

        /// <summary>
        /// Indicates whether the current <see cref="Trimmed" /> object
        /// does not have same value as the specified object.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns><c>true</c> if both <see cref="Trimmed" /> objects are not equal.</returns>
        public static bool operator !=(Trimmed x, Trimmed y) => !(x == y);

        /// <summary>
        /// Determines whether the first <see cref="Trimmed"/> is less than the second one.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>
        /// <c>true</c> if the first <see cref="Trimmed"/> is less than the second one; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator <(Trimmed x, Trimmed y) =>
            x != y && y != null && (x == null || x.CompareTo(y) < 0);

        /// <summary>
        /// Determines whether the first <see cref="Trimmed" /> is greater than the second one.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>
        /// <c>true</c> if the first <see cref="Trimmed" /> is greater than the second one; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator >(Trimmed x, Trimmed y) =>
            x != y && x != null && (y == null || x.CompareTo(y) > 0);

        /// <summary>
        /// Compares the specified object with the current object
        /// </summary>
        /// <param name="other">The specified object to compare with the current object.</param>
        /// <returns>An integer representing the relationship between the two objects.</returns>
        public int CompareTo(Trimmed other) => other == null ? 1 : value.CompareTo(other.value);

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">The other object.</param>
        /// <returns>
        /// <c>true</c> if the current <see cref="Trimmed" /> equals the other parameter; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(Trimmed other) => this == other;

        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj) => obj is Trimmed && this == (Trimmed)obj;

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode() => value.GetHashCode();

        /// <summary>
        /// Returns the trimmed value of this instance.
        /// </summary>
        /// <returns>The trimmed value.</returns>
        public override string ToString() => value;

        /// <summary>
        /// Reading calls the constructor, so JSON text is trimmed on load and a null token throws.
        /// </summary>
        private sealed class TrimmedJsonConvert : JsonTypeConverter<Trimmed, string>
        {
            protected override string ToJson(Trimmed obj)
            {
                return obj.value;
            }

            protected override Trimmed ToObj(string json)
            {
                return new Trimmed(json);
            }
        }
    }
}
