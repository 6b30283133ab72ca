using System;

namespace Ranorex.Common.Validation
{
    /// <summary>
    /// Checks a condition the code relies on.
    /// </summary>
    public static class Require
    {
        /// <exception cref="InvalidOperationException">When <paramref name="condition"/> is false.</exception>
        public static void That(bool condition, string message)
        {
            if (!condition)
                throw new InvalidOperationException(message);
        }
    }
}
