using System.Collections.Generic;

namespace Ranorex.Common.Collections
{
    /// <summary>
    /// Builds <see cref="KeyValuePair{TKey,TValue}"/>s with the types inferred.
    /// </summary>
    public static class KeyValuePair
    {
        public static KeyValuePair<TKey, TValue> From<TKey, TValue>(TKey key, TValue value)
        {
            return new KeyValuePair<TKey, TValue>(key, value);
        }
    }
}
