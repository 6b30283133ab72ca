/*
 * Keeps two dictionaries, one for each direction, that hold the same pairs in mirrored form. Every
 * write goes through TryAdd, TryRemoveByFirst, TryRemoveBySecond or Clear, and each of these
 * changes both dictionaries together. The throwing variants only wrap the Try methods.
 */
namespace Ranorex.Libs.Collections
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// One-to-one mapping looked up from either side; not thread-safe.
    /// </summary>
    internal sealed class BidirectionalMapping<TFirst, TSecond> : IBidirectionalMapping<TFirst, TSecond>
    {
        private readonly Dictionary<TFirst, TSecond> byFirst = new Dictionary<TFirst, TSecond>();
        private readonly Dictionary<TSecond, TFirst> bySecond = new Dictionary<TSecond, TFirst>();

        /// <summary>
        /// The two dictionaries always hold the same number of entries, so either one gives the
        /// pair count.
        /// </summary>
        public int Count => byFirst.Count;

        public void Add(TFirst first, TSecond second)
        {
            if (!TryAdd(first, second))
                throw new ArgumentException("The mapping already contains one of the values.");
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException when the key is unknown.
        /// </summary>
        public TSecond GetByFirst(TFirst first) => byFirst[first];

        public TFirst GetBySecond(TSecond second) => bySecond[second];

        public void RemoveByFirst(TFirst first)
        {
            if (!TryRemoveByFirst(first))
                throw new KeyNotFoundException();
        }

        public void RemoveBySecond(TSecond second)
        {
            if (!TryRemoveBySecond(second))
                throw new KeyNotFoundException();
        }

        public bool TryAdd(TFirst first, TSecond second)
        {
            // Checking both sides first keeps the mapping one-to-one. For example, after adding
            // (1, "a"), adding (2, "a") returns false and leaves both dictionaries unchanged. A
            // null key on either side throws from the dictionary.
            if (byFirst.ContainsKey(first) || bySecond.ContainsKey(second))
                return false;
            byFirst.Add(first, second);
            bySecond.Add(second, first);
            return true;
        }

        public bool TryGetByFirst(TFirst first, out TSecond second) => byFirst.TryGetValue(first, out second);

        public bool TryGetBySecond(TSecond second, out TFirst first) => bySecond.TryGetValue(second, out first);

        public bool TryRemoveByFirst(TFirst first)
        {
            TSecond second;
            // The partner value is read before anything is removed, so its mirrored entry can then
            // be removed from the other dictionary.
            if (!byFirst.TryGetValue(first, out second))
                return false;
            byFirst.Remove(first);
            bySecond.Remove(second);
            return true;
        }

        public bool TryRemoveBySecond(TSecond second)
        {
            TFirst first;
            if (!bySecond.TryGetValue(second, out first))
                return false;
            bySecond.Remove(second);
            byFirst.Remove(first);
            return true;
        }

        public void Clear()
        {
            byFirst.Clear();
            bySecond.Clear();
        }
    }
}
