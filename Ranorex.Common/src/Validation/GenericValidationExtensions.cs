using System;

namespace Ranorex.Common.Validation
{
    /// <summary>
    /// Argument checks for values of any type. Each check returns the checked value, so checks chain.
    /// </summary>
    public static class GenericValidationExtensions
    {
        /// <exception cref="ArgumentNullException">When <paramref name="value"/> is null.</exception>
        public static T CheckNotNull<T>(this T value, string paramName = null)
        {
            if (value == null)
                throw new ArgumentNullException(paramName);
            return value;
        }
    }
}
