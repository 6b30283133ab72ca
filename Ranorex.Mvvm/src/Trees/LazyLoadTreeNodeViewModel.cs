/*
 * Tree node that loads its children only when it is first expanded. Until then it holds one
 * placeholder child with default data, so the node already has a child before any load. The first
 * expansion clears the placeholder, calls loadChildren on this node's Data and wraps each result
 * in a new lazy node that shares the same loader.
 */
using System;
using System.Collections.Generic;
using Ranorex.Common.Validation;

namespace Ranorex.Mvvm.Trees
{
    public class LazyLoadTreeNodeViewModel<T> : TreeNodeViewModel<T>
    {
        private readonly Func<T, IEnumerable<T>> loadChildren;
        private bool loaded;

        public LazyLoadTreeNodeViewModel(T data, Func<T, IEnumerable<T>> loadChildren) : base(data, CreateDummyNodeList())
        {
            this.loadChildren = loadChildren.CheckNotNull(nameof(loadChildren));
        }

        public override bool IsExpanded
        {
            get => base.IsExpanded;
            set
            {
                // Collapsing never loads. If loadChildren throws, loaded stays false, so the next
                // expansion clears and loads again.
                if (value && !loaded)
                {
                    children.Clear();
                    foreach (var c in loadChildren(Data))
                    {
                        AddChild(new LazyLoadTreeNodeViewModel<T>(c, loadChildren));
                    }
                    loaded = true;
                }

                // The base setter runs after the children are in place, so its change notification
                // sees the loaded list.
                base.IsExpanded = value;
            }
        }

        private static List<TreeNodeViewModel<T>> CreateDummyNodeList()
        {
            return new List<TreeNodeViewModel<T>> {new TreeNodeViewModel<T>(default)};
        }
    }
}
