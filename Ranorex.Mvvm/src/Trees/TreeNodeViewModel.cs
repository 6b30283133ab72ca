using Ranorex.Common;
using Ranorex.Common.Collections;
using Ranorex.Common.Extensions;
using Ranorex.Common.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using static Ranorex.Common.Extensions.TreeOperationExtensions;

namespace Ranorex.Mvvm.Trees
{
    /// <summary>
    /// Creates a tree of nodes with <see cref="TreeNodeViewModel{T}" /> as root node.
    /// </summary>
    public static class TreeNodeViewModel
    {
        /// <summary>
        /// Creates a tree with <see cref="TreeNodeViewModel{T}" /> as root node.
        /// </summary>
        public static TreeNodeViewModel<T> Create<T>(T data, params TreeNodeViewModel<T>[] children) =>
            Create(data, children.AsEnumerable());

        /// <summary>
        /// Creates a tree with <see cref="TreeNodeViewModel{T}" /> as root node.
        /// </summary>
        public static TreeNodeViewModel<T> Create<T>(T data, IEnumerable<TreeNodeViewModel<T>> children) =>
            new TreeNodeViewModel<T>(data, children);
    }

    /// <summary>
    /// Represents a generic <see cref="TreeNodeViewModel{T}"/> in a tree with helper methods for collapsing and expanding tree nodes.
    /// </summary>
    public class TreeNodeViewModel<T> : Bindable, IGetChildren<TreeNodeViewModel<T>>, IAddChild<TreeNodeViewModel<T>>
    {
        /// <summary>
        /// Shared list that is only copied into a new collection, never changed, so nodes do not
        /// share children.
        /// </summary>
        private static readonly IList<TreeNodeViewModel<T>> Empty = new List<TreeNodeViewModel<T>>();

        public TreeNodeViewModel(T data) : this(data, Empty)
        {

        }

        public TreeNodeViewModel(T data, IEnumerable<TreeNodeViewModel<T>> children)
        {
            children.CheckNotNull(nameof(children));
            Data = data;
            // The given children are copied, and each gets this node as parent; a child that
            // already has a parent makes this throw.
            this.children = new NotifyCollection<TreeNodeViewModel<T>>(children);
            foreach (var c in this.children)
            {
                SetThisAsParent(c);
            }
        }
        /// <summary>
        /// Gets an <see cref="IReadOnlyList{TreeNodeViewModel}"/> of all child <see cref="TreeNodeViewModel{T}"/>.
        /// </summary>
        public IReadOnlyList<TreeNodeViewModel<T>> Children => children;

        /// <summary>
        /// Returns whether this item is selected or not.
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set => SetProperty(ref isSelected, value);
        }

        /// <summary>
        /// Returns whether this item is expanded or not.
        /// </summary>
        public virtual bool IsExpanded
        {
            get => isExpanded;
            set => SetProperty(ref isExpanded, value);
        }

        public bool IsMatch
        {
            get => isMatch;
            set => SetProperty(ref isMatch, value);
        }

        /// <summary>
        /// Retrieves the actual data <see cref="T"/> bounded to this tree node item.
        /// </summary>
        public T Data { get; }

        /// <summary>
        /// Adds a child <see cref="TreeNodeViewModel{T}"/>
        /// </summary>
        /// <param name="child">The <see cref="TreeNodeViewModel{T}"/> to add to the parent node.</param>
        /// <exception cref="ArgumentNullException">node</exception>
        public void AddChild(TreeNodeViewModel<T> child)
        {
            child.CheckNotNull(nameof(child));
            SetThisAsParent(child);
            children.Add(child);
        }

        /// <summary>
        /// Expands all child nodes
        /// </summary>
        public void ExpandAllDescendants()
        {
            // Traverse includes this node itself, so it is expanded too.
            foreach (var parent in this.Traverse())
            {
                if (!parent.IsExpanded)
                {
                    parent.IsExpanded = true;
                }
            }
        }

        /// <summary>
        /// Expands all parent nodes from child to root.
        /// </summary>
        public void ExpandAllParents()
        {
            // Starts at the parent, so this node's own expansion is left unchanged.
            for (var p = parent; p != null; p = p.parent)
            {
                p.IsExpanded = true;
            }
        }

        /// <summary>
        /// Collapses all child nodes
        /// </summary>
        public void CollapseAll()
        {
            foreach (var parent in this.Traverse())
            {
                if (parent.IsExpanded)
                {
                    parent.IsExpanded = false;
                }
            }
        }

        public void ApplyFilter(Func<T, bool> match, Mode mode = Mode.ExtendFilterResultByChildrenResult)
        {
            // The children's result is read from IsMatch, so the traversal must reach children
            // before their parents for a match to spread upward.
            foreach (var parent in this.Traverse())
            {
                var nodeMatches = match(parent.Data);
                // In the extending mode a node stays visible when a child matches, even though the
                // node itself does not.
                parent.IsMatch = IsMatchForMode(parent.Children, nodeMatches, mode);
            }
        }

        public void ClearFilter()
        {
            // Resets to true, the initial value for which every node counts as a match.
            foreach (var n in this.Traverse().Where(pn => !pn.IsMatch))
            {
                n.IsMatch = true;
            }
        }

        public void DeselectAllDescendants()
        {
            foreach (var node in this.Traverse().Where(n => n.IsSelected))
            {
                node.IsSelected = false;
            }
        }

        public void SelectDescendants(Func<TreeNodeViewModel<T>, bool> predicate)
        {
            foreach (var node in this.Traverse().Where(predicate))
            {
                node.IsSelected = true;
            }
        }

        public void SelectDescendantsAndExpand(Func<TreeNodeViewModel<T>, bool> predicate)
        {
            foreach (var node in this.Traverse().Where(predicate))
            {
                node.IsSelected = true;
                node.ExpandAllParents();
            }
        }

        /// <summary>
        /// Captures the whole subtree at this moment; nodes added later are not part of the
        /// snapshot.
        /// </summary>
        public ExpansionState<T> StoreExpansionState()
        {
            return new ExpansionState<T>(this);
        }

        public void RestoreExpansionState(ExpansionState<T> expansionState)
        {
            expansionState.CheckNotNull(nameof(expansionState));

            expansionState.Restore(this);
        }

        IEnumerable<TreeNodeViewModel<T>> IGetChildren<TreeNodeViewModel<T>>.GetChildren() => Children;

        private static bool IsMatchForMode(IEnumerable<TreeNodeViewModel<T>> children, bool nodeIsMatch, Mode mode)
        {
            children.CheckNotNull(nameof(children));
            if (mode == Mode.ExtendFilterResultByChildrenResult)
            {
                nodeIsMatch |= children.Any(c => c.IsMatch);
            }

            return nodeIsMatch;
        }

        /// <summary>
        /// A node may have only one parent; adding it again, even to the same parent, throws.
        /// </summary>
        private void SetThisAsParent(TreeNodeViewModel<T> target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }
            if (target.parent != null)
            {
                throw new InvalidOperationException(Localization.TreeNodeAlreadyHasParent);
            }

            target.parent = this;
        }

        protected NotifyCollection<TreeNodeViewModel<T>> children = new NotifyCollection<TreeNodeViewModel<T>>();
        private TreeNodeViewModel<T> parent;
        private bool isSelected;
        private bool isExpanded;
        private bool isMatch = true;
    }
}
