/*
 * Set that keeps items in insertion order by pairing a linked list, which holds the order, with a
 * dictionary from each item to its list node, which answers membership and finds the node to
 * unlink on removal without scanning. Add, Insert and Remove update both structures together, so
 * Count taken from the dictionary matches the list length. Enumeration and CopyTo read the list.
 * The comparer given at construction decides which items count as duplicates, and a duplicate is
 * ignored and reported by a false return.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Collections
{
    /// <summary>
    ///     Ordered set using a doubly-linked list. Supports insertion at arbitrary indices.
    /// </summary>
    /// <typeparam name="T">List type.</typeparam>
    /// <remarks>
    ///     Based on http://stackoverflow.com/a/17853695.
    /// </remarks>
    public sealed class OrderedSet<T> : ICollection<T>
    {
        readonly IDictionary<T, LinkedListNode<T>> dict;
        readonly LinkedList<T> list;

        public OrderedSet()
            : this(EqualityComparer<T>.Default)
        {
        }

        public OrderedSet(IEqualityComparer<T> comparer)
            : this(Enumerable.Empty<T>(), comparer)
        {
        }

        public OrderedSet(IEnumerable<T> collection)
            : this(collection.CheckNotNull(nameof(collection)), EqualityComparer<T>.Default)
        {
        }

        /// <summary>
        /// Items go through Add, so only the first occurrence of a duplicate is kept, e.g. a, b, a
        /// gives a, b.
        /// </summary>
        public OrderedSet(IEnumerable<T> collection, IEqualityComparer<T> comparer)
        {
            dict = new Dictionary<T, LinkedListNode<T>>(comparer);
            list = new LinkedList<T>();

            foreach (var item in collection)
                Add(item);
        }

        #region ICollection<T> implementation

        void ICollection<T>.Add(T item)
        {
            Add(item);
        }

        #endregion

        public int Count => dict.Count;

        public bool IsReadOnly => dict.IsReadOnly;

        public bool Add(T item)
        {
            if (dict.ContainsKey(item))
                return false;

            var node = list.AddLast(item);
            dict.Add(item, node);
            return true;
        }

        /// <summary>
        /// Index may range from 0 to Count inclusive. An item already present returns false and is
        /// not moved.
        /// </summary>
        public bool Insert(int index, T item)
        {
            if (dict.ContainsKey(item))
                return false;

            LinkedListNode<T> node;
            if (index == 0)
                node = list.AddFirst(item);
            else if (index == list.Count)
            {
                node = list.AddLast(item);
            }
            else if (index > 0 && index <= list.Count)
            {
                // Walks to the node at index - 1 and adds after it, e.g. index 2 in a, b, c stops
                // at b and gives a, b, x, c; the cost is linear in index.
                var current = list.First;
                for (var i = 0; i < index - 1; i++)
                    current = current.Next;

                node = list.AddAfter(current, item);
            }
            else
            {
                // Negative indices and indices past Count end here.
                throw new ArgumentOutOfRangeException(nameof(index),
                    string.Format(Localization.OutOfBounds3A, index, 0, list.Count));
            }

            dict.Add(item, node);
            return true;
        }

        public void Clear()
        {
            list.Clear();
            dict.Clear();
        }

        public bool Remove(T item)
        {
            if (!dict.TryGetValue(item, out var node))
                return false;

            dict.Remove(item);
            list.Remove(node);
            return true;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public bool Contains(T item)
        {
            return dict.ContainsKey(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            list.CopyTo(array, arrayIndex);
        }
    }
}
