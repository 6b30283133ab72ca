/*
 * Keeps key-value pairs in two structures at once: a list that fixes their order, and a hash
 * dictionary that answers key lookups. Every member that changes the contents updates both. Lookup
 * by key goes to the dictionary. Position, enumeration, copying and the Keys and Values views come
 * from the list. Finding the position of a key is a linear scan of the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ranorex.Core
{
    /// <summary>
    /// A dictionary that keeps its entries in insertion order and gives access to them by index.
    /// </summary>
    [Serializable]
    public class IndexedDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IList<KeyValuePair<TKey, TValue>>
    {
        private readonly List<KeyValuePair<TKey, TValue>> list = new List<KeyValuePair<TKey, TValue>>();
        private readonly Dictionary<TKey, TValue> dict;

        public IndexedDictionary()
        {
            dict = new Dictionary<TKey, TValue>();
        }

        public IndexedDictionary(IEqualityComparer<TKey> comparer)
        {
            dict = new Dictionary<TKey, TValue>(comparer);
        }

        public int Count
        {
            get { return list.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public KeyValuePair<TKey, TValue> this[int index]
        {
            get { return list[index]; }
            // The old key leaves the lookup before the new pair is added, so writing a pair whose
            // key matches the slot it replaces succeeds.
            set
            {
                dict.Remove(list[index].Key);
                dict.Add(value.Key, value.Value);
                list[index] = value;
            }
        }

        public TValue this[TKey key]
        {
            get { return dict[key]; }
            // An existing key keeps its position and only its value changes; an unknown key is
            // appended at the end, as Add would do.
            set
            {
                if (dict.ContainsKey(key))
                    list[IndexOfKey(key)] = new KeyValuePair<TKey, TValue>(key, value);
                else
                    list.Add(new KeyValuePair<TKey, TValue>(key, value));
                dict[key] = value;
            }
        }

        public ICollection<TKey> Keys
        {
            // ConvertAll builds a new list on each call, so the result is a copy in insertion
            // order and changing it leaves the dictionary untouched.
            get { return list.ConvertAll(p => p.Key); }
        }

        public ICollection<TValue> Values
        {
            get { return list.ConvertAll(p => p.Value); }
        }

        public void Add(TKey key, TValue value)
        {
            // The dictionary is written first so that a duplicate key throws before the list gains
            // an entry; Insert keeps the same order.
            dict.Add(key, value);
            list.Add(new KeyValuePair<TKey, TValue>(key, value));
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }

        public void Insert(int index, TKey key, TValue value)
        {
            dict.Add(key, value);
            list.Insert(index, new KeyValuePair<TKey, TValue>(key, value));
        }

        void IList<KeyValuePair<TKey, TValue>>.Insert(int index, KeyValuePair<TKey, TValue> item)
        {
            Insert(index, item.Key, item.Value);
        }

        public int IndexOf(KeyValuePair<TKey, TValue> item)
        {
            return list.IndexOf(item);
        }

        public int IndexOf(TKey key)
        {
            return IndexOfKey(key);
        }

        /// <summary>
        /// Uses the dictionary's comparer so that position lookup treats keys as equal exactly as
        /// ContainsKey does; with a case-insensitive comparer, "A" finds the entry stored as "a".
        /// Returns -1 when the key is absent.
        /// </summary>
        public int IndexOfKey(TKey key)
        {
            var comparer = dict.Comparer;
            return list.FindIndex(p => comparer.Equals(p.Key, key));
        }

        public bool ContainsKey(TKey key)
        {
            return dict.ContainsKey(key);
        }

        /// <summary>
        /// Compares whole pairs by KeyValuePair's own equality, not by the comparer, so under a
        /// case-insensitive comparer ("A", 1) does not match a stored ("a", 1).
        /// </summary>
        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            return list.Contains(item);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return dict.TryGetValue(key, out value);
        }

        public bool Remove(TKey key)
        {
            int index;
            return Remove(key, out index);
        }

        public bool Remove(TKey key, out int index)
        {
            // The index is -1 when the key is absent, and then nothing is removed.
            index = IndexOfKey(key);
            if (index < 0)
                return false;
            RemoveAt(index);
            return true;
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            var index = list.IndexOf(item);
            if (index < 0)
                return false;
            RemoveAt(index);
            return true;
        }

        public void RemoveAt(int index)
        {
            dict.Remove(list[index].Key);
            list.RemoveAt(index);
        }

        public void Clear()
        {
            dict.Clear();
            list.Clear();
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            list.CopyTo(array, arrayIndex);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
