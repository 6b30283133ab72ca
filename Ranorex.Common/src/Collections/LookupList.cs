using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;

namespace Ranorex.Common.Collections
{
    public sealed class LookupList<TItem, TKey> : IEnumerable<TItem>
    {
        private readonly List<TItem> allItems = new List<TItem>();
        private readonly Dictionary<TKey, TItem> lookup = new Dictionary<TKey, TItem>();

        /// <summary>
        /// Return the item for the given key, if existing. Otherwise find the item matching the predicate, assign it to the key and return it.
        /// If no item matching the predicate has been found, an empty <see cref="Opt"/> is returned.
        /// </summary>
        /// <param name="key">The key to look up in the internal dictionary</param>
        /// <param name="predicate">Predicate to test items for if a certain item qualifies.</param>
        /// <returns>An option of an item from the collection</returns>
        public Opt<TItem> GetItem(TKey key, Func<TItem, bool> predicate)
        {
            // A cached key returns its earlier item without running the predicate again. Callers
            // must use the same predicate for the same key.
            if (lookup.TryGetValue(key, out var found)) return found.ToOpt();

            for (var i = 0; i < allItems.Count; i++)
            {
                var item = allItems[i];
                // Only the first item in list order that matches is cached. A miss caches nothing,
                // so the next call for that key scans again.
                if (!predicate(item)) continue;

                lookup[key] = item;
                return item.ToOpt();
            }

            return Opt<TItem>.None;
        }

        /// <summary>
        /// Insert item to the collection at a given index. Default is 0 (front of the collection).
        /// </summary>
        /// <param name="item">Item to add</param>
        /// <param name="index">Index at which the item should be inserted</param>
        public void Insert(TItem item, int index = 0)
        {
            // The cache is dropped on every insert because the new item may now be the first match
            // for a cached key.
            lookup.Clear();
            allItems.Insert(index, item);
        }

        /// <summary>
        /// Add item to the collection
        /// </summary>
        /// <param name="item">Item to add</param>
        public void Add(TItem item)
        {
            // The cache is dropped here too, so a key that found nothing before can find the added
            // item.
            lookup.Clear();
            allItems.Add(item);
        }

        #region IEnumerable implementation

        /// <summary>
        /// Enumerates the backing list in insertion and index order. The key cache plays no part
        /// here, so it never affects iteration order.
        /// </summary>
        public IEnumerator<TItem> GetEnumerator()
        {
            return allItems.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return allItems.GetEnumerator();
        }

        #endregion
    }
}
