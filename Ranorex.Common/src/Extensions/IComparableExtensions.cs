using System;
using Ranorex.Common.Math;

namespace Ranorex.Common.Extensions
{
    /// <summary>
    /// Extensions for <see cref="IComparable{T}"/>.
    /// </summary>
    public static class IComparableExtensions
    {
        /// <summary>
        /// Clamps the specified value (forces it to be no lower than a specified minValue and no higher than a specified maxValue).
        /// </summary>
        /// <typeparam name="T">Type of the value that should be clamped.</typeparam>
        /// <param name="x">The value to be clamped.</param>
        /// <param name="min">The minimal value of the clamped value.</param>
        /// <param name="max">The maximal value of the clamped value.</param>
        /// <returns>
        /// The value clamped to the specified minValue and maxValue range.
        /// </returns>
        /// <exception cref="ArgumentException"><paramref name="min"/> is greater than <paramref name="max"/>.</exception>
        public static T Clamp<T>(this T x, T min, T max) where T : IComparable<T>
        {
            // This only adds extension-call syntax. The comparison behaviour, including how min
            // and max are handled, comes from MathEx.Clamp.
            return MathEx.Clamp(x, min, max);
        }

        /// <summary>
        /// The value, but no lower than <paramref name="min"/>.
        /// </summary>
        public static T LimitToMin<T>(this T x, T min) where T : IComparable<T>
        {
            return x.CompareTo(min) < 0 ? min : x;
        }
    }
}
