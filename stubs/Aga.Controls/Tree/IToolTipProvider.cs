// Stands in for the TreeViewAdv library (not served): gives the tool tip of a node control on a node.
using Aga.Controls.Tree.NodeControls;

namespace Aga.Controls.Tree
{
    public interface IToolTipProvider
    {
        string GetToolTip(TreeNodeAdv node, NodeControl nodeControl);
    }
}
