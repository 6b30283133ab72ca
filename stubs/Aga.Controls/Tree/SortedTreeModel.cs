// Stands in for the TreeViewAdv library (not served): shows another model's children in sorted order.
using System;
using System.Collections;
using System.Linq;

namespace Aga.Controls.Tree
{
    public class SortedTreeModel : ITreeModel
    {
        private readonly ITreeModel innerModel;
        private IComparer comparer;

        public SortedTreeModel(ITreeModel innerModel)
        {
            // The library answers the inner NodesChanged with StructureChanged; this stub forwards
            // it as NodesChanged.
            this.innerModel = innerModel;
            // inserted or removed children change the sorted order, so the parent is read anew
            innerModel.NodesChanged += (s, e) => NodesChanged?.Invoke(this, new TreeModelEventArgs(e.Path, e.Children));
            innerModel.NodesInserted += (s, e) => OnStructureChanged(new TreePathEventArgs(e.Path));
            innerModel.NodesRemoved += (s, e) => OnStructureChanged(new TreePathEventArgs(e.Path));
            innerModel.StructureChanged += (s, e) => OnStructureChanged(e);
        }

        public ITreeModel InnerModel
        {
            get { return innerModel; }
        }

        /// <summary>Orders the children; null orders them by their text.</summary>
        public IComparer Comparer
        {
            get { return comparer; }
            set
            {
                comparer = value;
                OnStructureChanged(new TreePathEventArgs());
            }
        }

        public IEnumerable GetChildren(TreePath treePath)
        {
            // The library's SortedTreeModel leaves the inner order as it is when Comparer is null;
            // sorting by text there is this stub's own.
            var children = innerModel.GetChildren(treePath).Cast<object>().ToList();
            if (comparer != null)
                children.Sort(comparer.Compare);
            else
                children.Sort((a, b) => string.Compare(Convert.ToString(a), Convert.ToString(b), StringComparison.CurrentCultureIgnoreCase));
            return children;
        }

        public bool IsLeaf(TreePath treePath)
        {
            return innerModel.IsLeaf(treePath);
        }

        public event EventHandler<TreeModelEventArgs> NodesChanged;

        public event EventHandler<TreeModelEventArgs> NodesInserted;

        public event EventHandler<TreeModelEventArgs> NodesRemoved;

        public event EventHandler<TreePathEventArgs> StructureChanged;

        private void OnStructureChanged(TreePathEventArgs args)
        {
            StructureChanged?.Invoke(this, args);
        }
    }
}
