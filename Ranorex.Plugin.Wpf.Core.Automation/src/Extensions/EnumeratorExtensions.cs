/*
 * Adapts a live enumerator for foreach and LINQ, and reads single elements from it one step at a
 * time.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ranorex.Plugin.Wpf.Core.Extensions
{
    internal static class EnumeratorExtensions
    {
        private sealed class EnumeratorWrapper<T> : IEnumerable<T>
        {
            public EnumeratorWrapper( IEnumerator<T> enumerator )
            {
                this.enumerator = enumerator;
            }

            /// <summary>
            /// Every call returns the same enumerator, so the sequence can be walked only once. A
            /// second walk reuses it already advanced, and possibly disposed, because foreach
            /// disposes the enumerator when the loop ends.
            /// </summary>
            public IEnumerator<T> GetEnumerator()
            {
                return enumerator;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            private readonly IEnumerator<T> enumerator;
        }

        public static IEnumerable<T> ToEnumerable<T>( this IEnumerator<T> enumerator )
        {
            if ( enumerator == null )
            {
                throw new ArgumentNullException( "enumerator" );
            }
            
            return new EnumeratorWrapper<T>( enumerator );
        }
        
        public static TValue NextOrDefault<TValue>( this IEnumerator<TValue> enumeration )
        {
            if ( enumeration == null )
            {
                throw new ArgumentNullException( "enumeration" );
            }
            
            if ( enumeration.MoveNext() )
            {
                return enumeration.Current;
            }
            
            // An exhausted enumerator and a default element look the same: for ints, a stream
            // whose next element is 0 and an empty stream both give 0.
            return default( TValue );
        }
    }
}
