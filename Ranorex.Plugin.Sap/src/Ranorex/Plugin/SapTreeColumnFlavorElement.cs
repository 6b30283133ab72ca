/*
 * Represents one cell of a SAP GUI tree, identified by a node key paired with a column name, as a
 * Ranorex element with the Column role. Text, tooltip, item type and the screen rectangle are read
 * live from the GuiTree using the (nodeKey, columnName) pair. Visibility, focus, validity, the
 * enabled state, actions and attribute writes are passed to the SapTreeItemFlavorElement of the
 * same row, so a cell behaves like its row for everything except its own content and bounds. It
 * reports no children for a screen point.
 */
using System.Collections.Generic;
using System.Drawing;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex.Plugin
{
    public class SapTreeColumnFlavorElement : FlavorElement
    {
        /// <summary>
        /// The caller must pass the tree item element for the same node key, because every
        /// delegated member acts on that row and not on this column.
        /// </summary>
        internal SapTreeColumnFlavorElement(Interop.SAPFEWSELib.GuiTree tree, string nodeKey, string columnName, SapTreeItemFlavorElement treeItem)
            : base("sap")
        {
            this.tree = tree;
            this.nodeKey = nodeKey;
            this.columnName = columnName;
            this.treeItem = treeItem;
        }

        public override bool EnsureVisible()
        {
            return treeItem.EnsureVisible();
        }

        public override void Focus()
        {
            treeItem.Focus();
        }

        public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
        {
            base.GetDynamicDescriptors(out attributes, out actions);
            // Advertises the extra "Itemtype" attribute, which GetAttributeValue serves under the
            // name "itemtype".
            attributes.Add(new AttributeDescriptor("Itemtype", "Tree column item type", typeof(Itemtype), 0, true));
        }

        public override object GetAttributeValue(Element element, string name)
        {
            switch (name)
            {
                case "text":
                    return tree.GetItemText(nodeKey, columnName);
                case "itemid":
                    // Composite id made from node key and column, for example node "N1" and column
                    // "C2" give "N1|C2".
                    return nodeKey + "|" + columnName;
                case "colid":
                    return columnName;
                case "tooltip":
                    return tree.GetItemToolTip(nodeKey, columnName);
                case "itemtype":
                    // Casts the raw integer from GetItemType directly to Itemtype.
                    return (Itemtype)tree.GetItemType(nodeKey, columnName);
            }
            // Names not handled here return null; nothing falls back to the row or to the base
            // class.
            return null;
        }

        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            // The cell is treated as a leaf: it returns no lineage and uses refine mode None, so
            // the search stops at this cell.
            refineMode = FindRefineMode.None;
            return null;
        }

        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            role = Role.Column;
            preferredCap = "column";
            capabilities = new[] { "sapitem" };
        }

        public override object InvokeAction(Element element, string name, object[] args)
        {
            // Actions go to the row element, so for example "select" selects the whole node, not
            // just this column.
            return treeItem.InvokeAction(element, name, args);
        }

        public override void SetAttributeValue(Element element, string name, object value)
        {
            // Writes go to the row element, so setting "expanded" on a cell expands or collapses
            // its node.
            treeItem.SetAttributeValue(element, name, value);
        }

        public override Rectangle ElementRectangle
        {
            get
            {
                // The horizontal extent comes from the column and the vertical extent from the
                // node, and all four values are relative to the tree control.
                var left = tree.GetItemLeft(nodeKey, columnName);
                var width = tree.GetItemWidth(nodeKey, columnName);
                var r = new Rectangle(left, tree.GetNodeTop(nodeKey), width, tree.GetNodeHeight(nodeKey));
                // Moves the rectangle to screen coordinates, for example left 40 and node top 100
                // in a tree at screen (200, 300) give (240, 400).
                r.Offset(tree.ScreenLeft, tree.ScreenTop);
                return r;
            }
        }

        public override bool Enabled
        {
            get { return treeItem.Enabled; }
        }

        public override bool HasFocus
        {
            get { return treeItem.HasFocus; }
        }

        public override bool IsClientRectangle
        {
            get { return treeItem.IsClientRectangle; }
        }

        public override bool Valid
        {
            get { return treeItem.Valid; }
        }

        public override bool Visible
        {
            get { return treeItem.Visible; }
        }

        protected override object[] GetRuntimeTokenValues()
        {
            // The column name is the identifying token, so cells in different rows of the same
            // column give the same token values.
            return new object[] { "saptreecolumn", columnName };
        }

        private readonly string columnName;
        private readonly string nodeKey;
        readonly SapTreeItemFlavorElement treeItem;
        private readonly Interop.SAPFEWSELib.GuiTree tree;
    }
}
