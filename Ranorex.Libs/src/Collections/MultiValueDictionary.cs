using System;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Libs.Collections
{
    /// <summary>
    ///     A multi-value <see cref="Dictionary{TKey,TValue}" />-like
    ///     collection. Allows multiple values per key.
    /// </summary>
    /// <typeparam name="TKey">The dictionary key type.</typeparam>
    /// <typeparam name="TValue">The dictionary value type.</typeparam>
    internal sealed class MultiValueDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, List<TValue>> store = [];

        /// <summary>
        ///     Gets a collection of keys stored in this instance.
        /// </summary>
        /// <value>All keys stored in this instance.</value>
        public ICollection<TKey> Keys => store.Keys;

        /// <summary>
        ///     Gets a collection of values per key stored in this instance.
        /// </summary>
        /// <value>All value collections stored in this instance per key.</value>
        public IEnumerable<IEnumerable<TValue>> Values
        {
            get
            {
                foreach (var values in store.Values)
                {
                    yield return values.AsReadOnly();
                }
            }
        }

        /// <summary>
        ///     Gets the number of distinct keys stored in this instance.
        /// </summary>
        /// <value>The number of distinct keys in this instance.</value>
        public int Count => store.Count;

        /// <summary>
        ///     Gets or sets the collection of values associated with the
        ///     given key in the current instance.
        /// </summary>
        /// <param name="key">The key for which to get the values.</param>
        /// <returns>
        ///     The values associated with the given key.
        /// </returns>
        public IEnumerable<TValue> this[TKey key]
        {
            get => store[key].AsReadOnly();

            set => store[key] = [.. value];
        }

        /// <summary>
        ///     Determines whether the current instance contains the
        ///     specified key.
        /// </summary>
        /// <param name="key">The key to locate.</param>
        /// <returns>A value indicating whether the given key exists.</returns>
        public bool ContainsKey(TKey key)
        {
            return store.ContainsKey(key);
        }

        /// <summary>
        ///     Determines whether the given key and value pair exists
        ///     in the current instance.
        /// </summary>
        /// <param name="key">The key to locate.</param>
        /// <param name="value">The value to locate.</param>
        /// <returns>
        ///     A value indicating whether the given key and value pair
        ///     exist.
        /// </returns>
        public bool Contains(TKey key, TValue value)
        {
            return store.TryGetValue(key, out var values) && values.Contains(value);
        }

        /// <summary>
        ///     Adds the specified key and value to the current instance.
        /// </summary>
        /// <param name="key">The key of the element to add to this instance.</param>
        /// <param name="value">
        ///     The value of the element to add to this instance.
        ///     The value can be <c>null</c> for reference types.
        /// </param>
        public void Add(TKey key, TValue value)
        {
            if (store.TryGetValue(key, out var values))
            {
                values.Add(value);
                return;
            }

            values = [value];
            store.Add(key, values);
        }

        /// <summary>
        ///     Removes all values for the given key of the current
        ///     instance.
        /// </summary>
        /// <param name="key">The key whose entries to remove from this instance.</param>
        /// <returns><c>true</c> if entries were removed, <c>false</c> otherwise.</returns>
        public bool Remove(TKey key)
        {
            return store.Remove(key);
        }

        /// <summary>
        ///     Removes the given key and value pair from the current
        ///     instance.
        /// </summary>
        /// <param name="key">The key whose entry to remove from this instance.</param>
        /// <param name="value">The value of the entry to remove from this instance.</param>
        /// <returns><c>true</c> if the entry was removed, <c>false</c> otherwise.</returns>
        public bool Remove(TKey key, TValue value)
        {
            if (store.TryGetValue(key, out var values))
            {
                var removed = values.Remove(value);

                if (removed && values.Count == 0)
                {
                    store.Remove(key);
                }

                return removed;
            }

            return false;
        }

        /// <summary>
        ///     Gets the value associated with the specified key.
        /// </summary>
        /// <param name="key">
        ///     The key for which to fetch a value. May be <c>null</c>
        ///     for reference types.
        /// </param>
        /// <param name="value">
        ///     When this method returns, contains the value associated with
        ///     the specified key, if the key is found; otherwise, the default
        ///     value for the type of the <paramref name="value" /> parameter.
        ///     This parameter is passed uninitialized.
        /// </param>
        /// <returns>
        ///     <c>true</c> if the collection contains an element with the
        ///     specified key; otherwise, <c>false</c>.
        /// </returns>
        public bool TryGetValue(TKey key, out IEnumerable<TValue> value)
        {
            if (store.TryGetValue(key, out var values))
            {
                value = values.AsReadOnly();
                return true;
            }

            value = null;
            return false;
        }

        /// <summary>
        ///     Removes all keys and values from the current instance.
        /// </summary>
        public void Clear()
        {
            store.Clear();
        }
    }
}
