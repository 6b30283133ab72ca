namespace Ranorex.Integrations.TestRail.Controls.ViewModels.TreeView
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using Ranorex.Mvvm;

    /// <summary>
    /// Convert the data model to a displayable tree, adding checkboxes to allow for item selection
    /// </summary>
    /// <typeparam name="TConatiner">the type to be a container of other types (e.g. project may contain test suites)</typeparam>
    /// <typeparam name="TSuite">the type to be a suite to contain test cases (e.g. test suite may contain test cases)</typeparam>
    internal class TreeViewModel<TConatiner, TSuite> : Bindable where TConatiner : IHaveChildren
    {
        public TreeViewModel(ITreeViewHost host, params TConatiner[] root)
        {
            this.Root = new ReadOnlyCollection<TreeNodeViewModel.Root>(
                root.Select(x => new TreeNodeViewModel.Root(host, x)).ToList());
        }

        public ReadOnlyCollection<TreeNodeViewModel.Root> Root { get; }

        /// <summary>
        /// Looks only one level below each root; suites nested deeper are not returned, and mixed
        /// (null) suites are excluded.
        /// </summary>
        public IEnumerable<TSuite> GetSelectedSuites()
        {
            return this.Root
                .SelectMany(r => r.Children)
                .Where(c => c.Data is TSuite && (c.IsChecked ?? false))
                .Select(c => c.Data)
                .Cast<TSuite>()
                .ToList();
        }

        public IEnumerable<T> GetSelectedItems<T>() where T: class
        {
            List<T> result = new List<T>();
            foreach (var root in this.Root)
            {
                this.CollectSelectedItems(root, result);
            }

            return result;
        }

        /// <summary>
        /// Walks the full tree; a matching node is added only when fully checked, and children are
        /// visited whether or not the parent matched.
        /// </summary>
        private void CollectSelectedItems<T>(TreeNodeViewModel node, List<T> result) where T: class
        {
            if (node.Data is T item)
            {
                if (node.IsChecked.HasValue && node.IsChecked.Value)
                {
                    result.Add(item);
                }
            }
            
            foreach (var child in node.Children)
            {
                this.CollectSelectedItems(child, result);
            }
        }
    }
}
