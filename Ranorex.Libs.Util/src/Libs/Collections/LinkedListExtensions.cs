/*
 * Adds the items of a sequence to the tail of a LinkedList in enumeration order. SetContent clears
 * the list first, so afterwards it holds only the given items.
 */
namespace Ranorex.Libs.Collections
{
    using System.Collections.Generic;
    using System.Diagnostics.Contracts;

    internal static class LinkedListExtensions
    {
        public static void AppendRange<T>(this LinkedList<T> source, IEnumerable<T> items)
        {
            foreach (var item in items)
                source.AddLast(item);
        }

        public static void SetContent<T>(this LinkedList<T> source, IEnumerable<T> items)
        {
            source.Clear();
            source.AppendRange(items);
        }
    }
}
