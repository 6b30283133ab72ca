using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Ranorex.Libs.Collections
{
	#region MultiValueDictionary<TKey, TValue>
	/// <summary>
	/// A generic multi-value dictionary.  Each key may be mapped to zero, one, or multiple values.
	/// </summary>
	internal sealed class MultiValueDictionary<TKey, TValue>
	{
		/// <summary>
		/// Gets a collection containing the keys in the multi-value dictionary.
		/// </summary>
		/// <value>A collection containing the keys of the multi-value dictionary.</value>
		public ICollection<TKey> Keys
		{
			// The returned collection reflects the dictionary itself, so keys added or removed
			// later show up in it.
			get { return this.store.Keys; }
		}
		
		/// <summary>
		/// Gets an enumerable collection containing collections of values in the multi-value dictionary.
		/// </summary>
		/// <value>An enumerable collection containing the enumerated values of the multi-value dictionary.</value>
		public IEnumerable<IEnumerable<TValue>> Values
		{
			get
			{
				// Each per-key list is wrapped read-only so callers cannot add or remove values
				// behind the dictionary's back, which would break the rule that a stored key never
				// has an empty list.
				foreach (var collection in this.store.Values)
					yield return collection.AsReadOnly();
			}
		}
		
		/// <summary>
		/// Gets the number of keys in the multi-value dictionary.
		/// </summary>
		/// <value>The number of keys contained in the multi-value dictionary.</value>
		public int Count
		{
			// This counts keys, not values; a key holding three values counts once.
			get { return this.store.Count; }
		}
		
		/// <summary>
		/// Gets a collection containing the values associated with the specified key.
		/// </summary>
		/// <param name="key">The key whose values are to be retrieved.</param>
		/// <value>An enumerable collection containing the values associated with the specified key.</value>
		public IEnumerable<TValue> this[TKey key]
		{
			// Throws KeyNotFoundException for a missing key, unlike TryGetValue.
			get { return this.store[key].AsReadOnly(); }
			// The values are copied into a new list, so later changes to the caller's sequence do
			// not leak in; a null sequence throws, and an empty one stores a key with no values.
			set { this.store[key] = value.ToList(); }
		}
		
		/// <summary>
		/// Determines whether the multi-value dictionary contains the specified key.
		/// </summary>
		/// <param name="key">The key to be checked.</param>
		/// <returns>
		/// A value indicating whether the multi-value dictionary contains the specified key.
		/// Returns <b>true</b> if the key exists.  Otherwise, <b>false</b>.
		/// </returns>
		public bool ContainsKey(TKey key)
		{
			return this.store.ContainsKey(key);
		}
		
		/// <summary>
		/// Determines whether the multi-value dictionary contains the specified key-value mapping.
		/// </summary>
		/// <param name="key">The key to be checked.</param>
		/// <param name="value">The value to be checked.</param>
		/// <returns>
		/// A value indicating whether the multi-value dictionary contains the specified key-value mapping.
		/// Returns <b>true</b> if the key exists and contains the value.  Otherwise, <b>false</b>.
		/// </returns>
		public bool Contains(TKey key, TValue value)
		{
			List<TValue> collection;
			// Matching uses the default equality of TValue, and a missing key gives false rather
			// than throwing.
			return this.store.TryGetValue(key, out collection) && collection.Contains(value);
		}
		
		/// <summary>
		/// Adds a value with the specified key to the multi-value dictionary.  If the key does
		/// not exist in the dictionary, a new mapping will be created.
		/// </summary>
		/// <param name="key">The key of the value to add.</param>
		/// <param name="value">The value to be added.</param>
		public void Add(TKey key, TValue value)
		{
			List<TValue> collection;
			
			// The key already exists, append the value to its collection
			if (this.store.TryGetValue(key, out collection))
			{
				// Duplicates are kept, so adding the same value twice stores it twice.
				collection.Add(value);
				return;
			}
			
			// Create a mapping for the new key
			collection = new List<TValue> { value };
			// A fresh key always starts with exactly one value, so Add never creates an empty
			// list.
			this.store.Add(key, collection);
		}
		
		/// <summary>
		/// Removes all the key-value mappings for the specified key.
		/// </summary>
		/// <param name="key">The key to be removed.</param>
		/// <returns>
		/// A value indicating whether the specified key was removed.
		/// Returns <b>true</b> if the key was found and removed.  Otherwise, <b>false</b>.
		/// </returns>
		public bool Remove(TKey key)
		{
			return this.store.Remove(key);
		}
		
		/// <summary>
		/// Removes a specific value mapped to the specified key.
		/// If no more values are mapped to the key, the key is removed.
		/// </summary>
		/// <param name="key">The key of the value to be removed.</param>
		/// <param name="value">The value to be removed.</param>
		/// <returns>
		/// A value indicating whether the specified value was removed.
		/// Returns <b>true</b> if the value was found and removed.  Otherwise, <b>false</b>.
		/// </returns>
		public bool Remove(TKey key, TValue value)
		{
			List<TValue> collection;
			if (this.store.TryGetValue(key, out collection))
			{
				// Only the first matching occurrence is removed; a duplicate stays mapped.
				bool removed = collection.Remove(value);
				// Dropping the key once its list empties keeps ContainsKey and Count in step with
				// whether any value remains.
				if (removed && collection.Count == 0)
					this.store.Remove(key);
				return removed;
			}
			
			return false;
		}
		
		/// <summary>
		/// Gets the collection of values associated with a specified key.
		/// </summary>
		/// <param name="key">The key whose values are to be retrieved.</param>
		/// <param name="value">When this method returns, contains the list of values associated with the given key, if found.  Otherwise, null.</param>
		/// <returns>
		/// A value indicating whether the specified key was found in the dictionary.
		/// Returns <b>true</b> if the key was found.  Otherwise, <b>false</b>.
		/// </returns>
		public bool TryGetValue(TKey key, out IEnumerable<TValue> value)
		{
			List<TValue> collection;
			if (this.store.TryGetValue(key, out collection))
			{
				// The read-only wrapper still tracks later Add and Remove calls on this key.
				value = collection.AsReadOnly();
				return true;
			}
			
			value = null;
			return false;
		}
		
		/// <summary>
		/// Removes all the keys and values from the multi-value dictionary.
		/// </summary>
		public void Clear()
		{
			this.store.Clear();
		}
		
		readonly Dictionary<TKey, List<TValue>> store = new Dictionary<TKey, List<TValue>>();
	}
	#endregion
}
