/*
 * Computes row, column and item indices for a control and stores them on it through DepoHelper as
 * synthetic properties. UpdateTableIndices searches the nodes from
 * WpfTwoColorStrauch.From(c).GetAllNodes() for ItemsControls whose Items contain the control's
 * DataContext. One match means a plain list or column header, and two mean a grid of rows and
 * cells. UpdateItemIndex instead uses the control's own position in a parent Selector. Indices
 * that stay -1 are never written, so an earlier stored value remains.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Ranorex.Plugin.Wpf.Common;

namespace Ranorex.Plugin.Wpf
{
    internal static class ItemIndexHelper
    {
        public static void UpdateTableIndices(Control c)
        {
            // Without a DataContext there is nothing to look up in any Items collection, so no
            // index is written.
            if (c.DataContext == null)
            {
                return;
            }

            var itemsContols = WpfTwoColorStrauch.From(c)
                .GetAllNodes()
                .Choose(x => x as ItemsControl)
                .Where(
                    x =>
                        {
                            // Reading Items or calling Contains can throw for some controls; those
                            // are treated as non-matching rather than aborting the search.
                            try
                            {
                                return x.Items != null && x.Items.Contains(c.DataContext);
                            }
                            catch
                            {
                                return false;
                            }
                        }).ToArray();
            int row = -1;
            int col = -1;

            // Takes the first position that is not 0. Example: positions [0, 3] give 3. If every
            // match reports 0, or there are no matches, index is 0.
            var index = itemsContols.Select(x => x.Items.IndexOf(c.DataContext))
                .FirstOrDefault(x => x != 0);

            if (itemsContols.Length == 1)
            {
                // A column header's data item belongs to the column list, so its index is a
                // column. Any other single match is taken as a row.
                if (c.GetType().FullName == "System.Windows.Controls.Primitives.DataGridColumnHeader")
                {
                    col = index;
                }
                else
                {
                    row = index;
                }
            }
            else if (itemsContols.Length == 2)
            {
                // With two matches the index is the row, and the column is the control's position
                // among the visual children of its logical parent.
                row = index;

                // get children from visual tree
                DependencyObject live, logical;
                c.GetLiveParents(out live, out logical);

                if (logical != null)
                {
                    int childCount = VisualTreeHelper.GetChildrenCount(logical);
                    // col stays -1 when the control is not a direct visual child of that parent.
                    for (int i = 0; i < childCount; i++)
                    {
                        if (VisualTreeHelper.GetChild(logical, i) == c)
                        {
                            col = i;
                            break;
                        }
                    } 
                }
            }

            // these synthetic properties are not movable because these are data dependencies
            if (row != -1)
            {
                DepoHelper.SetRowIndex(c, row);
            }
            
            if (col != -1)
            {
                DepoHelper.SetColumnIndex(c, col);
            }
        }

        /// <summary>
        /// Uses the control itself, not its DataContext, as the item to find. The logical parent is
        /// preferred and the live parent is the fallback. Nothing is written when there is no
        /// logical parent, no Selector, or IndexOf returns -1.
        /// </summary>
        public static void UpdateItemIndex(Control c)
        {
            DependencyObject liveParent, logicalParent;
            c.GetLiveParents(out liveParent, out logicalParent);
            if (logicalParent != null)
            {
                Selector selector = logicalParent as Selector ?? liveParent as Selector;
                if (selector != null)
                {
                    int i = selector.Items.IndexOf(c);
                    if (i != -1)
                    {
                        DepoHelper.SetItemIndex(c, i);
                    }
                }
            }
        }
    }
}
