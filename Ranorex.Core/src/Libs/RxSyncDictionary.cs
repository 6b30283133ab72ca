/*
 * Wraps a Dictionary so that each single operation runs under one private lock and can be called
 * from several threads. Keys, Values and enumeration copy the content under the lock and hand out
 * the copy, so callers iterate without holding the lock and do not see later changes. The lock
 * object is private, so a sequence such as ContainsKey then Add is not atomic: another thread may
 * change the dictionary between the two calls.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Libs
{
    /// <summary>
    /// A dictionary whose operations are synchronized by a lock; enumerating works on a snapshot,
    /// so other threads may change the dictionary meanwhile.
    /// </summary>
    internal sealed class RxSyncDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> dictionary;
        private readonly object syncRoot = new object();

        public RxSyncDictionary()
        {
            dictionary = new Dictionary<TKey, TValue>();
        }

        /// <summary>
        /// The comparer decides key equality; with StringComparer.OrdinalIgnoreCase, for example,
        /// "A" and "a" are one key.
        /// </summary>
        public RxSyncDictionary(IEqualityComparer<TKey> comparer)
        {
            dictionary = new Dictionary<TKey, TValue>(comparer);
        }

        public TValue this[TKey key]
        {
            // A missing key throws KeyNotFoundException; TryGetValue does the check and the read
            // under one lock.
            get { lock (syncRoot) return dictionary[key]; }
            set { lock (syncRoot) dictionary[key] = value; }
        }

        public ICollection<TKey> Keys
        {
            get { lock (syncRoot) return dictionary.Keys.ToList(); }
        }

        public ICollection<TValue> Values
        {
            get { lock (syncRoot) return dictionary.Values.ToList(); }
        }

        public int Count
        {
            get { lock (syncRoot) return dictionary.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Add(TKey key, TValue value)
        {
            lock (syncRoot) dictionary.Add(key, value);
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            // Dictionary implements the pair-based members only explicitly, hence the cast;
            // Contains and Remove of a pair also compare the value, using the default equality
            // comparer.
            lock (syncRoot) ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Add(item);
        }

        public void Clear()
        {
            lock (syncRoot) dictionary.Clear();
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            lock (syncRoot) return ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Contains(item);
        }

        public bool ContainsKey(TKey key)
        {
            lock (syncRoot) return dictionary.ContainsKey(key);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            lock (syncRoot) ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).CopyTo(array, arrayIndex);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            List<KeyValuePair<TKey, TValue>> snapshot;
            // Only the copy is taken under the lock, and the enumerator is returned after the lock
            // is released, so a loop over it may change the dictionary without deadlock or
            // breaking the loop.
            lock (syncRoot) snapshot = dictionary.ToList();
            return snapshot.GetEnumerator();
        }

        public bool Remove(TKey key)
        {
            lock (syncRoot) return dictionary.Remove(key);
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            lock (syncRoot) return ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Remove(item);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            lock (syncRoot) return dictionary.TryGetValue(key, out value);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
