using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Libs
{
    /// <summary>
    /// A collection whose every access locks the given sync root, so that the module maps
    /// filled by the background parser can be read from the UI thread.
    /// </summary>
    internal sealed class RxSyncCollection<T> : ICollection<T>
    {
        private readonly ICollection<T> inner;
        private readonly object syncRoot;

        public RxSyncCollection(ICollection<T> inner, object syncRoot)
        {
            this.inner = inner;
            this.syncRoot = syncRoot;
        }

        public int Count
        {
            get { lock (syncRoot) return inner.Count; }
        }

        public bool IsReadOnly
        {
            get { return inner.IsReadOnly; }
        }

        public void Add(T item)
        {
            lock (syncRoot) inner.Add(item);
        }

        public void Clear()
        {
            lock (syncRoot) inner.Clear();
        }

        public bool Contains(T item)
        {
            lock (syncRoot) return inner.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            lock (syncRoot) inner.CopyTo(array, arrayIndex);
        }

        public bool Remove(T item)
        {
            lock (syncRoot) return inner.Remove(item);
        }

        /// <summary>Enumerates a copy taken under the lock.</summary>
        public IEnumerator<T> GetEnumerator()
        {
            lock (syncRoot) return inner.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
