// Stands in for the TreeViewAdv library (not served): the expand/collapse box in front of a node with children.
using System.Drawing;

namespace Aga.Controls.Tree.NodeControls
{
    internal class NodePlusMinus : NodeControl
    {
        public override Size MeasureSize(TreeNodeAdv node, DrawContext context)
        {
            return new Size(Parent != null ? Parent.Indent : 16, 9);
        }

        public override void Draw(TreeNodeAdv node, DrawContext context)
        {
            var g = context.Graphics;
            var bounds = context.Bounds;
            var box = new Rectangle(bounds.X + (bounds.Width - 9) / 2, bounds.Y + (bounds.Height - 9) / 2, 8, 8);
            g.FillRectangle(SystemBrushes.Window, box);
            g.DrawRectangle(SystemPens.ControlDark, box);
            int midY = box.Y + 4, midX = box.X + 4;
            g.DrawLine(SystemPens.ControlText, box.X + 2, midY, box.Right - 2, midY);
            if (!node.IsExpanded)
                g.DrawLine(SystemPens.ControlText, midX, box.Y + 2, midX, box.Bottom - 2);
        }
    }
}
