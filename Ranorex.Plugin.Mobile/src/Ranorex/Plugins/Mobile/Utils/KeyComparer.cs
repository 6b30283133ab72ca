using System;
using System.Collections.Generic;

namespace Ranorex.Plugins.Mobile.Utils
{
    /// <summary>
    /// A comparer that is based on a key parameter.
    /// </summary>
    /// <typeparam name="T">Type of the elements to be compared.</typeparam>
    /// <see href="https://referencesource.microsoft.com/#System/compmod/system/collections/generic/comparer.cs,cd69b68e1a0cfdef">Source Code for Comparer</see>
    internal sealed class KeyComparer<T> : IComparer<T>
    {
        private readonly Func<T, T, int> comp;

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyComparer{T}"/> class using the specified comparison function.
        /// </summary>
        /// <param name="comp">The function to compare two elements.</param>
        public KeyComparer(Func<T, T, int> comp)
        {
            this.comp = comp;
        }

        /// <summary>
        /// Compares two elements and returns an indication of their relative values.
        /// Uses this instances underlying comparison function.
        /// </summary>
        /// <param name="x">The first element to compare.</param>
        /// <param name="y">The second element to compare.</param>
        /// <returns>Indication of the relative  values of the compared elements.</returns>
        public int Compare(T x, T y)
        {
            return this.comp(x, y);
        }
    }
}
