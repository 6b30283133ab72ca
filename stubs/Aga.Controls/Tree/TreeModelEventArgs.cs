// Stands in for the TreeViewAdv library (not served): children of one parent that were changed, inserted or removed.
namespace Aga.Controls.Tree
{
    public class TreeModelEventArgs : TreePathEventArgs
    {
        public TreeModelEventArgs(TreePath parent, object[] children)
            : this(parent, null, children)
        {
        }

        public TreeModelEventArgs(TreePath parent, int[] indices, object[] children)
            : base(parent)
        {
            Indices = indices ?? new int[0];
            Children = children ?? new object[0];
        }

        public object[] Children { get; private set; }

        public int[] Indices { get; private set; }
    }
}
