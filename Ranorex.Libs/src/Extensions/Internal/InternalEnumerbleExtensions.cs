/*
 * Runs an action on every element of a sequence in enumeration order, and throws
 * ArgumentNullException for a null sequence or action before anything is enumerated.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Libs.Extensions.Internal
{
    public static class InternalEnumerbleExtensions
    {
        public static void ForAll<T>(this IEnumerable<T> e, Action<T> action)
        {
            if(e == null)
            {
                throw new ArgumentNullException("e");
            }
            if(action == null)
            {
                throw new ArgumentNullException("action");
            }

            foreach(var item in e)
            {
                action(item);
            }
        }
    }
}
