using System;
using Ranorex.Common.Types;

namespace Ranorex.Common.Extensions {
    /// <summary>
    /// Extension methods for type <see cref="int"/>
    /// </summary>
    public static class IntExtensions
    {
        /// <summary>
        /// Converts an integer to a <see cref="Port"/>
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="port"/> is negative.</exception>
        public static Port ToPort(this int port)
        {
            // The range check is done by the Port constructor, not here.
            return new Port(port);
        }

        /// <summary>
        /// Coerces a value inside of the specified minimal and maximal values. If the value is out of specified range, the returned value is set to the closer one.
        /// </summary>
        /// <param name="value">The value for which the coercion should be done.</param>
        /// <param name="min">The minimal possible value.</param>
        /// <param name="max">The maximal possible value.</param>
        public static int CoerceTo(this int value, int min, int max) {
            // min is checked first. With swapped bounds, CoerceTo(5, 10, 0) returns 10, and
            // CoerceTo(20, 10, 0) returns 10 as well.
            if (value < min) {
                return min;
            }
            if (value > max) {
                return max;
            }
            return value;
        }
    }
}
