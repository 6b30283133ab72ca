/*
 * Works out row, column and item indices for a control and stores them on it through extension
 * setters. Table indices come from the ItemsControls near the control whose items contain the
 * control's DataContext. With one such container the control is a row or a column header. With
 * two, it is a cell, and its column is its position under its visual parent. The item index is the
 * control's own position in the Items of a parent Selector.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Ranorex.Plugin.Wpf.Core.Tools.Base;
using Ranorex.Plugin.Wpf.Core.Tools.Cool;
using Ranorex.Plugin.Wpf.Core.TreeBuilding.Base;
using Ranorex.Plugin.Wpf.Core.TreeBuilding.Classical;

namespace Ranorex.Plugin.Wpf.Core.Tools.Base
{
    internal static class ItemIndexHelper
    {
        public static void UpdateTableIndices( Control c )
        {
            // With no DataContext there is nothing to match, so no index is set.
            if( c.DataContext is null )
                return;

            var systemsDCContainers = WpfTwoColorStrauch.From( c )
                                                    .GetAllNodes()
                                                    .Choose( x => x as ItemsControl )
                                                    .Where( x =>
                                                    {
                                                        // If Items is not a CollectionView, the cast throws,
                                                        // and that container is treated as not matching
                                                        // instead of aborting the search.
                                                        try
                                                        {
                                                            return ( (CollectionView)x.Items )?.Contains( c.DataContext ) ?? false;
                                                        }
                                                        catch
                                                        {
                                                            return false;
                                                        }
                                                    } )
                                                    .ToArray();

            var rowIdx = -1;
            var colIdx = -1;

            // Takes the first index that is not 0, and falls back to 0 if there is none. For
            // example, indices [0, 3] give 3, and [0] gives 0. A -1 (not found) counts as not 0.
            var idx = systemsDCContainers.Select( x => ( (CollectionView)x.Items ).IndexOf( c.DataContext ) )
                                         .FirstOrDefault( x => x != 0 );

            if( systemsDCContainers.Length == 1 )
            {
                // A column header keeps row index -1, so only its column is set.
                if( c.GetType().FullName == "System.Windows.Controls.Primitives.DataGridColumnHeader" )
                {
                    //selem is columnheader; leave rowindex it -1 to avoid cell selection...
                    colIdx = idx;
                }
                else
                {
                    rowIdx = idx;
                }
            }
            else if( systemsDCContainers.Length == 2 )
            {
                // With two containers, as for rows holding cells, the DataContext index is the
                // row.
                rowIdx = idx;

                TreeBuilderUtilities.GetLiveParents( c, out var logicalParent, out var visualParent );

                if( visualParent is not null )
                {
                    // The column is the control's position among its visual parent's children. It
                    // stays -1 if the control is not found there.
                    for( int i = 0, length = VisualTreeHelper.GetChildrenCount( visualParent ); i < length; i++ )
                    {
                        if( VisualTreeHelper.GetChild( visualParent, i ) == c )
                        {
                            colIdx = i;
                            break;
                        }
                    }
                }
            }

            // -1 means the index could not be determined, so its setter is skipped.
            if( rowIdx != -1 )
                c.SetRowIndex( rowIdx );

            if( colIdx != -1 )
                c.SetColumnIndex( colIdx );
        }

        public static void UpdateItemIndex( Control c )
        {
            TreeBuilderUtilities.GetLiveParents( c, out var logicalParent, out var visualParent );

            if( visualParent is not null )
            {
                // The visual parent is tried first and the logical parent second. This happens
                // only when a visual parent exists.
                var selector = visualParent as Selector ?? logicalParent as Selector;

                if( selector is not null )
                {
                    // Looks up the control itself, not its DataContext.
                    var itemIndex = ( (CollectionView)selector.Items ).IndexOf( c );

                    if( itemIndex != -1 )
                        c.SetItemIndex( itemIndex );
                }
            }
        }
    }
}
