using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Libs
{
    /// <summary>
    /// A collection whose operations are synchronized by the given lock object; enumerating works on a snapshot,
    /// so other threads may change the collection meanwhile.
    /// </summary>
    internal sealed class RxSyncCollection<T> : ICollection<T>
    {
        private readonly ICollection<T> collection;
        private readonly object syncRoot;

        public RxSyncCollection(ICollection<T> collection, object syncRoot)
        {
            this.collection = collection;
            this.syncRoot = syncRoot ?? new object();
        }

        public int Count
        {
            get { lock (syncRoot) return collection.Count; }
        }

        public bool IsReadOnly
        {
            get { return collection.IsReadOnly; }
        }

        public void Add(T item)
        {
            lock (syncRoot) collection.Add(item);
        }

        public void Clear()
        {
            lock (syncRoot) collection.Clear();
        }

        public bool Contains(T item)
        {
            lock (syncRoot) return collection.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            lock (syncRoot) collection.CopyTo(array, arrayIndex);
        }

        public bool Remove(T item)
        {
            lock (syncRoot) return collection.Remove(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            List<T> snapshot;
            lock (syncRoot) snapshot = collection.ToList();
            return snapshot.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
