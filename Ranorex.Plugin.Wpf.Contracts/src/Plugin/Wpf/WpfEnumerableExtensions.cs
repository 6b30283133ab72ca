/*
 * Sequence helpers that replay-cache a lazy sequence, remove duplicates by key, pick the item with
 * the largest or smallest key, drop nulls, count with an early stop, order by a key that also sees
 * each position, and build a set. Cached, DistinctBy, the Choose overloads, OrderByWeight,
 * SkipValue and ToNullables are deferred and read no items until enumerated. The others read the
 * input when called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Ranorex.Plugin.Wpf.EnumerableExtensions;

namespace Ranorex.Plugin.Wpf
{
    internal static class WpfEnumerableExtensions
    {
        public static IEnumerable<T> Cached<T>(this IEnumerable<T> enumerable)
        {
            if (enumerable == null)
            {
                throw new ArgumentNullException(nameof(enumerable));
            }

            // The null check fires at call time because only CachedImpl is an iterator. The one
            // enumerator made here is shared by every enumeration of the result.
            return CachedImpl(enumerable.GetEnumerator(), new List<T>());
        }

        public static IEnumerable<TValue> DistinctBy<TValue, TKey>(this IEnumerable<TValue> stream, Func<TValue, TKey> keySelector)
        {
            return stream.Distinct(KeyEqualityComparer.Create(keySelector));
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> self)
        {
            // Any reads at most one element, so an endless sequence is fine here.
            return self == null || !self.Any();
        }

        public static TValue MaxByOrDefault<TValue, TMax>(this IEnumerable<TValue> stream, Func<TValue, TMax> selector)
        {
            stream.CheckNotNull(nameof(stream));
            selector.CheckNotNull(nameof(selector));

            var maxComparer = Comparer<TMax>.Default;
            var found = false;
            var maxItem = default(TValue);
            var maxValue = default(TMax);

            foreach (var element in stream)
            {
                var newKey = selector(element);
                // Replaces the best item when nothing is held yet, when the held key is null, or
                // when the new key is non-null and strictly greater. Keys 3, null, 5, 5 pick the
                // first item keyed 5, because null never displaces a value and ties keep the
                // earlier item. An empty input returns default(TValue).
                if (!found || maxValue == null || (newKey != null && maxComparer.Compare(maxValue, newKey) < 0))
                {
                    maxValue = newKey;
                    maxItem = element;
                    found = true;
                }
            }

            return maxItem;
        }

        public static TValue MinByOrDefault<TValue, TMax>(this IEnumerable<TValue> stream, Func<TValue, TMax> selector)
        {
            stream.CheckNotNull(nameof(stream));
            selector.CheckNotNull(nameof(selector));

            var minComparer = Comparer<TMax>.Default;
            var found = false;
            var maxItem = default(TValue);
            var maxValue = default(TMax);

            foreach (var element in stream)
            {
                var newKey = selector(element);
                // Same rules as MaxByOrDefault with the comparison reversed, so maxItem and
                // maxValue hold the smallest key found so far.
                if (!found || maxValue == null || (newKey != null && minComparer.Compare(maxValue, newKey) > 0))
                {
                    maxValue = newKey;
                    maxItem = element;
                    found = true;
                }
            }

            return maxItem;
        }

        public static IEnumerable<T> CheckNotEmpty<T>(this IEnumerable<T> nonEmptyEnumerable, string variableName)
        {
            nonEmptyEnumerable.CheckNotNull(variableName);
            // Count walks the whole sequence unless it is a collection. The same object is
            // returned, so a lazy source runs again when the caller enumerates it.
            if (nonEmptyEnumerable.Count() <= 0)
            {
                throw new ArgumentException("Sequence is empty");
            }

            return nonEmptyEnumerable;
        }

        public static IEnumerable<T> Choose<T>(this IEnumerable<T> stream) where T : class
        {
            return stream.Where(x => x != null);
        }

        public static IEnumerable<T> Choose<T>(this IEnumerable<Nullable<T>> stream) where T : struct
        {
            return stream.Where(x => x.HasValue).Select(x => x.Value);
        }

        public static IEnumerable<TRes> Choose<TSource, TRes>(this IEnumerable<TSource> stream, Func<TSource, TRes> projection) where TRes : class
        {
            // The projection runs on every item before nulls are dropped.
            return stream.Select(projection).Where(x => x != null);
        }

        public static IEnumerable<TRes> Choose<TSource, TRes>(this IEnumerable<TSource> stream, Func<TSource, Nullable<TRes>> projection) where TRes : struct
        {
            return stream.Select(projection).Where(x => x.HasValue).Select(x => x.Value);
        }

        public static CountType GetCountType<T>(this IEnumerable<T> enumerable)
        {
            if (enumerable == null)
            {
                throw new ArgumentNullException(nameof(enumerable));
            }

            var count = 0;

            foreach (var item in enumerable)
            {
                count++;
                // Stops at the second element, since Many needs no exact count. Example: [a] gives
                // One, and [a, b, c] leaves the loop at count 2 and gives Many.
                if (count > 1) break;
            }

            switch (count)
            {
                case 1:
                    return CountType.One;

                case 0:
                    return CountType.None;
            }

            return CountType.Many;
        }

        public static IEnumerable<TValue> OrderByWeight<TValue, TKey>(
            this IEnumerable<TValue> stream, Func<TValue, int, TKey> keySelector)
        {
            // The key selector gets each item with its original zero-based position. OrderBy is
            // stable, so equal keys keep input order. Example: x, y, z with keys 1, 0, 1 come out
            // as y, x, z.
            return stream.Select((x, i) => new { Item = x, Index = i })
                         .OrderBy(t => keySelector(t.Item, t.Index))
                         .Select(x => x.Item);
        }

        public static IEnumerable<T> SkipValue<T>(this IEnumerable<T> value, T element)
        {
            foreach (var i in value)
            {
                // Every element equal to element by the default comparer is dropped, not just the
                // first.
                if (!EqualityComparer<T>.Default.Equals(i, element))
                {
                    yield return i;
                }
            }
        }

        public static IEnumerable<Nullable<TValue>> ToNullables<TValue>(this IEnumerable<TValue> sequence) where TValue : struct
        {
            foreach (var t in sequence)
            {
                yield return t;
            }
        }

        public static HashSet<T> ToSet<T>(this IEnumerable<T> value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            var result = new HashSet<T>();

            foreach (var item in value)
            {
                // Duplicates under the default comparer collapse to the first one added.
                result.Add(item);
            }

            return result;
        }

        /// <summary>
        /// Each enumeration keeps its own pos while sharing buffer and source. Example: a first
        /// pass that stops after two items leaves two buffered. A second pass replays those two
        /// from the buffer, then pulls the third from source.
        /// </summary>
        private static IEnumerable<T> CachedImpl<T>(IEnumerator<T> source, List<T> buffer)
        {
            int pos = 0;
            for (; ; )
            {
                if (pos == buffer.Count)
                {
                    if (source.MoveNext())
                    {
                        buffer.Add(source.Current);
                    }
                    else
                    {
                        yield break;
                    }
                }

                yield return buffer[pos++];
            }
        }
    }
}
