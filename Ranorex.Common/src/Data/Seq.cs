using System;
using System.Collections.Generic;

namespace Ranorex.Common.Data
{
    /// <summary>
    /// Helpers to build sequences.
    /// </summary>
    public static class Seq
    {
        public static IEnumerable<T> FromValue<T>(T value)
        {
            yield return value;
        }

        /// <summary>
        /// The seed, then <paramref name="next"/> of it, and so on until <paramref name="next"/> gives null.
        /// </summary>
        public static IEnumerable<T> Unfold<T>(this T seed, Func<T, T> next)
            where T : class
        {
            for (var current = seed; current != null; current = next(current))
                yield return current;
        }
    }
}
