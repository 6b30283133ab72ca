// Stands in for the TreeViewAdv library (not served): arguments of the tree view's events.
using System;
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree.NodeControls;

namespace Aga.Controls.Tree
{
    public class TreeViewAdvEventArgs : EventArgs
    {
        public TreeViewAdvEventArgs(TreeNodeAdv node)
        {
            Node = node;
        }

        public TreeNodeAdv Node { get; private set; }
    }

    /// <summary>
    /// Carries the node, node control, modifier keys and Handled flag but not the library's
    /// ViewLocation, AbsoluteLocation and ControlBounds, so handlers here cannot tell where in a
    /// cell the mouse was.
    /// </summary>
    public class TreeNodeAdvMouseEventArgs : MouseEventArgs
    {
        public TreeNodeAdvMouseEventArgs(MouseEventArgs args)
            : base(args.Button, args.Clicks, args.X, args.Y, args.Delta)
        {
        }

        public TreeNodeAdv Node { get; internal set; }

        public NodeControl Control { get; internal set; }

        public Keys ModifierKeys { get; internal set; }

        public bool Handled { get; set; }
    }

    public class TreeViewRowDrawEventArgs : PaintEventArgs
    {
        public TreeViewRowDrawEventArgs(Graphics graphics, Rectangle clipRectangle, TreeNodeAdv node, DrawContext context, int row, Rectangle rowRect)
            : base(graphics, clipRectangle)
        {
            Node = node;
            Context = context;
            Row = row;
            RowRect = rowRect;
        }

        public TreeNodeAdv Node { get; private set; }

        public DrawContext Context { get; private set; }

        public int Row { get; private set; }

        public Rectangle RowRect { get; private set; }
    }

    public class TreeColumnEventArgs : EventArgs
    {
        public TreeColumnEventArgs(TreeColumn column)
        {
            Column = column;
        }

        public TreeColumn Column { get; private set; }
    }
}
