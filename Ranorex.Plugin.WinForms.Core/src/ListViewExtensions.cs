using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Contains a set of extensions methods for customized access on list view elements.
    /// </summary>
    public static class ListViewExtensions
    {
        /// <summary>
        /// Gets all column indices of a given list view, sorted.
        /// </summary>
        /// <param name="listView">The list view.</param>
        /// <returns>List of indices.</returns>
        public static IEnumerable<int> GetColumnIndicesSortedByDisplayIndex(this WinFormsCoreFlavorElement listView)
        {
            // A count that is missing or not an int reads as 0, which yields nothing.
            var cols = GetListViewColumnsCount(listView);
            // This sorts column indices by their display index, then maps each one back through
            // Columns[index].Index. The Columns[...] position used here is a column index,
            // not a display index. The sort is stable, so tied display indices keep column order.
            var sortedIndices = Enumerable.Range(0, cols).OrderBy(i => GetColumnDisplayIndex(listView, i));
            foreach (var index in sortedIndices)
            {
                var indexObj = listView.GetPropertyValue(BindingFlags.Default, string.Format("Columns[{0}].Index", index));
                // Values that are null or not int become 0.
                yield return (indexObj as int?).GetValueOrDefault();
            }
        }

        /// <summary>
        /// Gets the column display index.
        /// </summary>
        /// <param name="listView">The list view.</param>
        /// <param name="index">The column index.</param>
        /// <returns>Display index of the gien column.</returns>
        public static int GetColumnDisplayIndex(this WinFormsCoreFlavorElement listView, int index)
        {
            var idx = listView.GetPropertyValue(BindingFlags.Default, string.Format("Columns[{0}].DisplayIndex", index));
            // A missing or non-int DisplayIndex reads as 0, so several columns can tie at 0.
            return (idx as int?).GetValueOrDefault();
        }

        /// <summary>
        /// Gets the number of list view columns.
        /// </summary>
        /// <param name="listView">The list view.</param>
        /// <returns>Number of columns.</returns>
        public static int GetListViewColumnsCount(this WinFormsCoreFlavorElement listView)
        {
            var count = listView.GetPropertyValue(BindingFlags.Default, "Columns.Count");
            return (count as int?).GetValueOrDefault();
        }

        /// <summary>
        /// Gets the number of list view items.
        /// </summary>
        /// <param name="listView">The list view.</param>
        /// <returns>Number of items.</returns>
        public static int GetListViewItemsCount(this WinFormsCoreFlavorElement listView)
        {
            var count = listView.GetPropertyValue(BindingFlags.Default, "Items.Count");
            return (count as int?).GetValueOrDefault();
        }
    }
}
