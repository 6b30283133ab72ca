using System;
using System.Collections;
using System.Collections.Generic;

namespace Ranorex.Common.Extensions
{
    /// <summary>
    /// Extension methods for the <see cref="ISet{T}"/> interface.
    /// </summary>
    public static class SetExtensions
    {
        /// <summary>
        /// Adds the specified items to the set. If an item is already in
        /// the set, additional insertions of that item are ignored.
        /// </summary>
        /// <typeparam name="T">The type of the items.</typeparam>
        /// <param name="set">The set.</param>
        /// <param name="items">The items.</param>
        /// <returns>
        ///   The number of items that were actually added.
        /// </returns> 
        public static int AddAll<T>(this ISet<T> set, IEnumerable<T> items)
        {
            if (set == null) throw new ArgumentNullException("set");
            if (items == null) throw new ArgumentNullException("items");
            var added = 0;
            foreach (var item in items)
            {
                // Only insertions the set reports as new are counted. Adding {1, 1, 2} to {2}
                // returns 1.
                if (set.Add(item)) added++;
            }
            return added;
        }
    }
}
