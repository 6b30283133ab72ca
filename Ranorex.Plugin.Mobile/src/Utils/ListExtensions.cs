/*
 * Sorts a list stably: each item is paired with its original index, the pairs are sorted with a
 * comparer that falls back to the index on ties, and the values are copied into a new list,
 * leaving the source list unchanged.
 */
using System.Collections.Generic;

namespace Ranorex.Plugin.Mobile.Utils
{
    internal static class ListExtensions
    {
        public static List<T> StableSort<T>(this List<T> source, IComparer<T> comparer)
        {
            // List.Sort alone is not stable, so the index pairing is what keeps equal items in
            // their original order.
            List<KeyValuePair<int, T>>
                  pairList = new List<KeyValuePair<int, T>>(source.Count);

            for (int i = 0; i < source.Count; i++)
            {
                pairList.Add(new KeyValuePair<int, T>(i, source[i]));
            }

            pairList.Sort(new StableComparer<T>(comparer));

            List<T> sortedList = new List<T>(pairList.Count);
            foreach (var pair in pairList)
            {
                sortedList.Add(pair.Value);
            }

            return sortedList;
        }

        private class StableComparer<T> : IComparer<KeyValuePair<int, T>>
        {
            private readonly IComparer<T> baseComparer;

            public StableComparer(IComparer<T> baseComparer)
            {
                this.baseComparer = baseComparer;
            }

            public int Compare(KeyValuePair<int, T> x, KeyValuePair<int, T> y)
            {
                int result = baseComparer.Compare(x.Value, y.Value);
                if (result == 0)
                {
                    // Example: if items at index 0 and index 2 compare equal, 0 before 2 keeps the
                    // first one ahead.
                    return x.Key.CompareTo(y.Key);
                }

                return result;
            }
        }
    }
}
