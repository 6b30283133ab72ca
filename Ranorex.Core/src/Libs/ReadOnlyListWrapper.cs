/*
 * Exposes a list through IList and IReadOnlyList while blocking every change through this object.
 * Reads, index lookups and enumeration go to the wrapped list, so its later changes show through.
 * Insert, RemoveAt, Add, Clear and Remove are explicit interface members, visible only through an
 * IList or ICollection reference. The indexer setter is public and, like the others, throws
 * NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ranorex.Libs
{
    /// <summary>
    /// A read-only view on a list; changes of the wrapped list show through.
    /// </summary>
    [Serializable]
    internal class ReadOnlyListWrapper<T> : IList<T>, IReadOnlyList<T>
    {
        private readonly IList<T> list;

        public ReadOnlyListWrapper(IList<T> list)
        {
            // A null list is refused here, so the other members use the field without checks.
            this.list = list ?? throw new ArgumentNullException(nameof(list));
        }

        public T this[int index]
        {
            get { return list[index]; }
            set { throw ReadOnly(); }
        }

        public int Count
        {
            get { return list.Count; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public int IndexOf(T item)
        {
            return list.IndexOf(item);
        }

        public bool Contains(T item)
        {
            return list.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            list.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        void IList<T>.Insert(int index, T item)
        {
            throw ReadOnly();
        }

        void IList<T>.RemoveAt(int index)
        {
            throw ReadOnly();
        }

        void ICollection<T>.Add(T item)
        {
            throw ReadOnly();
        }

        void ICollection<T>.Clear()
        {
            throw ReadOnly();
        }

        bool ICollection<T>.Remove(T item)
        {
            throw ReadOnly();
        }

        /// <summary>
        /// Returns the exception so callers write throw ReadOnly(), which also satisfies the
        /// bool-returning Remove.
        /// </summary>
        private static NotSupportedException ReadOnly()
        {
            return new NotSupportedException("The list is read-only.");
        }
    }
}
