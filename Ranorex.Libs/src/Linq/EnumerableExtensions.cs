using System.Collections.Generic;

namespace Ranorex.Libs.Linq
{
    internal static class EnumerableExtensions
    {
        /// <summary>Enumerates elements of the sequence except the given value.</summary>
        public static IEnumerable<T> Except<T>(this IEnumerable<T> sequence, T value)
        {
            foreach (var item in sequence)
            {
                if (!EqualityComparer<T>.Default.Equals(item, value))
                {
                    yield return item;
                }
            }
        }

        /// <summary>Enumerates elements of the sequence except the given values.</summary>
        public static IEnumerable<T> Except<T>(this IEnumerable<T> sequence, params T[] values)
        {
            var excluded = new HashSet<T>(values);
            foreach (var item in sequence)
            {
                if (!excluded.Contains(item))
                {
                    yield return item;
                }
            }
        }
    }
}
