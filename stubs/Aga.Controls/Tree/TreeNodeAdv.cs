// Stands in for the TreeViewAdv library (not served): the tree view's own node for one object of the model.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Aga.Controls.Tree
{
    public class TreeNodeAdv
    {
        private readonly List<TreeNodeAdv> children = new List<TreeNodeAdv>();
        private readonly ReadOnlyCollection<TreeNodeAdv> readOnlyChildren;
        private bool isExpanded;
        private bool? isLeaf;

        /// <summary>A node of no tree, e.g. to hand a model object over in a drag.</summary>
        public TreeNodeAdv(object tag)
            : this(null, tag)
        {
        }

        internal TreeNodeAdv(TreeViewAdv tree, object tag)
        {
            Tree = tree;
            Tag = tag;
            Row = -1;
            readOnlyChildren = children.AsReadOnly();
        }

        public TreeViewAdv Tree { get; private set; }

        public object Tag { get; private set; }

        public TreeNodeAdv Parent { get; internal set; }

        public ReadOnlyCollection<TreeNodeAdv> Children
        {
            get { return readOnlyChildren; }
        }

        public ReadOnlyCollection<TreeNodeAdv> Nodes
        {
            get { return readOnlyChildren; }
        }

        internal List<TreeNodeAdv> ChildList
        {
            get { return children; }
        }

        /// <summary>Children were read from the model once.</summary>
        internal bool IsExpandedOnce { get; set; }

        public int Index
        {
            get { return Parent != null ? Parent.children.IndexOf(this) : -1; }
        }

        internal int Level
        {
            get { return Parent == null ? 0 : Parent.Level + 1; }
        }

        /// <summary>The row the node is shown in, -1 when it is not shown (collapsed parent).</summary>
        public int Row { get; internal set; }

        public bool IsLeaf
        {
            get
            {
                if (Tree == null)
                    return children.Count == 0;
                if (isLeaf == null)
                    isLeaf = Tree.ReadIsLeaf(this);
                return isLeaf.Value;
            }
        }

        internal void ResetLeaf()
        {
            isLeaf = null;
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                if (value)
                    Expand();
                else
                    Collapse();
            }
        }

        internal void SetExpanded(bool value)
        {
            isExpanded = value;
        }

        public bool IsSelected
        {
            get { return Tree != null && Tree.IsNodeSelected(this); }
            set { Tree?.SetNodeSelected(this, value); }
        }

        public bool IsInEditMode
        {
            get { return Tree != null && Tree.EditingNode == this; }
        }

        public bool CanExpand
        {
            get { return !IsLeaf; }
        }

        public TreeNodeAdv NextNode
        {
            get
            {
                int index = Index;
                return index >= 0 && index + 1 < Parent.children.Count ? Parent.children[index + 1] : null;
            }
        }

        public void Expand()
        {
            Expand(true);
        }

        /// <summary>Expands the node; unless ignoreChildren, all nodes below it too.</summary>
        public void Expand(bool ignoreChildren)
        {
            Tree?.SetExpanded(this, true, !ignoreChildren);
        }

        public void Collapse()
        {
            Collapse(true);
        }

        /// <summary>Collapses the node; unless ignoreChildren, all nodes below it too.</summary>
        public void Collapse(bool ignoreChildren)
        {
            Tree?.SetExpanded(this, false, !ignoreChildren);
        }

        public void ExpandAll()
        {
            Expand(false);
        }

        public void CollapseAll()
        {
            Collapse(false);
        }

        public override string ToString()
        {
            return Tag != null ? Tag.ToString() : base.ToString();
        }
    }
}
