// Stands in for the TreeViewAdv library (not served): the node control drawn at a point of the tree.
using System.Drawing;
using Aga.Controls.Tree.NodeControls;

namespace Aga.Controls.Tree
{
    public struct NodeControlInfo
    {
        public static readonly NodeControlInfo Empty = new NodeControlInfo(null, Rectangle.Empty, null);

        public NodeControlInfo(NodeControl control, Rectangle bounds, TreeNodeAdv node)
        {
            Control = control;
            Bounds = bounds;
            Node = node;
        }

        public NodeControl Control { get; }

        public Rectangle Bounds { get; }

        public TreeNodeAdv Node { get; }
    }
}
