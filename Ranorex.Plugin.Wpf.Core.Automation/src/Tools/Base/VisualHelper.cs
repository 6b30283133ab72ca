/*
 * Visual-tree counterparts of the logical helpers. They count Visual and Visual3D as visual nodes.
 * Non-visual input gets an empty child array or a null parent, and is never passed to
 * VisualTreeHelper.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using SDV3 = System.Windows.Media.Media3D.Visual3D;

namespace Ranorex.Plugin.Wpf.Core.Tools.Base
{
    internal static class VisualHelper
    {
        public static bool IsVisual( this DependencyObject depo ) => depo is Visual || depo is SDV3;

        public static IEnumerable<DependencyObject> GetVisualLineage( this DependencyObject depo )
        {
            // Yields the start object and then its visual ancestors. It stops at the root or at
            // the first parent that is not visual.
            while( depo is not null && IsVisual( depo ) )
            {
                yield return depo;

                depo = VisualTreeHelper.GetParent( depo );
            }
        }

        public static DependencyObject[] GetChildren( DependencyObject depo )
        {
            if( !IsVisual( depo ) )
                return Array.Empty<DependencyObject>();

            // The array is sized from the child count and filled in index order, so positions
            // match VisualTreeHelper.GetChild.
            var cnt = VisualTreeHelper.GetChildrenCount( depo );
            var ret = new DependencyObject[ cnt ];

            for( int i = 0, length = cnt; i < length; i++ )
            {
                ret[ i ] = VisualTreeHelper.GetChild( depo, i );
            }
            return ret;
        }

        public static DependencyObject? TryGetParent( DependencyObject depo )
        {
            // A non-visual object gives null instead of being passed to VisualTreeHelper.
            return IsVisual( depo ) ? VisualTreeHelper.GetParent( depo ) : null;
        }
    }
}
