/*
 * Tracks the value paired with the largest key offered so far; From returns one already seeded
 * with a first pair, and before any Add, HasMax is false and MaxKey and Max hold their defaults.
 */
using System;

namespace Ranorex.Plugin.Wpf.Core.Collections
{
    internal static class Maximizer
    {
        public static Maximizer<TKey, TValue> From<TKey, TValue>( TKey key, TValue value )
            where TKey : IComparable<TKey>
        {
            var result = new Maximizer<TKey, TValue>();
            result.Add( key, value );
            return result;
        }
    }
    
    internal sealed class Maximizer<TKey, TValue> where TKey : IComparable<TKey>
    {
        public bool HasMax { get; private set; }
        
        public TKey MaxKey { get; private set; }
        
        public TValue Max { get; private set; }
        
        public bool Add( TKey key, TValue value )
        {
            // Only a strictly greater key wins. After Add(3, "a"), Add(3, "b") returns false and
            // Max stays "a", while Add(5, "c") replaces both.
            if ( HasMax && MaxKey.CompareTo( key ) >= 0 )
            {
                return false;
            }
            
            MaxKey = key;
            Max = value;
            HasMax = true;
            
            return true;
        }
    }
}
