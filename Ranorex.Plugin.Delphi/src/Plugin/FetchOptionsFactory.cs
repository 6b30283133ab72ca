/*
 * Builds the DelphiFetchOptions passed with each proxy call. They carry a preferred role, the row
 * and column, and, for tree content, the rows of the enclosing tree items. An edit inside a lookup
 * combo box gets the combo box role; tree items and their direct children get a tree lineage;
 * everything else gets the element's own role.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.DelphiInjector;

namespace Ranorex.Plugin
{
    public static class FetchOptionsFactory
    {
        internal static DelphiFetchOptions? Get(DelphiFlavorElement delphiFlavorElement, DelphiInjector.DelphiElement element)
        {
            // An edit whose parent is a lookup combo box is fetched as a combo box.
            if (delphiFlavorElement.Parent is { Role: RoleType.LookupComboBox } &&
                element.Role == RoleType.Edit)
            {
                return new DelphiFetchOptions()
                {
                    PreferedRoleType  = RoleType.ComboBox,
                    Row = element.Row,
                    Column = element.Column
                };
            }
            if (ShouldBuildTreeLineage(delphiFlavorElement))
            {
                var parent = delphiFlavorElement;
                var treeLinage = new List<long>();
                // Collects the Row of each tree item from this element upward, stopping before the
                // tree view or at the root.
                while (parent != null)
                {
                    if (parent.Role == RoleType.TreeItem)
                    {
                        treeLinage.Add(parent.Row);
                    }

                    parent = parent.Parent;
                    if (parent is { Role: RoleType.TreeView })
                    {
                       parent = null;
                    } 
                }
                // Example: an item at row 2 under an item at row 0 collects [2, 0], which is
                // reversed to [0, 2] so the outermost row comes first.
                treeLinage.Reverse();
                return new DelphiFetchOptions()
                {
                    PreferedRoleType = element.Role,
                    Row = element.Row,
                    Column = element.Column,
                    TreeLinage = treeLinage.ToArray()
                };
            }
            return new DelphiFetchOptions()
            {
                PreferedRoleType = element.Role,
                Row = element.Row,
                Column = element.Column
            };
        }

        private static bool ShouldBuildTreeLineage(DelphiFlavorElement delphiFlavorElement)
        {
            if (delphiFlavorElement.Role == RoleType.TreeItem)
            {
                return true;
            }
            if (delphiFlavorElement.Parent == null)
            {
                return false;
            }
            // Covers the element itself being a tree item and the element sitting directly inside
            // one.
            return delphiFlavorElement.Parent.Role == RoleType.TreeItem;
        }
    }
}
