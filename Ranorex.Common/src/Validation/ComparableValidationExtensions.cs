using System;

namespace Ranorex.Common.Validation
{
    /// <summary>
    /// Argument checks for comparable values such as numbers.
    /// </summary>
    public static class ComparableValidationExtensions
    {
        /// <summary>
        /// Both bounds are inclusive.
        /// </summary>
        /// <exception cref="ArgumentException">When min is greater than max.</exception>
        /// <exception cref="ArgumentOutOfRangeException">When the value lies outside [min, max].</exception>
        public static T CheckInRange<T>(this T value, T min, T max, string paramName)
            where T : IComparable<T>
        {
            if (min.CompareTo(max) > 0)
                throw new ArgumentException(string.Format(Localization.MinGreaterThanMax2A, min, max));
            if (value.CompareTo(min) < 0 || value.CompareTo(max) > 0)
                throw new ArgumentOutOfRangeException(paramName, value, string.Format(Localization.OutOfBounds3A, value, min, max));
            return value;
        }

        /// <exception cref="ArgumentOutOfRangeException">When the value is less than min.</exception>
        public static T CheckGreaterEqual<T>(this T value, T min, string paramName)
            where T : IComparable<T>
        {
            if (value.CompareTo(min) < 0)
                throw new ArgumentOutOfRangeException(paramName, value, null);
            return value;
        }

        /// <summary>
        /// Zero is the default of <typeparamref name="T"/>.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">When the value is negative.</exception>
        public static T CheckIsNonNegative<T>(this T value, string paramName)
            where T : struct, IComparable<T>
        {
            return value.CheckGreaterEqual(default(T), paramName);
        }

        /// <exception cref="ArgumentOutOfRangeException">When the value is zero or negative.</exception>
        public static T CheckIsPositive<T>(this T value, string paramName)
            where T : struct, IComparable<T>
        {
            if (value.CompareTo(default(T)) <= 0)
                throw new ArgumentOutOfRangeException(paramName, value, null);
            return value;
        }
    }
}
