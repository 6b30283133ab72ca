using System;
using System.Collections.Generic;

namespace Ranorex.Plugin.Wpf.Core
{
    /// <summary>
    /// Counts a sequence only as far as needed to tell its <see cref="CountType"/>.
    /// </summary>
    internal static class CountTypeExtensions
    {
        public static CountType GetCountType<T>(this IEnumerable<T> sequence)
        {
            if (sequence == null)
                throw new ArgumentNullException(nameof(sequence));

            using (var enumerator = sequence.GetEnumerator())
            {
                if (!enumerator.MoveNext())
                    return CountType.Zero;
                return enumerator.MoveNext() ? CountType.Many : CountType.One;
            }
        }
    }
}
