/*
 * Treats two items as equal when the keys drawn from them are equal under the key type's default
 * comparer, and hashes each item by its key, so equal keys always hash alike.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Dex.Common.Util
{
	using Ranorex.Common.Validation;

	public sealed class StrictKeyEqualityComparer<T, TKey> : IEqualityComparer<T>
		where TKey : IEquatable<TKey>
	{
		private readonly Func<T, TKey> extractKey;

		public StrictKeyEqualityComparer(Func<T, TKey> extractKey)
		{
			this.extractKey = extractKey.CheckNotNull("extractKey");
		}

		public bool Equals(T x, T y)
		{
			return EqualityComparer<TKey>.Default.Equals(extractKey(x), extractKey(y));
		}

		public int GetHashCode(T value)
		{
			return EqualityComparer<TKey>.Default.GetHashCode(extractKey(value));
		}
	}
}
