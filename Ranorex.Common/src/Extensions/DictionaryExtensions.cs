using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Extensions
{
    /// <summary>
    /// Extensions for <see cref="IDictionary{TKey, TValue}"/>.
    /// </summary>
    public static class DictionaryExtensions {
        /// <summary>
        /// Gets the value associated with the specified key.
        /// In Contrast to TryGet this method adds and returns the
        /// specified value if the key was not found.
        /// </summary>
        /// <typeparam name="TKey">The type of keys.</typeparam>
        /// <typeparam name="TValue">The type of values.</typeparam>
        /// <param name="dict">The dictionary.</param>
        /// <param name="key">The key.</param>
        /// <param name="addNewValue">The value which will be added if a value with the specified key has not been found.</param>
        /// <returns>
        /// The value for the specified key or <paramref name="addNewValue"/> if a value with the specified key has not been found.
        /// </returns>
        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, TValue addNewValue) {
            // addNewValue is stored only when the key is missing. On a hit it is discarded, but
            // the caller has already built it either way.
            TValue value;
            if (dict.TryGetValue(key, out value)) {
                return value;
            }
            // Uses the indexer rather than Add, so a key inserted by another writer after the
            // failed lookup is overwritten instead of throwing.
            dict[key] = addNewValue;
            return addNewValue;
        }

        /// <summary>
        /// Gets the value for the specified key or adds a newly instantiated value if the key was not found.
        /// </summary>
        /// <typeparam name="TKey">The type of the key.</typeparam>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="key">The key.</param>
        public static TValue GetOrAddNew<TKey, TValue>(this IDictionary<TKey,TValue> dictionary, TKey key)
            where TValue : new()
        {
            // Unlike GetOrAdd, the new TValue is constructed only when the key is missing.
            if(!dictionary.ContainsKey(key))
                dictionary[key] = new TValue();
            return dictionary[key];
        }


        /// <summary>
        /// Attempts to get a value from the dictionary with the specified key.
        /// In Contrast to GetOrAdd this method returns null if the key was not found.
        /// </summary>
        /// <typeparam name="TKey">The type of keys.</typeparam>
        /// <typeparam name="TValue">The type of values.</typeparam>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="key">The key.</param>
        /// <returns>The value related with the specified key or null if the key was not found.</returns>
        public static TValue TryGet<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
            where TValue : class
        {
            TValue value;
            // A key that maps to a stored null also returns null, so that case looks the same as a
            // missing key.
            return dictionary.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// Compares the content of two dictionaries.
        /// </summary>
        /// <typeparam name="TKey">The type of the keys.</typeparam>
        /// <typeparam name="TValue">The type of the values.</typeparam>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="other">The dictionary to compare to this dictionary.</param>
        /// <returns>True if both dictionary contain the exact same keys and values.</returns>
        public static bool ContentEquals<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, 
                                                       IDictionary<TKey, TValue> other) {
            // Exactly one null means not equal, and both null means equal.
            if ((dictionary == null) != (other == null)) {
                return false;
            }
            if (dictionary == null) {
                return true; // implies other == null
            }

            // Once the counts match, every pair of dictionary must be found in other. Since keys
            // are unique, this implies the same key set. Values are compared by the pair lookup of
            // other.
            if (dictionary.Count != other.Count) {
                return false;
            }
            foreach (var item in dictionary) {
                if (!other.Contains(item)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Removes all the dictionary items whose keys match the specified predicate.
        /// </summary>
        /// <typeparam name="TKey">The type of the dictionary keys.</typeparam>
        /// <typeparam name="TValue">The type of the dictionary values.</typeparam>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="predicate">The predicate to test items with against.</param>
        public static void RemoveAll<TKey,TValue>(this IDictionary<TKey,TValue> dictionary, Func<TKey, bool> predicate)
        {
            dictionary.CheckNotNull("dictionary");
            // ToArray takes a snapshot of the matching keys first, because removing entries while
            // enumerating Keys would throw InvalidOperationException.
            foreach (var k in dictionary.Keys.Where(k => predicate(k)).ToArray())
                dictionary.Remove(k);
        }

        /// <summary>
        /// The values joined by the separator.
        /// </summary>
        public static string ToValueString<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, string separator) {
            return string.Join(separator, dictionary.Values);
        }

        /// <summary>
        /// One line "key{separator}value" per entry, in the order of the given sort key.
        /// </summary>
        public static string ToReadableString<TKey, TValue, TOrder>(this IDictionary<TKey, TValue> dictionary, Func<KeyValuePair<TKey, TValue>, TOrder> orderBy, string separator) {
            return string.Join(Environment.NewLine, dictionary.OrderBy(orderBy).Select(kv => $"{kv.Key}{separator}{kv.Value}"));
        }
    }
}
