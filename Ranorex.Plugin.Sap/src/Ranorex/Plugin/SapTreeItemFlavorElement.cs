/*
 * Represents one SAP GUI tree node, identified by its node key, as a Ranorex TreeItem element. The
 * tree's selection mode is read once in the constructor and decides how "selected" is read and how
 * "select" is carried out. Most attributes are read live from the GuiTree on every call. The
 * screen rectangle is worked out from the node's hierarchy level and folder state, not from item
 * geometry, and geometry, visibility and focus queries turn any exception into an empty or false
 * result. Validity and the window codepage come from the container element passed in.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex.Plugin
{
#pragma warning disable CS8618
    public class SapTreeItemFlavorElement : FlavorElement
    {
        /// <summary>
        /// Owning SAP element. Validity is taken from it, and the tooltip check reads "codepage"
        /// through its ContainerWindowFlavorElement.
        /// </summary>
        private readonly SapFlavorElement container;
        private readonly Interop.SAPFEWSELib.GuiTree tree;
        private readonly string nodeKey;
        /// <summary>
        /// When non-empty, "text" reads this column's item text instead of the node text.
        /// </summary>
        private readonly string singleColumnName;
        /// <summary>
        /// Captured once in the constructor, so a later change of the tree's selection mode is not
        /// seen by this instance.
        /// </summary>
        private readonly SelMode selMode;
        private TreeType treeType;

        internal SapTreeItemFlavorElement(Interop.SAPFEWSELib.GuiTree tree, string nodeKey, SapFlavorElement containerFlavorElement, string singleColumnName)
            : base("sap")
        {
            this.tree = tree;
            this.container = containerFlavorElement;
            this.nodeKey = nodeKey;
            // Raw integers from the tree are cast directly to the private enums; a value outside
            // the defined members is stored as is.
            this.treeType = (TreeType)tree.GetTreeType();
            this.selMode = (SelMode)tree.GetSelectionMode();
            this.singleColumnName = singleColumnName;
        }


        public override bool Valid { get { return container.Valid; } }

        public override bool IsClientRectangle { get { return false; } }

        public override Rectangle ElementRectangle
        {
            get
            {
                try
                {
                    var bounds = new Rectangle(0,
                        tree.GetNodeTop(nodeKey),
                        0,
                        tree.GetNodeHeight(nodeKey));
                    // Indents 20 pixels per level plus 5, and adds 16 more for non-folders; for
                    // example a leaf at level 2 starts at 2*20+5+16 = 61, while a folder at level
                    // 0 starts at 5.
                    bounds.X = tree.GetHierarchyLevel(nodeKey) * 20 + 5 + ((tree.IsFolder(nodeKey) == 0) ? 16 : 0);

                    // Stretches the node to 18 pixels short of the tree's right edge, for example
                    // tree width 300 and X 61 give 221. A node whose width reads 0 gets width 0.
                    bounds.Width = tree.GetNodeWidth(nodeKey) != 0 ? tree.Width - bounds.X - 18 : 0;

                    bounds.Offset(tree.ScreenLeft, tree.ScreenTop);
                    return bounds;
                }
                catch (Exception)
                {
                    // Any exception from the tree, for example for a node key it does not know,
                    // yields an empty rectangle.
                    return Rectangle.Empty;
                }
            }
        }

        public override bool Visible
        {
            get
            {
                try
                {
                    // A node width of 0 is taken to mean the node is not displayed.
                    return tree.GetNodeWidth(nodeKey) != 0;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public override bool HasFocus
        {
            get
            {
                try
                {
                    // Compares the node key with the focused key using ordinal string equality.
                    return nodeKey == tree.GetFocusedNodeKey();
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public override bool Enabled { get { return true; } }

        internal Interop.SAPFEWSELib.GuiTree SapTree { get { return tree; } }

        internal string NodeKey { get { return nodeKey; } }

        internal SapFlavorElement Container { get { return container; } }

        /// <summary>
        /// Values match the integers returned by GetTreeType.
        /// </summary>
        private enum TreeType
        {
            Simple = 0,
            List = 1,
            Column = 2
        }
        /// <summary>
        /// Values match the integers returned by GetSelectionMode; only SingleNode is tested by
        /// name in this class.
        /// </summary>
        private enum SelMode
        {
            SingleNode = 0,
            MultiNode = 1,
            SingleItem = 2,
            MultiItem = 3
        }

        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            role = Role.TreeItem;
            preferredCap = "treeitem";
            capabilities = new[] { "sapitem" };
        }

        public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
        {
            base.GetDynamicDescriptors(out attributes, out actions);
            actions.Add(new ActionDescriptor("UnselectAll", "Unselect all items", null, new ActionDescriptor.Argument[] { }));
            actions.Add(new ActionDescriptor("Unselect", "Unselects current item", null, new ActionDescriptor.Argument[] { }));
        }

        public override object GetAttributeValue(Element element, string name)
        {
            switch (name)
            {
                case "expanded":
                    // True only for a folder that is currently expanded; leaf nodes always report
                    // false.
                    return tree.IsFolder(nodeKey) != 0 && tree.IsFolderExpanded(nodeKey) != 0;
                case "selected":
                    // Single-node trees have just one selected key to compare. Every other mode
                    // scans the collection of selected keys, and a null collection counts as not
                    // selected.
                    if (selMode == SelMode.SingleNode)
                        return nodeKey == tree.SelectedNode;
                    var result = tree.GetSelectedNodes();
                    if (result == null)
                        return false;
                    foreach (string key in (Interop.SAPFEWSELib.GuiCollection)result)
                    {
                        if (key == nodeKey)
                            return true;
                    }
                    return false;
                case "checked":
                    {
                        return false;
                    }
                case "text":
                    if (!string.IsNullOrEmpty(singleColumnName))
                        return tree.GetItemText(nodeKey, singleColumnName);

                    return tree.GetNodeTextByKey(nodeKey);
                case "color":
                    // Formats the colour as at least six uppercase hex digits, for example 255
                    // gives "0000FF".
                    return tree.GetNodeTextColor(nodeKey).ToString("X06");
                case "state":
                    return "Normal";
                case "icon":
                    return EmptyToNull(tree.GetNodeAbapImage(nodeKey));
                case "tooltip":
                    {
                        var tip = tree.GetNodeToolTip(nodeKey);

                        Element topWindow = element.TopLevelAncestor;
                        // Only when the top-level window reports codepage "4110" are the tooltip
                        // characters taken as ISO-8859-1 bytes, read back as UTF-8 and turned into
                        // a .NET string. Without a top-level ancestor the tooltip is returned
                        // unchanged.
                        if (topWindow != null && container.ContainerWindowFlavorElement.GetAttributeValue(topWindow, "codepage") as string == "4110")
                        {
                            var data = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(tip);
                            var reencodedData = System.Text.Encoding.Convert(System.Text.Encoding.UTF8, System.Text.Encoding.Unicode, data);
                            tip = System.Text.Encoding.Unicode.GetString(reencodedData);
                        }
                        return EmptyToNull(tip);
                    }
                case "type":
                    // Uses expandability rather than IsFolder, so it can differ from the folder
                    // test used by "expanded" and ElementRectangle.
                    return tree.IsFolderExpandable(nodeKey) == 0 ? "Item" : "Folder";
                case "colid":
                    // A row has no column id, unlike the column element.
                    return null;
                case "itemid":
                    return nodeKey;
            }

            return null;
        }

        public override void SetAttributeValue(Element element, string name, object value)
        {
            switch (name)
            {
                case "expanded":
                    // Requires a bool value; for nodes that cannot be expanded the write is
                    // silently ignored.
                    AssertArgumentType(typeof(bool), value);
                    if (tree.IsFolderExpandable(nodeKey) != 0)
                    {
                        if ((bool)value)
                            tree.ExpandNode(nodeKey);
                        else
                            tree.CollapseNode(nodeKey);
                    }
                    break;
            }
        }

        public override object InvokeAction(Element element, string name, object[] args)
        {
            switch (name)
            {
                case "select":
                    AssertArgumentTypes(new Type[0], new object[0]);
                    {
                        // Mode 0 is SingleNode, where the selection is set through the
                        // SelectedNode property; other modes call SelectNode instead.
                        if (selMode == 0)
                            tree.SelectedNode = nodeKey;
                        else
                            tree.SelectNode(nodeKey);
                    }
                    break;
                case "performdoubleclick":
                    AssertArgumentTypes(new Type[0], new object[0]);
                    {
                        tree.DoubleClickNode(nodeKey);
                    }
                    break;
                case "unselect":
                    // "unselect" and "unselectall" run without checking the argument list.
                    tree.UnselectNode(nodeKey);
                    break;
                case "unselectall":
                    tree.UnselectAll();
                    break;
            }
            return null;
        }

        public override bool EnsureVisible()
        {
            // Scrolls by making this node the tree's top node and reports success without checking
            // the result.
            tree.TopNode = nodeKey;
            return true;
        }

        public override void Focus()
        {
        }

        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            // Returns no lineage itself but asks for SearchAll refinement, unlike the column
            // element, which stops with None.
            refineMode = FindRefineMode.SearchAll;
            return null;
        }

        protected override object[] GetRuntimeTokenValues()
        {
            // The node key is the identifying token for this tree item.
            return new object[] { "saptreeitem", nodeKey };
        }

        /// <summary>
        /// Maps null or "" to null so that empty icons and tooltips come back as no value.
        /// </summary>
        private static string? EmptyToNull(string? input)
        {
            return string.IsNullOrEmpty(input) ? null : input;
        }
    }
#pragma warning restore CS8618
}
