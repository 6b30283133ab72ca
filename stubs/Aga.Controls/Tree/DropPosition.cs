// Stands in for the TreeViewAdv library (not served): the node a drag is over and where it would land.
namespace Aga.Controls.Tree
{
    public struct DropPosition
    {
        public TreeNodeAdv Node { get; set; }

        public NodePosition Position { get; set; }
    }
}
