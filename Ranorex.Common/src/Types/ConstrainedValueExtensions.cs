using System;

namespace Ranorex.Common.Types
{
    /// <summary>
    /// Checks for <see cref="IConstrainedValue{T}"/>s. Their constructors enforce the constraints,
    /// so a present instance is always valid.
    /// </summary>
    public static class ConstrainedValueExtensions
    {
        /// <summary>
        /// Checks the constraints for this value.
        /// </summary>
        /// <returns>The checked value.</returns>
        /// <exception cref="ArgumentNullException">When <paramref name="value"/> is null.</exception>
        public static T Check<T>(this T value)
            where T : IConstrainedValue<T>
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            return value;
        }
    }
}
