/*
 * Moves an enumerator one step and returns the new current element, or the type's default value
 * once the sequence is used up; a null enumerator throws.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Libs.Linq
{
    internal static class EnumeratorExtensions
    {
        public static TValue NextOrDefault<TValue>(this IEnumerator<TValue> enumeration)
        {
            if (enumeration == null)
            {
                throw new ArgumentNullException("enumeration");
            }

            return enumeration.MoveNext() ? enumeration.Current : default(TValue);
        }
    }
}
