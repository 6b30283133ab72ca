// Stands in for the TreeViewAdv library (not served): row and column geometry, scrolling and drawing of the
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
        private const int HeaderHeight = 20;
        private readonly NodePlusMinus plusMinus = new NodePlusMinus();
        private VScrollBar vScrollBar;
        private bool showVScroll, showHScroll;
        private HScrollBar hScrollBar;
        private int firstVisibleRow;
        private int offsetX;
        private int rowHeight = 16;
        private bool useColumns;
        private BorderStyle borderStyle = BorderStyle.Fixed3D;

        [DefaultValue(16)]
        public int RowHeight
        {
            get { return rowHeight; }
            set
            {
                // A height below 1 becomes 1 in this stub; the library's setter throws
                // ArgumentOutOfRangeException for zero or less.
                rowHeight = Math.Max(1, value);
                if (RowLayout != null)
                    RowLayout.PreferredRowHeight = rowHeight;
                FullUpdate();
            }
        }

        /// <summary>Gives each row its own height; null for rows of RowHeight.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IRowLayout RowLayout { get; set; }

        /// <summary>
        /// The stub only stores this flag; in the library, setting it swaps in a row layout that
        /// measures each row, or goes back to fixed-height rows, and updates the tree.
        /// </summary>
        public bool AutoRowHeight { get; set; }

        /// <summary>
        /// Indent, ShowLines, ShowPlusMinus, FullRowSelect and HideSelection are plain properties
        /// in this stub, so a change shows only at the next paint; the library's setters update the
        /// view themselves.
        /// </summary>
        [DefaultValue(19)]
        public int Indent { get; set; } = 19;

        public bool ShowLines { get; set; } = true;

        public bool ShowPlusMinus { get; set; } = true;

        public bool FullRowSelect { get; set; }

        public bool HideSelection { get; set; }

        public GridLineStyle GridLineStyle { get; set; }

        public Color LineColor { get; set; } = SystemColors.ControlDark;

        public Color DragDropMarkColor { get; set; } = Color.Black;

        public bool UseColumns
        {
            get { return useColumns; }
            set
            {
                useColumns = value;
                FullUpdate();
            }
        }

        public BorderStyle BorderStyle
        {
            get { return borderStyle; }
            set
            {
                borderStyle = value;
                UpdateStyles();
                Invalidate();
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                if (borderStyle == BorderStyle.FixedSingle)
                    cp.Style |= 0x00800000; // WS_BORDER
                else if (borderStyle == BorderStyle.Fixed3D)
                    cp.ExStyle |= 0x00000200; // WS_EX_CLIENTEDGE
                return cp;
            }
        }

        [Browsable(false)]
        public int ColumnHeaderHeight
        {
            get { return UseColumns ? HeaderHeight : 0; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int FirstVisibleRow
        {
            get { return firstVisibleRow; }
            set
            {
                EnsureRowMap();
                // The stub clamps the row into the range that keeps the last page full; the
                // library passes it straight to its vertical scroll bar, which throws
                // ArgumentOutOfRangeException outside Minimum to Maximum.
                int max = Math.Max(0, rowMap.Count - PageRowCountUpTo(rowMap.Count - 1));
                value = Math.Max(0, Math.Min(value, max));
                if (firstVisibleRow == value)
                    return;
                firstVisibleRow = value;
                if (showVScroll && vScrollBar.Value != value && value <= vScrollBar.Maximum)
                    vScrollBar.Value = value;
                UpdateEditorBounds();
                Invalidate();
            }
        }

        /// <summary>How far the columns are scrolled to the left, in pixels.</summary>
        [Browsable(false)]
        public int OffsetX
        {
            get { return offsetX; }
            private set
            {
                offsetX = Math.Max(0, value);
                UpdateEditorBounds();
                Invalidate();
            }
        }

        [Browsable(false)]
        public int HorizontalScrollPosition
        {
            get { return offsetX; }
        }

        private int ViewHeight
        {
            get { return ClientSize.Height - ColumnHeaderHeight - (showHScroll ? hScrollBar.Height : 0); }
        }

        private int ViewWidth
        {
            get { return ClientSize.Width - (showVScroll ? vScrollBar.Width : 0); }
        }

        private void InitScrollBars()
        {
            vScrollBar = new VScrollBar { Visible = false, Minimum = 0 };
            hScrollBar = new HScrollBar { Visible = false, Minimum = 0 };
            vScrollBar.ValueChanged += (s, e) => FirstVisibleRow = vScrollBar.Value;
            hScrollBar.ValueChanged += (s, e) => OffsetX = hScrollBar.Value;
            Controls.Add(vScrollBar);
            Controls.Add(hScrollBar);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            FullUpdate();
        }

        private void UpdateScrollBars()
        {
            if (vScrollBar == null)
                return; // base constructor
            EnsureRowMap();
            // own flags: a scroll bar's Visible reads false while the form is not shown yet
            int contentWidth = UseColumns ? Columns.Where(c => c.IsVisible).Sum(c => c.Width) : 0;
            showHScroll = UseColumns && contentWidth > ClientSize.Width;
            int pageRows = PageRowCountUpTo(rowMap.Count - 1);
            showVScroll = rowMap.Count > 0 && pageRows < rowMap.Count;
            if (UseColumns && !showHScroll && showVScroll && contentWidth > ViewWidth)
            {
                showHScroll = true;
                pageRows = PageRowCountUpTo(rowMap.Count - 1);
            }
            vScrollBar.Visible = showVScroll;
            hScrollBar.Visible = showHScroll;

            vScrollBar.SetBounds(ClientSize.Width - vScrollBar.Width, 0, vScrollBar.Width,
                ClientSize.Height - (showHScroll ? hScrollBar.Height : 0));
            hScrollBar.SetBounds(0, ClientSize.Height - hScrollBar.Height, ViewWidth, hScrollBar.Height);

            if (showVScroll)
            {
                vScrollBar.LargeChange = Math.Max(1, PageRowCountFrom(firstVisibleRow));
                vScrollBar.Maximum = Math.Max(0, rowMap.Count - 1);
                int max = Math.Max(0, rowMap.Count - pageRows);
                firstVisibleRow = Math.Min(firstVisibleRow, max);
                vScrollBar.Value = Math.Min(firstVisibleRow, vScrollBar.Maximum);
            }
            else
            {
                firstVisibleRow = 0;
            }
            if (showHScroll)
            {
                hScrollBar.LargeChange = Math.Max(1, ViewWidth);
                hScrollBar.Maximum = contentWidth;
                offsetX = Math.Min(offsetX, Math.Max(0, contentWidth - ViewWidth));
                hScrollBar.Value = offsetX;
            }
            else
            {
                offsetX = 0;
            }
        }

        /// <summary>Top and height of a row, measured from the first row.</summary>
        private Rectangle GetRowExtent(int row)
        {
            if (RowLayout != null)
                return RowLayout.GetRowBounds(row);
            return new Rectangle(0, row * rowHeight, 0, rowHeight);
        }

        /// <summary>Bounds of a row in client coordinates.</summary>
        public Rectangle GetRowBounds(int row)
        {
            var extent = GetRowExtent(row);
            int top = ColumnHeaderHeight + extent.Y - GetRowExtent(firstVisibleRow).Y;
            return new Rectangle(0, top, Math.Max(ViewWidth, ContentWidth), extent.Height);
        }

        private int ContentWidth
        {
            get { return UseColumns ? Columns.Where(c => c.IsVisible).Sum(c => c.Width) : ViewWidth; }
        }

        private int GetRowAt(Point point)
        {
            if (point.Y < ColumnHeaderHeight)
                return -1;
            EnsureRowMap();
            if (RowLayout != null)
                return RowLayout.GetRowAt(point);
            int row = firstVisibleRow + (point.Y - ColumnHeaderHeight) / rowHeight;
            return row < rowMap.Count ? row : -1;
        }

        private int PageRowCountFrom(int first)
        {
            int height = ViewHeight, sum = 0, count = 0;
            for (int row = first; row < rowMap.Count; row++)
            {
                sum += GetRowExtent(row).Height;
                if (sum > height)
                    break;
                count++;
            }
            return count;
        }

        private int PageRowCountUpTo(int last)
        {
            int height = ViewHeight, sum = 0, count = 0;
            for (int row = last; row >= 0; row--)
            {
                sum += GetRowExtent(row).Height;
                if (sum > height)
                    break;
                count++;
            }
            return count;
        }

        public TreeNodeAdv GetNodeAt(Point point)
        {
            int row = GetRowAt(point);
            return row >= 0 && row < rowMap.Count ? rowMap[row] : null;
        }

        public NodeControlInfo GetNodeControlInfoAt(Point point)
        {
            var node = GetNodeAt(point);
            if (node == null)
                return NodeControlInfo.Empty;
            // The cells here leave out the expand/collapse box, so a point on it gives a null
            // control; the library's lookup returns the plus-minus control there.
            foreach (var cell in GetCells(node))
            {
                if (cell.Bounds.Contains(point))
                    return new NodeControlInfo(cell.Control, cell.Bounds, node);
            }
            return new NodeControlInfo(null, Rectangle.Empty, node);
        }

        /// <summary>Left and width of each column on the screen (one column over the whole width without columns).</summary>
        private IEnumerable<KeyValuePair<TreeColumn, Rectangle>> GetColumnBounds()
        {
            if (!UseColumns)
            {
                yield return new KeyValuePair<TreeColumn, Rectangle>(null, new Rectangle(0, 0, ViewWidth, ColumnHeaderHeight));
                yield break;
            }
            int x = -offsetX;
            foreach (var column in Columns.Where(c => c.IsVisible))
            {
                yield return new KeyValuePair<TreeColumn, Rectangle>(column, new Rectangle(x, 0, column.Width, ColumnHeaderHeight));
                x += column.Width;
            }
        }

        private struct Cell
        {
            public NodeControl Control;
            public Rectangle Bounds;
        }

        /// <summary>Draws the expand/collapse box; its IsVisibleValueNeeded hides it on single nodes.</summary>
        [Browsable(false)]
        public NodeControl PlusMinusControl
        {
            get { return plusMinus; }
        }

        /// <summary>Scroll offsets: X in pixels, Y in rows.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Point ScrollPosition
        {
            get { return new Point(offsetX, firstVisibleRow); }
            set
            {
                FirstVisibleRow = value.Y;
                if (showHScroll)
                    hScrollBar.Value = Math.Max(hScrollBar.Minimum, Math.Min(value.X, hScrollBar.Maximum));
                else
                    OffsetX = 0;
            }
        }

        /// <summary>Selected rows of an unfocused tree are drawn grey; else as when it has the focus.</summary>
        public bool InactiveSelection { get; set; } = true;

        private Rectangle GetPlusMinusBounds(TreeNodeAdv node)
        {
            var column = GetColumnBounds().FirstOrDefault();
            var row = GetRowBounds(node.Row);
            if (!ShowPlusMinus || node.IsLeaf || !plusMinus.IsVisible(node))
                return Rectangle.Empty;
            return new Rectangle(column.Value.X + (node.Level - 1) * Indent, row.Y, Indent, row.Height);
        }

        /// <summary>Bounds of every node control on the node's row, in client coordinates.</summary>
        private List<Cell> GetCells(TreeNodeAdv node)
        {
            var cells = new List<Cell>();
            if (node.Row < 0)
                return cells;
            var row = GetRowBounds(node.Row);
            var context = CreateDrawContext(null, node, Rectangle.Empty);
            bool first = true;
            foreach (var column in GetColumnBounds())
            {
                int x = column.Value.X, right = column.Value.Right;
                if (first)
                    x += (node.Level - 1) * Indent + (ShowPlusMinus ? Indent : 0);
                first = false;
                var controls = NodeControls.Where(c => (!UseColumns || c.ParentColumn == column.Key) && c.IsVisible(node)).ToList();
                for (int i = 0; i < controls.Count; i++)
                {
                    var control = controls[i];
                    x += control.LeftMargin;
                    context.Bounds = new Rectangle(x, row.Y, Math.Max(0, right - x), row.Height);
                    int width = i == controls.Count - 1 ? Math.Max(0, right - x) : control.MeasureSize(node, context).Width;
                    cells.Add(new Cell { Control = control, Bounds = new Rectangle(x, row.Y, width, row.Height) });
                    x += width;
                }
            }
            return cells;
        }

        private DrawContext CreateDrawContext(Graphics graphics, TreeNodeAdv node, Rectangle bounds)
        {
            var mode = DrawSelectionMode.None;
            if (node.IsSelected && !(HideSelection && !Focused))
                mode = FullRowSelect ? DrawSelectionMode.FullRowSelect
                    : (Focused || !InactiveSelection ? DrawSelectionMode.Active : DrawSelectionMode.Inactive);
            return new DrawContext
            {
                Graphics = graphics,
                Bounds = bounds,
                Font = Font,
                DrawSelection = mode,
                DrawFocus = Focused && node == CurrentNode,
                Enabled = Enabled,
                CurrentEditorOwner = CurrentEditorOwner
            };
        }

        public event EventHandler<TreeViewRowDrawEventArgs> RowDraw;

        protected virtual void OnRowDraw(PaintEventArgs e, TreeNodeAdv node, DrawContext context, int row, Rectangle rowRect)
        {
            RowDraw?.Invoke(this, new TreeViewRowDrawEventArgs(e.Graphics, e.ClipRectangle, node, context, row, rowRect));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(BackColor);
            EnsureRowMap();
            int bottom = ColumnHeaderHeight + ViewHeight;
            for (int row = firstVisibleRow; row < rowMap.Count; row++)
            {
                var rowRect = GetRowBounds(row);
                if (rowRect.Y >= bottom)
                    break;
                DrawRow(e, rowMap[row], rowRect);
            }
            if (GridLineStyle.HasFlag(GridLineStyle.Vertical) && UseColumns)
            {
                using (var pen = new Pen(LineColor))
                {
                    foreach (var column in GetColumnBounds())
                        g.DrawLine(pen, column.Value.Right - 1, ColumnHeaderHeight, column.Value.Right - 1, bottom);
                }
            }
            DrawDropMark(g);
            if (UseColumns)
                DrawHeaders(g);
            base.OnPaint(e);
        }

        private void DrawRow(PaintEventArgs e, TreeNodeAdv node, Rectangle rowRect)
        {
            var g = e.Graphics;
            var context = CreateDrawContext(g, node, rowRect);
            if (context.DrawSelection == DrawSelectionMode.FullRowSelect)
            {
                using (var brush = new SolidBrush(Focused || !InactiveSelection ? SystemColors.Highlight : SystemColors.InactiveBorder))
                    g.FillRectangle(brush, rowRect);
            }
            // the row handlers draw in column coordinates: x = 0 is the left of the first column
            var state = g.Save();
            g.TranslateTransform(-offsetX, 0);
            OnRowDraw(e, node, context, node.Row, rowRect);
            g.Restore(state);
            if (GridLineStyle.HasFlag(GridLineStyle.Horizontal))
            {
                using (var pen = new Pen(LineColor))
                    g.DrawLine(pen, 0, rowRect.Bottom - 1, rowRect.Right, rowRect.Bottom - 1);
            }
            if (ShowLines && ShowPlusMinus)
                DrawLines(g, node, rowRect);
            var plusMinusBounds = GetPlusMinusBounds(node);
            if (!plusMinusBounds.IsEmpty)
            {
                context.Bounds = plusMinusBounds;
                plusMinus.Draw(node, context);
            }
            foreach (var cell in GetCells(node))
            {
                if (cell.Bounds.Width <= 0 || cell.Control == CurrentEditorOwner && node == EditingNode)
                    continue;
                context.Bounds = cell.Bounds;
                var cellState = g.Save();
                g.SetClip(cell.Bounds);
                cell.Control.Draw(node, context);
                g.Restore(cellState);
            }
            if (context.DrawFocus && FullRowSelect)
                ControlPaint.DrawFocusRectangle(g, rowRect);
        }

        /// <summary>Dotted lines joining a node to its parent and to its following siblings.</summary>
        private void DrawLines(Graphics g, TreeNodeAdv node, Rectangle rowRect)
        {
            int columnX = GetColumnBounds().First().Value.X;
            int mid = rowRect.Y + rowRect.Height / 2;
            using (var pen = new Pen(LineColor) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot })
            {
                int x = columnX + (node.Level - 1) * Indent + Indent / 2;
                bool first = node.Parent == root && node.Index == 0;
                g.DrawLine(pen, x, first ? mid : rowRect.Y, x, node.NextNode != null ? rowRect.Bottom : mid);
                g.DrawLine(pen, x, mid, x + Indent / 2, mid);
                for (var parent = node.Parent; parent != null && parent != root; parent = parent.Parent)
                {
                    if (parent.NextNode != null)
                    {
                        int px = columnX + (parent.Level - 1) * Indent + Indent / 2;
                        g.DrawLine(pen, px, rowRect.Y, px, rowRect.Bottom);
                    }
                }
            }
        }

        private void DrawHeaders(Graphics g)
        {
            foreach (var column in GetColumnBounds())
            {
                var r = column.Value;
                g.FillRectangle(SystemBrushes.Control, r);
                ControlPaint.DrawBorder3D(g, r, Border3DStyle.Etched, Border3DSide.Right | Border3DSide.Bottom);
                var flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine;
                if (column.Key.TextAlign == HorizontalAlignment.Center)
                    flags |= TextFormatFlags.HorizontalCenter;
                else if (column.Key.TextAlign == HorizontalAlignment.Right)
                    flags |= TextFormatFlags.Right;
                var textRect = new Rectangle(r.X + 4, r.Y, r.Width - 8, r.Height);
                if (column.Key.SortOrder != SortOrder.None)
                {
                    textRect.Width -= 10;
                    int ax = textRect.Right + 2, ay = r.Y + r.Height / 2;
                    var arrow = column.Key.SortOrder == SortOrder.Ascending
                        ? new[] { new Point(ax, ay + 2), new Point(ax + 8, ay + 2), new Point(ax + 4, ay - 2) }
                        : new[] { new Point(ax, ay - 2), new Point(ax + 8, ay - 2), new Point(ax + 4, ay + 2) };
                    g.FillPolygon(SystemBrushes.ControlDark, arrow);
                }
                TextRenderer.DrawText(g, column.Key.Header, Font, textRect, SystemColors.ControlText, flags);
            }
        }
    }
}
