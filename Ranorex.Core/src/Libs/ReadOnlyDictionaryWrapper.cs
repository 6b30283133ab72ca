/*
 * Wraps a dictionary behind IDictionary so readers can look up and enumerate it but not change it
 * through this object. Reads pass straight to the wrapped dictionary, so its later changes are
 * visible, while every mutator throws NotSupportedException. The mutators other than the indexer
 * setter are explicit interface members, reachable only through an IDictionary or ICollection
 * reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ranorex.Libs
{
    /// <summary>
    /// A read-only view on a dictionary; changes of the wrapped dictionary show through.
    /// </summary>
    [Serializable]
    internal class ReadOnlyDictionaryWrapper<TKey, TValue> : IDictionary<TKey, TValue>
    {
        private readonly IDictionary<TKey, TValue> dict;

        public ReadOnlyDictionaryWrapper(IDictionary<TKey, TValue> dict)
        {
            this.dict = dict ?? throw new ArgumentNullException(nameof(dict));
        }

        public TValue this[TKey key]
        {
            get { return dict[key]; }
            set { throw ReadOnly(); }
        }

        public ICollection<TKey> Keys
        {
            // Keys and Values are copies taken at the time of the call, so unlike the wrapper
            // itself they do not reflect later changes of the dictionary.
            get { return new ReadOnlyListWrapper<TKey>(new List<TKey>(dict.Keys)); }
        }

        public ICollection<TValue> Values
        {
            get { return new ReadOnlyListWrapper<TValue>(new List<TValue>(dict.Values)); }
        }

        public int Count
        {
            get { return dict.Count; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public bool ContainsKey(TKey key)
        {
            return dict.ContainsKey(key);
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            return dict.Contains(item);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return dict.TryGetValue(key, out value);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            dict.CopyTo(array, arrayIndex);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Enumeration uses the wrapped dictionary's own enumerator, so the reaction to changes
            // made during enumeration depends on that dictionary.
            return dict.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        void IDictionary<TKey, TValue>.Add(TKey key, TValue value)
        {
            throw ReadOnly();
        }

        bool IDictionary<TKey, TValue>.Remove(TKey key)
        {
            throw ReadOnly();
        }

        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
        {
            throw ReadOnly();
        }

        void ICollection<KeyValuePair<TKey, TValue>>.Clear()
        {
            throw ReadOnly();
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            throw ReadOnly();
        }

        /// <summary>
        /// Returns rather than throws the exception, so members with a return value can write throw
        /// ReadOnly() and still compile.
        /// </summary>
        private static NotSupportedException ReadOnly()
        {
            return new NotSupportedException("The dictionary is read-only.");
        }
    }
}
