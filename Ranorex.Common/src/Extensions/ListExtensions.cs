using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Extensions {
    /// <summary>
    /// Extensions for <see cref="List{T}"/> and <see cref="IList{T}"/> classes.
    /// </summary>
    public static class ListExtensions {

        /// <summary>
        /// Adds the elements of the specified collection to the end of the <see cref="IList{TItem}"/>.
        /// </summary>
        /// <typeparam name="T">The type of the list items.</typeparam>
        /// <param name="list">The list to be enlarged.</param>
        /// <param name="toAdd">The sequence of elements to add to the list.</param>
        /// <exception cref="ArgumentNullException"><paramref name="list"/> or <paramref name="toAdd"/> is <see langword="null"/>.</exception>
        public static void AddRange<T>([NotNull] this IList<T> list, [NotNull] IEnumerable<T> toAdd) {
            // Items are added one at a time. If an Add throws partway through, the items added
            // before it remain in the list.
            list.CheckNotNull("list");
            toAdd.CheckNotNull("toAdd");
            foreach (var item in toAdd) {
                list.Add(item);
            }
        }

        /// <summary>
        /// Determines whether this instance and a list have the same contents.
        /// </summary>
        /// <typeparam name="T">The type of items to compare in <paramref name="list"/>.</typeparam>
        /// <param name="list">The list.</param>
        /// <param name="compareTo">The list to compare to this list.</param>
        /// <returns>
        /// <c>true</c> if the specified list equals; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="list"/> is <c>null</c>.
        /// or
        /// <paramref name="compareTo"/> is <c>null</c>.
        /// </exception>
        public static bool ListEquals<T>([NotNull] this IList<T> list, [NotNull] IList<T> compareTo)
            where T : IEquatable<T>
        {
            list.CheckNotNull("list");
            compareTo.CheckNotNull("compareTo");

            // Different lengths return false early. Otherwise elements are compared pairwise in
            // order, so [1,2] and [2,1] are not equal.
            if (list.Count != compareTo.Count)
                return false;
            for (int idx = 0; idx < list.Count; ++idx) {
                if (!list[idx].Equals(compareTo[idx]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Adds every value of the enum type and returns the same set.
        /// </summary>
        public static HashSet<T> AddAllValues<T>(this HashSet<T> set) where T : struct, Enum {
            set.UnionWith(Enum.GetValues(typeof(T)).Cast<T>());
            return set;
        }

        /// <summary>
        /// A new set holding all items except the given one.
        /// </summary>
        public static HashSet<T> ReturnAllBut<T>(this HashSet<T> set, T item) {
            var result = new HashSet<T>(set);
            result.Remove(item);
            return result;
        }
    }
}
