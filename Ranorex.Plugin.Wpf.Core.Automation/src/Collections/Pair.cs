/*
 * Builds a KeyValuePair, with both type arguments inferred from the key and the value.
 */
using System.Collections.Generic;

namespace Ranorex.Plugin.Wpf.Core.Collections
{
    internal static class Pair
    {
        public static KeyValuePair<TKey, TValue> From<TKey, TValue>( TKey key, TValue value )
        {
            return new KeyValuePair<TKey, TValue>( key, value );
        }
    }
}
