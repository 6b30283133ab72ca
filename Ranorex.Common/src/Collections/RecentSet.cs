/*
 * Most-recent-first list with a fixed capacity. Add moves an item already present to the front,
 * or, when the list is full, drops the last and least recent item before inserting at the front.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Collections
{
    /// <summary>
    /// Ordered set containing only a limited number of recent items used for instance for MRU lists.
    /// </summary>
    public sealed class RecentSet<T> : IEnumerable<T>
    {
        private readonly List<T> store;
        private readonly int size;

        public RecentSet(int size)
            : this(size, Enumerable.Empty<T>())
        {
        }

        public RecentSet(int size, IEnumerable<T> items)
        {
            items.CheckNotNull(nameof(items));

            store = new List<T>(size);
            this.size = size;
            var count = 0;
            // Items are replayed in reverse so the first of items ends up at the front as the most
            // recent one.
            foreach (var item in items.Reverse())
            {
                if (count >= size) break;
                Add(item);
            }
        }

        public void Add(T item)
        {
            // IndexOf uses the default equality of T; e.g. with size 3 holding c, b, a, adding b
            // gives b, c, a.
            var index = store.IndexOf(item);
            if (index >= 0)
            {
                store.RemoveAt(index);
            }
            else if (store.Count >= size)
            {
                store.RemoveAt(store.Count - 1);
            }

            store.Insert(0, item);
        }

        #region IEnumerable<T> implementation

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return store.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return store.GetEnumerator();
        }

        #endregion
    }
}
