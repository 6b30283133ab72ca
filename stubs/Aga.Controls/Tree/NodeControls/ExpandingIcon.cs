// Stands in for the TreeViewAdv library (not served): the place of the busy sign shown while a node reads its
// children in the background. This tree reads children at once, so the sign takes no room and draws nothing.
using System.Drawing;

namespace Aga.Controls.Tree.NodeControls
{
    public class ExpandingIcon : NodeControl
    {
        public override Size MeasureSize(TreeNodeAdv node, DrawContext context)
        {
            return Size.Empty;
        }

        public override void Draw(TreeNodeAdv node, DrawContext context)
        {
        }
    }
}
