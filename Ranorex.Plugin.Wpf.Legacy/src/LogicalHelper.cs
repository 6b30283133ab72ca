/*
 * Wraps LogicalTreeHelper so that only FrameworkElement and FrameworkContentElement objects are
 * treated as logical nodes.
 */
using System.Linq;
using System.Windows;

namespace Ranorex.Plugin.Wpf
{
    internal static class LogicalHelper
    {
        public static bool IsLogical(DependencyObject depo)
        {
            return depo is FrameworkElement || depo is FrameworkContentElement;
        }

        /// <summary>
        /// Lazily yields the object itself, then each logical parent up to the root. A null or
        /// non-logical start yields nothing.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<DependencyObject> GetLogicalLineage(DependencyObject depo)
        {
            if (depo != null && LogicalHelper.IsLogical(depo))
            {
                while (depo != null)
                {
                    yield return depo;
                    depo = LogicalTreeHelper.GetParent(depo);
                }
            }
        }

        /// <summary>
        /// Returns null for non-logical objects instead of querying the tree.
        /// </summary>
        public static DependencyObject TryGetParent(DependencyObject depo)
        {
            return LogicalHelper.IsLogical(depo) ? LogicalTreeHelper.GetParent(depo) : null;
        }

        public static DependencyObject[] GetChildren(DependencyObject depo)
        {
            // Children that are not DependencyObjects, such as plain strings, are dropped.
            return LogicalTreeHelper.GetChildren(depo).OfType<DependencyObject>().ToArray();
        }
    }
}
