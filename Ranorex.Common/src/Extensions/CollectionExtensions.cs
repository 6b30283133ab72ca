using System;
using System.Collections.Generic;

namespace Ranorex.Common.Extensions
{
	/// <summary>
	/// Extension methods for collections
	/// </summary>
	public static class CollectionExtensions
	{
		/// <summary>
		/// Adds all elements of the given sequence <paramref name="items"/> to the destination array <paramref name="collection"/>.
		/// </summary>
		/// <typeparam name="T">The generic param type.</typeparam>
		/// <param name="collection">The destination <see cref="ICollection{T}"/> to add to.</param>
		/// <param name="items">The <see cref="IEnumerable{T}"/> sequence to add from.</param>
		/// <exception cref="ArgumentNullException">Either <paramref name="collection"/> or <paramref name="items"/> is null.</exception>
		public static void AddAll<T>(this ICollection<T> collection, IEnumerable<T> items)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			if (items == null)
			{
				throw new ArgumentNullException("items");
			}

			foreach (var i in items)
			{
				collection.Add(i);
			}
		}
	}
}
