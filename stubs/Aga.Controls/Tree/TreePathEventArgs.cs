// Stands in for the TreeViewAdv library (not served): a model change below one path.
using System;

namespace Aga.Controls.Tree
{
    public class TreePathEventArgs : EventArgs
    {
        public TreePathEventArgs()
            : this(TreePath.Empty)
        {
        }

        public TreePathEventArgs(TreePath path)
        {
            Path = path ?? TreePath.Empty;
        }

        public TreePath Path { get; private set; }
    }
}
