using System;
using System.Collections.Generic;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    /// <summary>
    /// Comparers that compare items by a key taken from each item.
    /// </summary>
    internal static class KeyComparer
    {
        public static IComparer<T> Create<T, TKey>(Func<T, TKey> getKey, IComparer<TKey> keyComparer = null)
        {
            if (getKey == null) throw new ArgumentNullException("getKey");
            var comparer = keyComparer ?? Comparer<TKey>.Default;
            return Comparer<T>.Create((x, y) => comparer.Compare(getKey(x), getKey(y)));
        }
    }
}
