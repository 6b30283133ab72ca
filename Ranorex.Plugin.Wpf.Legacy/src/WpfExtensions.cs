using Ranorex.Libs.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Plugin.Wpf
{	
	/// <summary>
	/// Creator methods for the Maximizer generic types.
	/// </summary>
	internal static class Maximizer
	{
		///<summary>
		/// Creates a new maximizer.
		///</summary>
		/// <typeparam name="TKey">Data type of the keys.</typeparam>
		/// <typeparam name="TValue">Data type of the values.</typeparam>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
		public static Maximizer<TKey, TValue> From<TKey, TValue>(TKey key, TValue value) where TKey : IComparable<TKey>
		{
			// A maximizer built this way already has HasMax true with this pair as its maximum.
			var result = new Maximizer<TKey, TValue>();
			result.Add(key, value);
			return result;
		}
	}

	/// <summary>
	/// This class tracks the item with the highest key value (the "maximum").
	/// </summary>
	/// <typeparam name="TKey">Data type of the keys.</typeparam>
	/// <typeparam name="TValue">Data type of the values.</typeparam>
	internal sealed class Maximizer<TKey, TValue> where TKey : IComparable<TKey>
	{
		/// <summary>
		/// Flag indicating whether the maximum is set.
		/// </summary>
		public bool HasMax { get; private set; }

		/// <summary>
		/// The key item with the highest key value.
		/// </summary>
		public TKey MaxKey { get; private set; }

		/// <summary>
		/// The value item with the highest key value.
		/// </summary>
		public TValue Max { get; private set; }

		/// <summary>
		/// Checks the new item and adds it, if its key has a higher value than the
		/// currently tracked value.
		/// </summary>
		/// <param name="key">The key of the new item.</param>
		/// <param name="value">The value of the new item.</param>
		/// <returns>True if the new item was added, false otherwise.</returns>
		public bool Add(TKey key, TValue value)
		{
			// The strict less-than keeps the first item on equal keys, so a later tie never
			// replaces it; the first Add always succeeds whatever the key.
			if (!this.HasMax || this.MaxKey.CompareTo(key) < 0) {
				this.MaxKey = key;
				this.Max = value;
				this.HasMax = true;
				return true;
			}
			
			return false;
		}
	}

	/// <summary>
	/// Lets type arguments be inferred, which the KeyValuePair constructor does not allow.
	/// </summary>
	internal static class Pair
	{
		public static KeyValuePair<TKey, TValue> From<TKey, TValue>(TKey key, TValue value)
		{
			return new KeyValuePair<TKey,TValue>(key, value);
		}
	}

	internal static class WeakReferenceExtensions
	{
		public static bool TryGetTarget<T>(this WeakReference proxy, out T value)
		{
			// IsAlive is only a hint; the target can still be collected before Target is read,
			// which leaves a null cast to T.
			if (proxy.IsAlive) {
				try {
					// A target of the wrong type throws InvalidCastException here, which is not
					// caught.
					value = (T)proxy.Target;
					return true;
				} catch (InvalidOperationException) {
				}
			}
			// On failure the out value is the default of T, such as null or zero.
			value = default(T);
			return false;
		}
	}

	/// <summary>
	/// Defines some extension methods for <see cref="IDictionary{TKey,TValue}"/>.
	/// </summary>
	internal static class DictionaryExtensions
	{
		/// <summary>
		/// Attempts to get a specified value from the dictionary, and returns <c>null</c>
		/// if the value is not found.
		/// </summary>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="self"/> is <see langword="null"/>.
		/// </exception>
		public static TValue TryGet<TKey, TValue>(this IDictionary<TKey, TValue> self, TKey key)
			where TValue : class
		{
			if (self == null) {
				throw new ArgumentNullException("self");
			}

			TValue value;
			// The result of TryGetValue is ignored because a missing key already leaves value at
			// null; a key stored with a null value looks the same as a missing one.
			self.TryGetValue(key, out value);
			return value;
		}
	}
}
