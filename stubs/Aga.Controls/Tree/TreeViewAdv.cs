// Stands in for the TreeViewAdv library (not served): a tree view with columns over an ITreeModel. The rows
// are the expanded part of the model; each row is drawn by the node controls (text, icon, check box) placed
// in the columns. This file keeps the nodes in step with the model.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree.NodeControls;

namespace Aga.Controls.Tree
{
    public partial class TreeViewAdv : Control
    {
        private ITreeModel model;
        private readonly TreeNodeAdv root;
        private readonly TreeColumnCollection columns;
        private readonly NodeControlsCollection nodeControls;
        private readonly List<TreeNodeAdv> selection = new List<TreeNodeAdv>();
        private readonly List<TreeNodeAdv> rowMap = new List<TreeNodeAdv>();
        private int updateCount;
        private bool needsRowMap;

        public TreeViewAdv()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            root = new TreeNodeAdv(this, null);
            root.SetExpanded(true);
            root.IsExpandedOnce = true;
            columns = new TreeColumnCollection(this);
            nodeControls = new NodeControlsCollection(this);
            BackColor = SystemColors.Window;
            InitScrollBars();
        }

        [DefaultValue(null)]
        public ITreeModel Model
        {
            get { return model; }
            set
            {
                if (model == value)
                    return;
                if (model != null)
                {
                    model.NodesChanged -= Model_NodesChanged;
                    model.NodesInserted -= Model_NodesInserted;
                    model.NodesRemoved -= Model_NodesRemoved;
                    model.StructureChanged -= Model_StructureChanged;
                }
                model = value;
                if (model != null)
                {
                    model.NodesChanged += Model_NodesChanged;
                    model.NodesInserted += Model_NodesInserted;
                    model.NodesRemoved += Model_NodesRemoved;
                    model.StructureChanged += Model_StructureChanged;
                }
                ReadRoot();
            }
        }

        [Browsable(false)]
        public TreeNodeAdv Root
        {
            get { return root; }
        }

        /// <summary>All nodes read from the model so far, depth first.</summary>
        [Browsable(false)]
        public IEnumerable<TreeNodeAdv> AllNodes
        {
            get { return Descendants(root); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Collection<TreeColumn> Columns
        {
            get { return columns; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Collection<NodeControl> NodeControls
        {
            get { return nodeControls; }
        }

        [Browsable(false)]
        public List<TreeNodeAdv> RowMap
        {
            get
            {
                EnsureRowMap();
                return rowMap;
            }
        }

        [Browsable(false)]
        public int RowCount
        {
            get { return RowMap.Count; }
        }

        /// <summary>Children are read from the model when a node is first expanded; else the whole model is read at
        /// once, so that AllNodes and FindNodeByTag see collapsed nodes too.</summary>
        public bool LoadOnDemand { get; set; }

        public void BeginUpdate()
        {
            updateCount++;
        }

        public void EndUpdate()
        {
            if (updateCount > 0)
                updateCount--;
            if (updateCount == 0)
            {
                FullUpdate();
                RaiseSelectionChangedIfNeeded();
            }
        }

        /// <summary>Lays the rows and scroll bars out anew and redraws.</summary>
        public void FullUpdate()
        {
            needsRowMap = true;
            if (updateCount > 0)
                return;
            if (RowLayout != null)
                RowLayout.ClearCache();
            UpdateScrollBars();
            UpdateEditorBounds();
            Invalidate();
        }

        public TreePath GetPath(TreeNodeAdv node)
        {
            if (node == null || node == root)
                return TreePath.Empty;
            var stack = new Stack<object>();
            for (var n = node; n != null && n != root; n = n.Parent)
                stack.Push(n.Tag);
            return new TreePath(stack.ToArray());
        }

        public TreeNodeAdv FindNode(TreePath path)
        {
            return FindNode(path, false);
        }

        /// <summary>Finds the node of a model path; with readChilds, unread levels on the way are read.</summary>
        public TreeNodeAdv FindNode(TreePath path, bool readChilds)
        {
            if (path == null || path.IsEmpty())
                return root;
            var node = root;
            foreach (var tag in path.FullPath)
            {
                if (!node.IsExpandedOnce && readChilds)
                    ReadChildren(node);
                node = node.ChildList.FirstOrDefault(c => Equals(c.Tag, tag));
                if (node == null)
                    return null;
            }
            return node;
        }

        public TreeNodeAdv FindNodeByTag(object tag)
        {
            return AllNodes.FirstOrDefault(n => Equals(n.Tag, tag));
        }

        public void ExpandAll()
        {
            root.ExpandAll();
        }

        public void CollapseAll()
        {
            root.CollapseAll();
        }

        public event EventHandler<TreeViewAdvEventArgs> Expanding;

        public event EventHandler<TreeViewAdvEventArgs> Expanded;

        public event EventHandler<TreeViewAdvEventArgs> Collapsing;

        public event EventHandler<TreeViewAdvEventArgs> Collapsed;

        internal void SetExpanded(TreeNodeAdv node, bool value, bool recursive)
        {
            BeginUpdate();
            try
            {
                SetExpandedCore(node, value, recursive);
            }
            finally
            {
                EndUpdate();
            }
        }

        private void SetExpandedCore(TreeNodeAdv node, bool value, bool recursive)
        {
            if (node != root && node.IsExpanded != value && (!value || !node.IsLeaf))
            {
                var args = new TreeViewAdvEventArgs(node);
                if (value)
                {
                    Expanding?.Invoke(this, args);
                    if (!node.IsExpandedOnce)
                        ReadChildren(node);
                    node.SetExpanded(true);
                    Expanded?.Invoke(this, args);
                }
                else
                {
                    Collapsing?.Invoke(this, args);
                    node.SetExpanded(false);
                    Collapsed?.Invoke(this, args);
                }
            }
            if (recursive)
            {
                if (value && !node.IsExpandedOnce)
                    ReadChildren(node);
                foreach (var child in node.ChildList.ToList())
                    SetExpandedCore(child, value, true);
            }
        }

        internal bool ReadIsLeaf(TreeNodeAdv node)
        {
            if (node == root)
                return false;
            return model == null || model.IsLeaf(GetPath(node));
        }

        private void ReadRoot()
        {
            CancelEdit();
            ClearSelectionCore();
            CurrentNode = null;
            SelectionStart = null;
            root.ChildList.Clear();
            root.IsExpandedOnce = false;
            ReadChildren(root);
            FullUpdate();
            RaiseSelectionChangedIfNeeded();
        }

        private void ReadChildren(TreeNodeAdv parent)
        {
            var oldChildren = new Dictionary<object, Queue<TreeNodeAdv>>();
            foreach (var child in parent.ChildList)
            {
                if (child.Tag == null)
                    continue;
                Queue<TreeNodeAdv> queue;
                if (!oldChildren.TryGetValue(child.Tag, out queue))
                    oldChildren[child.Tag] = queue = new Queue<TreeNodeAdv>();
                queue.Enqueue(child);
            }
            var removed = new HashSet<TreeNodeAdv>(parent.ChildList);
            parent.ChildList.Clear();
            parent.IsExpandedOnce = true;
            var tags = model != null ? model.GetChildren(GetPath(parent)) : null;
            if (tags != null)
            {
                foreach (var tag in tags)
                {
                    // nodes already read keep their state (expanded, selected, children)
                    Queue<TreeNodeAdv> queue;
                    TreeNodeAdv node;
                    if (tag != null && oldChildren.TryGetValue(tag, out queue) && queue.Count > 0)
                    {
                        node = queue.Dequeue();
                        removed.Remove(node);
                        node.ResetLeaf();
                    }
                    else
                    {
                        node = new TreeNodeAdv(this, tag);
                    }
                    node.Parent = parent;
                    parent.ChildList.Add(node);
                }
            }
            foreach (var node in removed)
                Forget(node);
            // a model may learn only now that the node has no children
            parent.ResetLeaf();
            if (!LoadOnDemand)
            {
                foreach (var child in parent.ChildList)
                {
                    if (!child.IsExpandedOnce && !child.IsLeaf)
                        ReadChildren(child);
                }
            }
        }

        private void Forget(TreeNodeAdv node)
        {
            foreach (var n in Descendants(node).Concat(new[] { node }).ToList())
            {
                if (selection.Remove(n))
                    selectionChanged = true;
                if (CurrentNode == n)
                    CurrentNode = null;
                if (EditingNode == n)
                    CancelEdit();
            }
            node.Parent = null;
        }

        private static IEnumerable<TreeNodeAdv> Descendants(TreeNodeAdv node)
        {
            foreach (var child in node.ChildList.ToList())
            {
                yield return child;
                foreach (var n in Descendants(child))
                    yield return n;
            }
        }

        /// <summary>The node of an event's path; a path that does not start at the root names its node last.</summary>
        private TreeNodeAdv FindEventNode(TreePath path)
        {
            var node = FindNode(path);
            if (node == null && path.LastNode != null)
                node = FindNodeByTag(path.LastNode);
            return node;
        }

        private void Model_NodesChanged(object sender, TreeModelEventArgs e)
        {
            var parent = FindEventNode(e.Path);
            if (parent != null)
            {
                foreach (var child in parent.ChildList)
                    child.ResetLeaf();
            }
            FullUpdate();
        }

        private void Model_NodesInserted(object sender, TreeModelEventArgs e)
        {
            var parent = FindEventNode(e.Path);
            if (parent == null)
                return;
            parent.ResetLeaf();
            if (parent.IsExpandedOnce)
            {
                for (int i = 0; i < e.Children.Length; i++)
                {
                    var node = new TreeNodeAdv(this, e.Children[i]) { Parent = parent };
                    int index = i < e.Indices.Length ? e.Indices[i] : -1;
                    if (index >= 0 && index <= parent.ChildList.Count)
                        parent.ChildList.Insert(index, node);
                    else
                        parent.ChildList.Add(node);
                    if (!LoadOnDemand && !node.IsLeaf)
                        ReadChildren(node);
                }
            }
            else if (!LoadOnDemand)
            {
                ReadChildren(parent);
            }
            FullUpdate();
            RaiseSelectionChangedIfNeeded();
        }

        private void Model_NodesRemoved(object sender, TreeModelEventArgs e)
        {
            var parent = FindEventNode(e.Path);
            if (parent == null)
                return;
            parent.ResetLeaf();
            foreach (var tag in e.Children)
            {
                var node = parent.ChildList.FirstOrDefault(c => Equals(c.Tag, tag));
                if (node != null)
                {
                    parent.ChildList.Remove(node);
                    Forget(node);
                }
            }
            FullUpdate();
            RaiseSelectionChangedIfNeeded();
        }

        private void Model_StructureChanged(object sender, TreePathEventArgs e)
        {
            var node = FindEventNode(e.Path);
            if (node != null)
            {
                node.ResetLeaf();
                if (node.IsExpandedOnce || node == root)
                    ReadChildrenDeep(node);
                if (node.IsExpanded && node.ChildList.Count == 0 && node != root)
                    node.SetExpanded(false);
            }
            FullUpdate();
            RaiseSelectionChangedIfNeeded();
        }

        private void ReadChildrenDeep(TreeNodeAdv node)
        {
            ReadChildren(node);
            foreach (var child in node.ChildList)
            {
                if (child.IsExpandedOnce)
                    ReadChildrenDeep(child);
            }
        }

        private void EnsureRowMap()
        {
            if (!needsRowMap && updateCount == 0)
                return;
            needsRowMap = updateCount > 0;
            foreach (var node in rowMap)
                node.Row = -1;
            rowMap.Clear();
            AddRows(root);
        }

        private void AddRows(TreeNodeAdv parent)
        {
            foreach (var node in parent.ChildList)
            {
                node.Row = rowMap.Count;
                rowMap.Add(node);
                if (node.IsExpanded)
                    AddRows(node);
            }
        }

        private class TreeColumnCollection : Collection<TreeColumn>
        {
            private readonly TreeViewAdv tree;

            public TreeColumnCollection(TreeViewAdv tree)
            {
                this.tree = tree;
            }

            protected override void InsertItem(int index, TreeColumn item)
            {
                item.Owner = tree;
                base.InsertItem(index, item);
                tree.FullUpdate();
            }

            protected override void RemoveItem(int index)
            {
                this[index].Owner = null;
                base.RemoveItem(index);
                tree.FullUpdate();
            }

            protected override void SetItem(int index, TreeColumn item)
            {
                this[index].Owner = null;
                item.Owner = tree;
                base.SetItem(index, item);
                tree.FullUpdate();
            }

            protected override void ClearItems()
            {
                foreach (var column in this)
                    column.Owner = null;
                base.ClearItems();
                tree.FullUpdate();
            }
        }

        private class NodeControlsCollection : Collection<NodeControl>
        {
            private readonly TreeViewAdv tree;

            public NodeControlsCollection(TreeViewAdv tree)
            {
                this.tree = tree;
            }

            protected override void InsertItem(int index, NodeControl item)
            {
                if (item.Parent != null && item.Parent != tree)
                    item.Parent.NodeControls.Remove(item);
                if (Contains(item))
                    return;
                item.SetParent(tree);
                base.InsertItem(index, item);
                tree.FullUpdate();
            }

            protected override void RemoveItem(int index)
            {
                this[index].SetParent(null);
                base.RemoveItem(index);
                tree.FullUpdate();
            }

            protected override void SetItem(int index, NodeControl item)
            {
                this[index].SetParent(null);
                item.SetParent(tree);
                base.SetItem(index, item);
                tree.FullUpdate();
            }

            protected override void ClearItems()
            {
                foreach (var control in this)
                    control.SetParent(null);
                base.ClearItems();
                tree.FullUpdate();
            }
        }
    }
}
