/*
 * Compares items by a key taken from each one, so Distinct, HashSet and dictionaries treat items
 * with equal keys as the same item. The static Create infers both type arguments from the
 * selector, and the one-argument constructor falls back to the key type's default comparer.
 */
using System;
using System.Collections.Generic;
using Ranorex.Plugin.Wpf;

namespace Ranorex.Plugin.Wpf
{
    internal static class KeyEqualityComparer
    {
        public static KeyEqualityComparer<T, TKey> Create<T, TKey>(Func<T, TKey> keySelector)
        {
            return new KeyEqualityComparer<T, TKey>(keySelector);
        }
    }

    internal sealed class KeyEqualityComparer<T, TKey> : IEqualityComparer<T>
    {
        public KeyEqualityComparer(Func<T, TKey> keyExtractor)
            : this(keyExtractor, EqualityComparer<TKey>.Default) { }

        public KeyEqualityComparer(Func<T, TKey> keyExtractor, IEqualityComparer<TKey> equalityComparer)
        {
            this.equalityComparer = equalityComparer.CheckNotNull(nameof(equalityComparer));
            this.keyExtractor = keyExtractor.CheckNotNull(nameof(keyExtractor));
        }

        /// <summary>
        /// The selector runs on both items for every comparison.
        /// </summary>
        public bool Equals(T x, T y)
        {
            return equalityComparer.Equals(keyExtractor(x), keyExtractor(y));
        }

        /// <summary>
        /// Hashing only the key keeps GetHashCode consistent with Equals.
        /// </summary>
        public int GetHashCode(T obj)
        {
            return equalityComparer.GetHashCode(keyExtractor(obj));
        }

        private readonly IEqualityComparer<TKey> equalityComparer;
        private readonly Func<T, TKey> keyExtractor;
    }
}
