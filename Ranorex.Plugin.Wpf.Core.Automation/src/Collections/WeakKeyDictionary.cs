using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Ranorex.Plugin.Wpf.Core.Collections
{
    /// <summary>
    /// Used to create a dictionary where the keys are not held as strong references.
    /// </summary>
    /// <typeparam name="TKey">The key type of the dictionary.</typeparam>
    internal sealed class WeakKeyDictionary<TKey, TValue> : IDictionary<TKey, TValue> where TKey : class
    {
        #region Private Read-Only Fields

        /// <summary>
        /// The internal dictionary implementing the IDictionary interface.
        /// </summary>
        /// <remarks>The keys are wrapped in <see cref="WeakKeyReference{T}"/>, which compares by its target while it is
        /// alive and matches a <see cref="DeadReference{T}"/> by hash code once it has expired.</remarks>
        private readonly Dictionary<IWeakKeyReference<TKey>, TValue> store = new Dictionary<IWeakKeyReference<TKey>, TValue>();

        #endregion

        /// <inheritdoc/>
        public void Add(TKey key, TValue value) => 
            store.Add(new WeakKeyReference<TKey>(key), value);

        /// <inheritdoc/>
        public bool ContainsKey(TKey key) => 
            store.ContainsKey(new WeakKeyReference<TKey>(key));

        /// <inheritdoc cref="IDictionary{TKey,TValue}.Keys"/>
        /// <remarks>The returned collection is a view over the keys of the underlying dictionary that are still alive.</remarks>
        [return: NotNull]
        public ICollection<TKey> Keys => new WeakKeyCollection(store);

        /// <inheritdoc/>
        public bool Remove(TKey key) => 
            store.Remove(new WeakKeyReference<TKey>(key));

        /// <summary>
        /// Scans the underlying dictionary to see if any of the wrapped values have expired and removes them.
        /// </summary>
        /// <remarks>Allocations can be avoided by threshholding this, e.g. to say run this when the dictionary grows by
        /// X%.</remarks>
        public void CullTheDead()
        {
            // Dead keys are collected first and removed afterwards, because changing a Dictionary
            // while enumerating it throws. Sizing the list at store.Count means it never has to
            // grow.
            var list = new List<DeadReference<TKey>>(store.Count);
            foreach (var pair in store)
                if (!pair.Key.TryGetTarget(out var _))
                    list.Add(new DeadReference<TKey>(pair.Key));
            // A DeadReference matches any dead entry with the same hash. Since every dead entry
            // gets its own DeadReference, entries whose hashes collide are all removed.
            foreach (var dead in list)
                store.Remove(dead);
        }

        /// <inheritdoc/>
        public bool TryGetValue(TKey key, out TValue value)
        {
            // A live key is wrapped anew and matches a stored entry by target equality. A null key
            // throws ArgumentNullException from the wrapper.
            if (store.TryGetValue(new WeakKeyReference<TKey>(key), out value))
                return true;
            value = default;
            return false;
        }

        /// <inheritdoc/>
        public TValue this[TKey key]
        {
            // Get throws KeyNotFoundException for an absent or collected key. Set adds the key or
            // replaces its value.
            get => store[new WeakKeyReference<TKey>(key)];
            set => store[new WeakKeyReference<TKey>(key)] = value;
        }

        /// <inheritdoc/>
        public void Clear() => store.Clear();

        /// <inheritdoc/>
        public int Count => store.Count;

        /// <inheritdoc cref="ICollection{T}.IsReadOnly"/>
        public bool IsReadOnly => false;

        /// <inheritdoc/>
        [return: NotNull]
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Collected keys are skipped during enumeration and removed after the loop. If the
            // caller stops enumerating early, that removal does not happen.
            var dead = new List<DeadReference<TKey>>();
            foreach (var pair in store)
                if (pair.Key.TryGetTarget(out var key))
                    yield return Pair.From(key, pair.Value);
                else
                    dead.Add(new DeadReference<TKey>(pair.Key));
            foreach (var deadPair in dead)
                store.Remove(deadPair);
        }

        /// <inheritdoc cref="IDictionary{TKey,TValue}.Values"/>
        /// <remarks>Should not be implemented due to possibility of undesired behavior in the face of indeterminate
        /// runtime. (Much like enumeration in languages lacking enforcement of a type system.)</remarks>
        /// <exception cref="NotSupportedException">Always, as this method is not useful due to the semantics provided by
        /// <see cref="WeakKeyDictionary{TKey,TValue}"/>.</exception>
        ICollection<TValue> IDictionary<TKey, TValue>.Values => throw new NotSupportedException("Tracking all value disallowed because dev is too lazy to correctly implement that.");

        /// <inheritdoc/>
        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

        /// <inheritdoc/>
        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item) => TryGetValue(item.Key, out var value) && Equals(value, item.Value);

        /// <inheritdoc/>
        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) => throw new NotSupportedException("Dev too lazy.");

        /// <inheritdoc/>
        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            // The entry is removed only when the stored value also matches by object.Equals.
            if (TryGetValue(item.Key, out var value) && Equals(value, item.Value))
            {
                Remove(item.Key);
                return true;
            }
            return false;
        }

        /// <inheritdoc/>
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        #region Sub-Class

        /// <summary>
        /// A special implementation of ICollection that provides collection over the set of <typeparamref name="TKey"/> stored within the underlying dictionary.
        /// </summary>
        internal sealed class WeakKeyCollection : ICollection<TKey>
        {
            //The underlying dictionary, we just get the keys from this.
            private readonly IDictionary<IWeakKeyReference<TKey>, TValue> dictionary;

            /// <summary>
            /// The collection is a live view over the dictionary's store, not a copy. Its Count and
            /// key operations include collected keys that have not yet been culled.
            /// </summary>
            public WeakKeyCollection([DisallowNull] IDictionary<IWeakKeyReference<TKey>, TValue> dictionary) => this.dictionary = dictionary ?? throw new ArgumentNullException(nameof(dictionary));

            /// <inheritdoc/>
            void ICollection<TKey>.Add(TKey item) => dictionary.Keys.Add(new WeakKeyReference<TKey>(item));

            /// <inheritdoc/>
            void ICollection<TKey>.Clear() => dictionary.Keys.Clear();

            /// <inheritdoc/>
            bool ICollection<TKey>.Contains(TKey item) => dictionary.Keys.Contains(new WeakKeyReference<TKey>(item));

            /// <inheritdoc/>
            void ICollection<TKey>.CopyTo(TKey[] array, int arrayIndex) => throw new NotSupportedException("Programmer too lazy.");

            /// <inheritdoc/>
            int ICollection<TKey>.Count => dictionary.Keys.Count;

            /// <inheritdoc/>
            bool ICollection<TKey>.IsReadOnly => dictionary.Keys.IsReadOnly;

            /// <inheritdoc/>
            bool ICollection<TKey>.Remove(TKey item) => dictionary.Keys.Remove(new WeakKeyReference<TKey>(item));

            /// <inheritdoc/>
            IEnumerator<TKey> IEnumerable<TKey>.GetEnumerator()
            {
                // Collected keys are removed from the underlying dictionary only once enumeration
                // has run to the end, as in the dictionary's own enumerator.
                var dead = new List<DeadReference<TKey>>();
                foreach (var weakKey in dictionary.Keys)
                    if (weakKey.TryGetTarget(out var key))
                        yield return key;
                    else
                        dead.Add(new DeadReference<TKey>(weakKey));
                foreach (var deadItem in dead)
                    dictionary.Remove(deadItem);
            }

            /// <inheritdoc/>
            IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable<TKey>)this).GetEnumerator();

        }

        #endregion
    }
}
