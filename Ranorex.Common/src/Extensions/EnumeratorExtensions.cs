using System;
using System.Collections.Generic;

namespace Ranorex.Common.Extensions
{
    /// <summary>
    /// Extensions for <see cref="IEnumerator{T}"/> interface.
    /// </summary>
    public static class EnumeratorExtensions
    {
        /// <summary>
        /// If there is a next item in the enumeration, we return it.
        /// If there is no next item, the default value of <typeparamref name="TValue"/> is returned.
        /// </summary>
        /// <typeparam name="TValue">The type of the value passed as a parameter.</typeparam>
        /// <param name="enumeration">The enumeration.</param>
        /// <returns>The next item in the enumeration or default(T) if there are no more items.</returns>
        /// <exception cref="System.ArgumentNullException">If <paramref name="enumeration"/> is null.</exception>
        public static TValue NextOrDefault<TValue>(this IEnumerator<TValue> enumeration)
        {
            if (enumeration == null) throw new ArgumentNullException("enumeration");
            // Advances the enumerator. A default return cannot be told apart from a stored default
            // value, such as 0 in a sequence of ints.
            return enumeration.MoveNext()
                       ? enumeration.Current
                       : default(TValue);
        }
    }
}
