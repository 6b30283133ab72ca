// Stands in for the TreeViewAdv library (not served): selection and the current node of the tree view.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Aga.Controls.Tree
{
    public partial class TreeViewAdv
    {
        private bool selectionChanged;
        private TreeNodeAdv currentNode;

        public TreeSelectionMode SelectionMode { get; set; }

        public event EventHandler SelectionChanged;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ReadOnlyCollection<TreeNodeAdv> SelectedNodes
        {
            get { return selection.ToList().AsReadOnly(); }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TreeNodeAdv SelectedNode
        {
            // This stub returns the first node in the selection list. The library's TreeViewAdv
            // returns CurrentNode when that node is selected, and only otherwise the first
            // selected node, so after a Ctrl-click or a range selection the two can give different
            // nodes.
            get { return selection.Count > 0 ? selection[0] : null; }
            set
            {
                if (value == SelectedNode && selection.Count <= 1)
                    return;
                ClearSelectionCore();
                if (value != null && value != root)
                {
                    selection.Add(value);
                    CurrentNode = value;
                    SelectionStart = value;
                    EnsureVisible(value);
                }
                selectionChanged = true;
                RaiseSelectionChangedIfNeeded();
            }
        }

        /// <summary>The node that has the keyboard focus.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TreeNodeAdv CurrentNode
        {
            get { return currentNode; }
            internal set
            {
                currentNode = value;
                Invalidate();
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TreeNodeAdv SelectionStart { get; set; }

        public void ClearSelection()
        {
            ClearSelectionCore();
            RaiseSelectionChangedIfNeeded();
        }

        internal bool IsNodeSelected(TreeNodeAdv node)
        {
            return selection.Contains(node);
        }

        internal void SetNodeSelected(TreeNodeAdv node, bool value)
        {
            if (value == selection.Contains(node) || node == root)
                return;
            if (value)
            {
                if (SelectionMode == TreeSelectionMode.Single)
                    ClearSelectionCore();
                else if (SelectionMode == TreeSelectionMode.MultiSameParent && selection.Count > 0 && selection[0].Parent != node.Parent)
                    ClearSelectionCore();
                selection.Add(node);
                CurrentNode = node;
            }
            else
            {
                selection.Remove(node);
            }
            selectionChanged = true;
            RaiseSelectionChangedIfNeeded();
        }

        private void ClearSelectionCore()
        {
            if (selection.Count > 0)
            {
                selection.Clear();
                selectionChanged = true;
            }
        }

        private void RaiseSelectionChangedIfNeeded()
        {
            if (!selectionChanged || updateCount > 0)
                return;
            selectionChanged = false;
            Invalidate();
            OnSelectionChanged();
        }

        protected virtual void OnSelectionChanged()
        {
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Expands the node's parents and scrolls the node into view.</summary>
        public void EnsureVisible(TreeNodeAdv node)
        {
            if (node == null || node == root)
                return;
            for (var parent = node.Parent; parent != null && parent != root; parent = parent.Parent)
            {
                if (!parent.IsExpanded)
                    parent.Expand();
            }
            ScrollTo(node);
        }

        /// <summary>Scrolls so that the node's row is in view.</summary>
        public void ScrollTo(TreeNodeAdv node)
        {
            EnsureRowMap();
            if (node == null || node.Row < 0)
                return;
            if (node.Row < FirstVisibleRow)
            {
                FirstVisibleRow = node.Row;
            }
            else
            {
                int pageRows = PageRowCountFrom(FirstVisibleRow);
                if (node.Row >= FirstVisibleRow + pageRows)
                    FirstVisibleRow = Math.Max(0, node.Row - Math.Max(1, PageRowCountUpTo(node.Row)) + 1);
            }
        }
    }
}
