// Stands in for the TreeViewAdv library (not served): mouse, keyboard, drag and drop and tool tips of the
// tree view.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree.NodeControls;

namespace Aga.Controls.Tree
{
    public partial class TreeViewAdv
    {
        private TreeNodeAdv mouseDownNode;
        private Point mouseDownPoint;
        private bool selectOnMouseUp;
        private TreeColumn resizingColumn;
        private int resizeStartX, resizeStartWidth;
        private DropPosition dropPosition;
        private ToolTip toolTip;
        private string toolTipText;

        public event EventHandler<TreeNodeAdvMouseEventArgs> NodeMouseClick;

        public event EventHandler<TreeNodeAdvMouseEventArgs> NodeMouseDoubleClick;

        public event EventHandler<TreeColumnEventArgs> ColumnWidthChanged;

        public event ItemDragEventHandler ItemDrag;

        public bool ShowNodeToolTips { get; set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IToolTipProvider DefaultToolTipProvider { get; set; }

        public bool DisplayDraggingNodes { get; set; }

        /// <summary>The node a drag is over and where the dragged items would land.</summary>
        [Browsable(false)]
        public DropPosition DropPosition
        {
            get { return dropPosition; }
        }

        internal void OnColumnWidthChanged(TreeColumn column)
        {
            FullUpdate();
            ColumnWidthChanged?.Invoke(this, new TreeColumnEventArgs(column));
        }

        /// <summary>Drags the selected nodes (as TreeNodeAdv[]).</summary>
        public void DoDragDropSelectedNodes(DragDropEffects allowedEffects)
        {
            if (selection.Count > 0)
                DoDragDrop(selection.ToArray(), allowedEffects);
        }

        protected virtual void OnItemDrag(MouseButtons buttons, object item)
        {
            ItemDrag?.Invoke(this, new ItemDragEventArgs(buttons, item));
        }

        private TreeNodeAdvMouseEventArgs CreateMouseArgs(MouseEventArgs e, NodeControlInfo info)
        {
            return new TreeNodeAdvMouseEventArgs(e)
            {
                Node = info.Node,
                Control = info.Control,
                ModifierKeys = ModifierKeys
            };
        }

        private TreeColumn GetColumnBorderAt(Point p)
        {
            if (!UseColumns || p.Y >= ColumnHeaderHeight)
                return null;
            foreach (var column in GetColumnBounds())
            {
                if (Math.Abs(p.X - column.Value.Right) <= 3)
                    return column.Key;
            }
            return null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!Focused)
                Focus();
            base.OnMouseDown(e);
            if (UseColumns && e.Y < ColumnHeaderHeight)
            {
                resizingColumn = GetColumnBorderAt(e.Location);
                if (resizingColumn != null)
                {
                    resizeStartX = e.X;
                    resizeStartWidth = resizingColumn.Width;
                }
                return;
            }
            var info = GetNodeControlInfoAt(e.Location);
            var node = info.Node;
            mouseDownNode = node;
            mouseDownPoint = e.Location;
            selectOnMouseUp = false;
            if (node == null)
            {
                if (e.Button == MouseButtons.Left && ModifierKeys == Keys.None)
                    ClearSelection();
                return;
            }
            if (e.Button == MouseButtons.Left && GetPlusMinusBounds(node).Contains(e.Location) && !node.IsLeaf)
            {
                node.IsExpanded = !node.IsExpanded;
                mouseDownNode = null;
                return;
            }
            var args = CreateMouseArgs(e, info);
            if (info.Control != null)
                info.Control.MouseDown(args);
            if (args.Handled)
                return;
            bool multi = SelectionMode != TreeSelectionMode.Single;
            if (multi && (ModifierKeys & Keys.Control) != 0 && e.Button == MouseButtons.Left)
            {
                node.IsSelected = !node.IsSelected;
                CurrentNode = node;
                SelectionStart = node;
            }
            else if (multi && (ModifierKeys & Keys.Shift) != 0 && SelectionStart != null && e.Button == MouseButtons.Left)
            {
                SelectRange(SelectionStart, node);
            }
            else if (node.IsSelected && (e.Button != MouseButtons.Left || selection.Count > 1))
            {
                // keeps a multi-selection for a drag or a context menu
                CurrentNode = node;
                selectOnMouseUp = e.Button == MouseButtons.Left;
            }
            else
            {
                SelectedNode = node;
            }
        }

        private void SelectRange(TreeNodeAdv from, TreeNodeAdv to)
        {
            EnsureRowMap();
            if (from.Row < 0 || to.Row < 0)
            {
                SelectedNode = to;
                return;
            }
            BeginUpdate();
            ClearSelectionCore();
            for (int row = Math.Min(from.Row, to.Row); row <= Math.Max(from.Row, to.Row); row++)
            {
                var node = rowMap[row];
                if (SelectionMode != TreeSelectionMode.MultiSameParent || node.Parent == from.Parent)
                    selection.Add(node);
            }
            selectionChanged = true;
            CurrentNode = to;
            EndUpdate();
            RaiseSelectionChangedIfNeeded();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (resizingColumn != null)
            {
                resizingColumn = null;
                return;
            }
            var info = GetNodeControlInfoAt(e.Location);
            if (info.Node == null || info.Node != mouseDownNode)
            {
                mouseDownNode = null;
                return;
            }
            mouseDownNode = null;
            if (selectOnMouseUp)
                SelectedNode = info.Node;
            var args = CreateMouseArgs(e, info);
            if (info.Control != null)
                info.Control.MouseUp(args);
            if (!args.Handled)
                NodeMouseClick?.Invoke(this, args);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            var info = GetNodeControlInfoAt(e.Location);
            if (info.Node == null || GetPlusMinusBounds(info.Node).Contains(e.Location))
                return;
            var args = CreateMouseArgs(e, info);
            if (info.Control != null)
                info.Control.MouseDoubleClick(args);
            if (!args.Handled)
                NodeMouseDoubleClick?.Invoke(this, args);
            if (!args.Handled && e.Button == MouseButtons.Left && !info.Node.IsLeaf && EditingNode == null)
                info.Node.IsExpanded = !info.Node.IsExpanded;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (resizingColumn != null)
            {
                resizingColumn.Width = Math.Max(5, resizeStartWidth + e.X - resizeStartX);
                return;
            }
            Cursor = GetColumnBorderAt(e.Location) != null ? Cursors.VSplit : Cursors.Default;
            if (e.Button == MouseButtons.Left && mouseDownNode != null && selection.Count > 0)
            {
                var drag = SystemInformation.DragSize;
                if (Math.Abs(e.X - mouseDownPoint.X) > drag.Width || Math.Abs(e.Y - mouseDownPoint.Y) > drag.Height)
                {
                    mouseDownNode = null;
                    selectOnMouseUp = false;
                    OnItemDrag(e.Button, selection.ToArray());
                }
                return;
            }
            UpdateToolTip(e.Location);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            UpdateToolTip(new Point(-1, -1));
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            FirstVisibleRow -= e.Delta / 120 * SystemInformation.MouseWheelScrollLines;
        }

        private void UpdateToolTip(Point p)
        {
            string text = null;
            if (ShowNodeToolTips)
            {
                var info = GetNodeControlInfoAt(p);
                if (info.Node != null && info.Control != null)
                {
                    text = info.Control.GetToolTip(info.Node);
                    if (text == null && DefaultToolTipProvider != null)
                        text = DefaultToolTipProvider.GetToolTip(info.Node, info.Control);
                }
            }
            if (text == toolTipText)
                return;
            toolTipText = text;
            if (toolTip == null)
                toolTip = new ToolTip();
            toolTip.SetToolTip(this, text);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.PageUp:
                case Keys.PageDown:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled || EditingNode != null)
                return;
            if (CurrentNode != null)
            {
                foreach (var control in NodeControls.ToList())
                {
                    control.KeyDown(e);
                    if (e.Handled)
                        return;
                }
            }
            EnsureRowMap();
            var node = CurrentNode;
            int row = node != null ? node.Row : -1;
            TreeNodeAdv target = null;
            switch (e.KeyCode)
            {
                case Keys.Up:
                    target = row > 0 ? rowMap[row - 1] : (row < 0 && rowMap.Count > 0 ? rowMap[0] : null);
                    break;
                case Keys.Down:
                    target = row + 1 < rowMap.Count ? rowMap[row + 1] : null;
                    break;
                case Keys.Home:
                    target = rowMap.FirstOrDefault();
                    break;
                case Keys.End:
                    target = rowMap.LastOrDefault();
                    break;
                case Keys.PageUp:
                    if (rowMap.Count > 0)
                        target = rowMap[Math.Max(0, row - Math.Max(1, PageRowCountFrom(firstVisibleRow)))];
                    break;
                case Keys.PageDown:
                    if (rowMap.Count > 0)
                        target = rowMap[Math.Min(rowMap.Count - 1, row + Math.Max(1, PageRowCountFrom(firstVisibleRow)))];
                    break;
                case Keys.Left:
                    if (node != null && node.IsExpanded)
                        node.Collapse();
                    else if (node != null && node.Parent != root)
                        target = node.Parent;
                    break;
                case Keys.Right:
                    if (node != null && !node.IsLeaf && !node.IsExpanded)
                        node.Expand();
                    else if (node != null && node.IsExpanded && node.ChildList.Count > 0)
                        target = node.ChildList[0];
                    break;
                case Keys.Add:
                    node?.Expand();
                    break;
                case Keys.Subtract:
                    node?.Collapse();
                    break;
                case Keys.Multiply:
                    node?.ExpandAll();
                    break;
                default:
                    return;
            }
            e.Handled = true;
            if (target == null)
                return;
            if (e.Shift && SelectionMode != TreeSelectionMode.Single && SelectionStart != null)
                SelectRange(SelectionStart, target);
            else
                SelectedNode = target;
            ScrollTo(target);
        }

        private string searchText = string.Empty;
        private DateTime lastSearchKey;

        /// <summary>Typing letters selects the next row whose text (of a node control with incremental search) starts with them.</summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.Handled || EditingNode != null || char.IsControl(e.KeyChar))
                return;
            var controls = NodeControls.OfType<BaseTextControl>().Where(c => c.IncrementalSearchEnabled).ToList();
            if (controls.Count == 0)
                return;
            e.Handled = true;
            if ((DateTime.Now - lastSearchKey).TotalSeconds > 1)
                searchText = string.Empty;
            lastSearchKey = DateTime.Now;
            searchText += e.KeyChar;
            EnsureRowMap();
            int start = CurrentNode != null && CurrentNode.Row >= 0 ? CurrentNode.Row : 0;
            if (searchText.Length == 1)
                start++;
            for (int i = 0; i < rowMap.Count; i++)
            {
                var node = rowMap[(start + i) % rowMap.Count];
                if (controls.Any(c => c.GetLabel(node).StartsWith(searchText, StringComparison.CurrentCultureIgnoreCase)))
                {
                    SelectedNode = node;
                    return;
                }
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            var p = PointToClient(new Point(drgevent.X, drgevent.Y));
            UpdateDropPosition(p);
            if (p.Y < ColumnHeaderHeight + 10)
                FirstVisibleRow--;
            else if (p.Y > ColumnHeaderHeight + ViewHeight - 10)
                FirstVisibleRow++;
            base.OnDragOver(drgevent);
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            UpdateDropPosition(PointToClient(new Point(drgevent.X, drgevent.Y)));
            base.OnDragEnter(drgevent);
        }

        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
            SetDropPosition(new DropPosition());
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            SetDropPosition(new DropPosition());
        }

        private void UpdateDropPosition(Point p)
        {
            var node = GetNodeAt(p);
            var position = NodePosition.Inside;
            if (node != null)
            {
                var row = GetRowBounds(node.Row);
                int quarter = Math.Max(1, row.Height / 4);
                if (p.Y < row.Y + quarter)
                    position = NodePosition.Before;
                else if (p.Y >= row.Bottom - quarter)
                    position = NodePosition.After;
            }
            SetDropPosition(new DropPosition { Node = node, Position = position });
        }

        private void SetDropPosition(DropPosition value)
        {
            if (dropPosition.Node == value.Node && dropPosition.Position == value.Position)
                return;
            dropPosition = value;
            Invalidate();
        }

        private void DrawDropMark(Graphics g)
        {
            var node = dropPosition.Node;
            if (node == null || node.Row < 0)
                return;
            var row = GetRowBounds(node.Row);
            using (var pen = new Pen(DragDropMarkColor, 2))
            {
                if (dropPosition.Position == NodePosition.Inside)
                    g.DrawRectangle(pen, row.X + 1, row.Y + 1, ViewWidth - 3, row.Height - 3);
                else
                {
                    int y = dropPosition.Position == NodePosition.Before ? row.Y + 1 : row.Bottom - 1;
                    g.DrawLine(pen, row.X, y, ViewWidth, y);
                }
            }
        }
    }
}
