/*
 * Bounds a dictionary by evicting entries when a new key is set through the indexer and the cache
 * is full. The order list records keys in first-insertion order. MakeRoom first drops every entry
 * the optional predicate accepts, then removes the oldest keys until there is room.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Core
{
    /// <summary>
    /// A dictionary of limited size. When an entry is added to a full cache, the entries that the
    /// removal predicate accepts are dropped first, then the oldest entries.
    /// </summary>
    public sealed class Cache<TKey, TValue> : Dictionary<TKey, TValue>
    {
        readonly int capacity;
        readonly Func<KeyValuePair<TKey, TValue>, bool> canBeRemoved;
        readonly LinkedList<TKey> order = new LinkedList<TKey>();

        public Cache(int capacity)
            : this(capacity, null)
        {
        }

        public Cache(int capacity, Func<KeyValuePair<TKey, TValue>, bool> canBeRemoved)
        {
            this.capacity = capacity;
            this.canBeRemoved = canBeRemoved;
        }

        public new TValue this[TKey key]
        {
            get { return base[key]; }
            set
            {
                if (!ContainsKey(key))
                {
                    // Overwriting an existing key never evicts; only a new key at Count >=
                    // capacity calls MakeRoom. E.g. capacity 2 holding a, b with no predicate:
                    // setting c drops a, leaving b, c.
                    if (Count >= capacity)
                        MakeRoom();
                    order.AddLast(key);
                }
                base[key] = value;
            }
        }

        void MakeRoom()
        {
            if (canBeRemoved != null)
            {
                foreach (var entry in this.Where(canBeRemoved).ToList())
                {
                    Remove(entry.Key);
                    order.Remove(entry.Key);
                }
            }
            // The order.Count check ends the loop when nothing is left to remove, e.g. at capacity
            // 0, so the new key is still added.
            while (Count >= capacity && order.Count > 0)
            {
                Remove(order.First.Value);
                order.RemoveFirst();
            }
        }
    }
}
