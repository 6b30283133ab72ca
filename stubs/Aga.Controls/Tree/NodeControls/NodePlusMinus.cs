// Stands in for the TreeViewAdv library (not served): the expand/collapse box in front of a node with children.
using System.Drawing;
using Aga.Controls.Properties;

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
            var image = node.IsExpanded ? Resources.minus : Resources.plus;
            var bounds = context.Bounds;
            context.Graphics.DrawImageUnscaled(image, bounds.X + (bounds.Width - image.Width) / 2, bounds.Y + (bounds.Height - image.Height) / 2);
        }
    }
}
