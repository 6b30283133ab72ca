#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections;

#endregion

namespace Ranorex.Core
{

	/// <summary>
	/// Various convenience extension methods.
	/// </summary>
	public static class ExtensionMethods
    {

        /// <summary>
        /// Performs an action on each element of the given collection.
        /// </summary>
        /// <typeparam name="T">Type of the item in <paramref name="enumerable"/></typeparam>
        /// <param name="action">The action to perform on each item.</param>
        /// <param name="enumerable">The collection.</param>
        public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action)
        {
            if (enumerable == null)
                throw new ArgumentNullException("enumerable");
            if (action == null)
                throw new ArgumentNullException("action");

            foreach (var item in enumerable)
                action(item);
        }

        /// <summary>
        /// Determines whether the specified predicate is true for all items in the given collection.
        /// </summary>
        /// <typeparam name="T">Type of the item in <paramref name="enumerable"/></typeparam>
        /// <param name="match">The predicate.</param>
        /// <param name="enumerable">The collection.</param>
        /// <returns>
        /// 	<c>true</c> if all items fulfill the <paramref name="match"/> condition; otherwise, <c>false</c>.
        /// </returns>
        public static bool TrueForAll<T>(this IEnumerable<T> enumerable, Predicate<T> match)
        {
            if (enumerable == null)
                throw new ArgumentNullException("enumerable");
            if (match == null)
                throw new ArgumentNullException("match");

            foreach (var item in enumerable)
                if (!match(item))
                    return false;
            return true;
        }

        /// <summary>
        /// Adds the specified items to a collection.
        /// </summary>
        /// <typeparam name="T">Type of the items to store in the collection.</typeparam>
        /// <param name="collection">The collection.</param>
        /// <param name="items">The items to add to the collection.</param>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            if (collection == null)
                throw new ArgumentNullException("collection");
            if (items == null)
                throw new ArgumentNullException("items");

            foreach (var item in items)
                collection.Add(item);
        }

        /// <summary>
        /// Converts the items in <paramref name="enumerable"/> to items of a different type.
        /// </summary>
        /// <typeparam name="T">Type of items in <paramref name="enumerable"/>.</typeparam>
        /// <typeparam name="TOutput">Type of items to convert to.</typeparam>
        /// <param name="enumerable">The items of <paramref name="enumerable"/> are converted to items of type <paramref name="TOutput"/>.</param>
        /// <param name="converter">Delegate function to perform the conversions.</param>
        /// <returns>
        /// A <see cref="List&lt;TOutput&gt;"/> which contains the items of <paramref name="enumerable"/> converted to type <paramref name="TOutput"/>
        /// </returns>
        public static List<TOutput> ConvertAll<T, TOutput>(this IEnumerable<T> enumerable, Converter<T, TOutput> converter)
        {
            if (enumerable == null)
                throw new ArgumentNullException("enumerable");
            if (converter == null)
                throw new ArgumentNullException("converter");

            var result = new List<TOutput>();
            foreach (var item in enumerable)
                result.Add(converter(item));

            return result;
        }

        /// <summary>
        /// Provides a type checked IEnumerable view to non generic IEnumerables.
        /// Use this class to convert non generic to generic enumerables, e.g. the result of Hashtable.Keys.
        /// </summary>
        /// <typeparam name="T">Type that is contained in the collection.</typeparam>
        public class CastingEnumerable<T> : IEnumerable<T>
        {
            readonly IEnumerable nonGenericEnumerable;

            /// <summary>
            /// Constructor. Takes non generic enumerable that should be treated as generic <paramref name="nonGenericEnumerable"/>
            /// </summary>
            /// <param name="nonGenericEnumerable">The source enumerable to be treated as generic collection.</param>
            public CastingEnumerable(IEnumerable nonGenericEnumerable)
            {
                this.nonGenericEnumerable = nonGenericEnumerable;
            }

            /// <summary>
            /// Gets the enumerator.
            /// </summary>
            /// <returns>
            /// A <see cref="System.Collections.Generic.IEnumerator&lt;T&gt;"/> object.
            /// </returns>
            public IEnumerator<T> GetEnumerator()
            {
                foreach (T item in nonGenericEnumerable)
                    yield return item;
            }

            #region IEnumerable Member
            /// <summary>
            /// Gets the enumerator.
            /// </summary>
            /// <returns>
            /// A <see cref="System.Collections.IEnumerator"/> object.
            /// </returns>
            IEnumerator IEnumerable.GetEnumerator() { return nonGenericEnumerable.GetEnumerator(); }
            #endregion
        }

        /// <summary>
        /// Delegate for mapping an object to another.
        /// </summary>
        /// <typeparam name="T">Type of parameter.</typeparam>
        /// <typeparam name="S">Return type.</typeparam>
        /// <param name="src">The source.</param>
        /// <returns>Mapped object.</returns>
        public delegate S MapDelegate<T, S>(T src);

        /// <summary>Determines if the elements of the given lists are equal.</summary>
        /// <typeparam name="T">The type of the list.</typeparam>
        /// <param name="a">The first list to compare.</param>
        /// <param name="b">The second list to compare.</param>
        /// <returns>True if the elements occurring in both lists are equal.</returns>
        public static bool SequenceEqual<T>(this IList<T> a, IList<T> b) {
          if(object.ReferenceEquals(a, b)) return true;
          if(a == null || b == null) return false;
          if(a.Count != b.Count) return false; 
          for(int i=a.Count; --i >= 0; )
            if(!object.Equals(a[i], b[i]))
              return false;
          return true;
        }

        /// <summary>Remove duplicates from a collection using the specified identity procedure.</summary>
        /// <typeparam name="T">The type of the objects being compared.</typeparam>
        /// <param name="srcCollection">The collection from which duplicates are to be removed.</param>
        /// <param name="identFunc">The function to extract the identifier for which duplicates should be determined.</param>
        /// <returns>The collection from which all elements with duplicate keys have been removed.</returns>
        public static List<T> RemoveDuplicates<T,S>(this ICollection<T> srcCollection, MapDelegate<T,S> identFunc) {
          var result = new List<T>(srcCollection.Count);
          var collection = new Dictionary<S, T>(srcCollection.Count);
          foreach(var item in srcCollection) {
            var key = identFunc(item);
            if(!collection.ContainsKey(key)) {
              result.Add(item);
              collection.Add(key, item);
            }
          }
          return result;
        }
	}
}
