/*
 * Looks up a key and returns its value, or null when the key is absent, because TValue is
 * restricted to reference types.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Plugin.Wpf.Core.Extensions
{
    internal static class DictionaryExtensions
    {
        public static TValue TryGet<TKey, TValue>( this IDictionary<TKey, TValue> self, TKey key )
            where TValue : class
        {
            if ( self == null )
            {
                throw new ArgumentNullException( "self" );
            }
            
            TValue result;
            self.TryGetValue( key, out result );
            return result;
        }
    }
}
