using System;
using System.Collections.Generic;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Data
{
    /// <summary>
    /// Two items are equal when their extracted keys are equal.
    /// </summary>
    public sealed class KeyEqualityComparer<T, TKey> : IEqualityComparer<T>
    {
        private readonly IEqualityComparer<TKey> equalityComparer;
        private readonly Func<T, TKey> keyExtractor;

        public KeyEqualityComparer(Func<T, TKey> keyExtractor)
            : this(keyExtractor, EqualityComparer<TKey>.Default)
        {
        }

        public KeyEqualityComparer(Func<T, TKey> keyExtractor, IEqualityComparer<TKey> equalityComparer)
        {
            this.keyExtractor = keyExtractor.CheckNotNull(nameof(keyExtractor));
            this.equalityComparer = equalityComparer.CheckNotNull(nameof(equalityComparer));
        }

        public bool Equals(T x, T y)
        {
            return equalityComparer.Equals(keyExtractor(x), keyExtractor(y));
        }

        public int GetHashCode(T obj)
        {
            return equalityComparer.GetHashCode(keyExtractor(obj));
        }
    }

    /// <summary>
    /// Lets the key type be inferred from the key selector.
    /// </summary>
    public static class KeyEqualityComparer<T>
    {
        public static KeyEqualityComparer<T, TKey> Create<TKey>(Func<T, TKey> keySelector)
        {
            return new KeyEqualityComparer<T, TKey>(keySelector);
        }
    }

    /// <summary>
    /// Lets both type arguments be inferred from the key selector.
    /// </summary>
    public static class KeyEqualityComparer
    {
        public static KeyEqualityComparer<T, TKey> Create<T, TKey>(Func<T, TKey> keySelector)
        {
            return new KeyEqualityComparer<T, TKey>(keySelector);
        }
    }
}
