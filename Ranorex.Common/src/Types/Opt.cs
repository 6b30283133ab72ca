/*
 * Represents an optional value as a struct made of a value and a presence flag; equality, hashing
 * and text all depend on that flag. The static Opt factories infer T. The one-argument constructor
 * turns null into an empty Opt, while the two-argument one lets a caller set presence directly.
 */
using System;
using System.Collections.Generic;
using Ranorex.Common.Data;

namespace Ranorex.Common.Types
{
    /// <summary>
    /// An optional value: either holds a value or is empty.
    /// </summary>
    [Serializable]
    public struct Opt<T> : IEquatable<Opt<T>>
    {
        private readonly T value;
        /// <summary>
        /// A default(Opt&lt;T&gt;) has this flag false, so a zeroed struct is empty just like None.
        /// </summary>
        private readonly bool hasValue;

        public static readonly Opt<T> None = new Opt<T>(default(T), false);

        /// <summary>
        /// Same as <see cref="None"/>.
        /// </summary>
        public static readonly Opt<T> Empty = None;

        /// <summary>
        /// Same as <see cref="None"/>.
        /// </summary>
        public static readonly Opt<T> ClassUnit = None;

        /// <summary>
        /// A null argument yields an empty Opt.
        /// </summary>
        public Opt(T value)
            : this(value, value != null)
        {
        }

        /// <summary>
        /// Lets an Opt hold null as a present value: new Opt&lt;string&gt;(null, true) has a value,
        /// whereas Opt.From&lt;string&gt;(null) is empty.
        /// </summary>
        public Opt(T value, bool hasValue)
        {
            this.value = value;
            this.hasValue = hasValue;
        }

        public T Value
        {
            get
            {
                if (!hasValue)
                    throw new InvalidOperationException("Opt has no value");
                return value;
            }
        }

        public bool HasValue => hasValue;

        public bool IsNone => !hasValue;

        public T UnwrapOr(T alternative) => hasValue ? value : alternative;

        public static bool operator ==(Opt<T> left, Opt<T> right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(Opt<T> left, Opt<T> right)
        {
            return !left.Equals(right);
        }

        public override int GetHashCode()
        {
            // Every empty Opt of the same T hashes from typeof(T) alone, which matches Equals
            // treating all empty Opts of T as equal.
            if (!hasValue) return typeof(T).GetHashCode();
            return HashHelper.HashCode(typeof(T), value);
        }

        public override bool Equals(object obj)
        {
            return obj is Opt<T> other && Equals(other);
        }

        public bool Equals(Opt<T> other)
        {
            // Two Opts are equal when both are empty, or when both are present with values equal
            // by the default comparer; the value stored in an empty Opt is ignored.
            return HasValue == other.HasValue
                && (!HasValue || EqualityComparer<T>.Default.Equals(value, other.value));
        }

        public override string ToString()
        {
            return HasValue
                ? string.Format("Opt<{0}>{{ Value = {1} }}", typeof(T).Name, value)
                : "Opt<" + typeof(T).Name + ">{ Empty }";
        }
    }

    /// <summary>
    /// Creates <see cref="Opt{T}"/> instances with type inference.
    /// </summary>
    public static class Opt
    {
        /// <summary>
        /// A null value gives an empty Opt.
        /// </summary>
        public static Opt<T> From<T>(T value)
        {
            return new Opt<T>(value);
        }

        public static Opt<T> From<T>(T? value)
            where T : struct
        {
            // Unwraps a nullable struct, so Opt.From((int?)5) is an Opt<int> holding 5, and a null
            // int? gives None.
            return value.HasValue ? new Opt<T>(value.Value) : Opt<T>.None;
        }

        /// <summary>
        /// Returns an existing Opt unchanged instead of wrapping it into an
        /// Opt&lt;Opt&lt;T&gt;&gt;.
        /// </summary>
        public static Opt<T> From<T>(Opt<T> value)
        {
            return value;
        }
    }
}
