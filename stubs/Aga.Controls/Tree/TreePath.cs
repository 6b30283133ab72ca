// Stands in for the TreeViewAdv library (not served): the path from a model's root to one of its nodes.
using System;

namespace Aga.Controls.Tree
{
    public class TreePath
    {
        public static readonly TreePath Empty = new TreePath();

        private readonly object[] path;

        public TreePath()
        {
            path = new object[0];
        }

        public TreePath(object node)
        {
            path = new[] { node };
        }

        public TreePath(object[] path)
        {
            this.path = path ?? new object[0];
        }

        public TreePath(TreePath parent, object node)
        {
            path = new object[parent.path.Length + 1];
            Array.Copy(parent.path, path, parent.path.Length);
            path[path.Length - 1] = node;
        }

        public object[] FullPath
        {
            get { return path; }
        }

        public object LastNode
        {
            get { return path.Length > 0 ? path[path.Length - 1] : null; }
        }

        public bool IsEmpty()
        {
            return path.Length == 0;
        }
    }
}
