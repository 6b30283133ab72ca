/*
 * Appends every item of a sequence to a collection, with one Add call per item in enumeration
 * order.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Plugin.Wpf.Core.Common
{
    internal static class CollectionExtensions
    {
        public static void AddAll<T>( this ICollection<T> collection , IEnumerable<T> items )
        {
            // Both arguments are checked before enumeration starts, so a null argument adds
            // nothing; if Add throws partway, the items added before it stay in the collection.
            if ( collection == null )
            {
                throw new ArgumentNullException( "collection" );
            }
            
            if ( items == null )
            {
                throw new ArgumentNullException( "items" );
            }
            
            foreach ( var item in items )
            {
                collection.Add( item );
            }
        }
    }
}
