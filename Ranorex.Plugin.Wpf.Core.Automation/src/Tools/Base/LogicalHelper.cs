/*
 * Logical-tree helpers that count only FrameworkElement and FrameworkContentElement as logical
 * nodes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Ranorex.Plugin.Wpf.Core.Tools.Base
{
    internal static class LogicalHelper
    {
        public static bool IsLogical( DependencyObject depo ) => depo is FrameworkElement || depo is FrameworkContentElement;

        public static IEnumerable<DependencyObject> GetLogicalLineage( this DependencyObject depo )
        {
            // Yields the start element and then its logical ancestors. It stops at the root or at
            // the first parent that is not logical.
            while( depo is not null && IsLogical( depo ) )
            {
                yield return depo;

                depo = LogicalTreeHelper.GetParent( depo );
            }
        }

        public static DependencyObject? TryGetParent( DependencyObject depo )
        {
            // A non-logical object gives null instead of being passed to LogicalTreeHelper.
            return IsLogical( depo ) ? LogicalTreeHelper.GetParent( depo ) : null;
        }

        public static DependencyObject?[] GetChildren( DependencyObject depo )
        {
            // OfType drops logical children that are not dependency objects, such as plain strings
            // or data items.
            return LogicalTreeHelper.GetChildren( depo ).OfType<DependencyObject>().ToArray();
        }
    }
}
