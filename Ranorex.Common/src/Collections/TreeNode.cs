/*
 * Trees stored as first-child/next-sibling links: each node holds its parent, its first child and
 * its right sibling, and Children walks from the first child along the sibling links. TreeNode and
 * TreeNode<T> repeat the same logic on their own, the generic one also carrying Data, and the
 * static Create helpers build generic nodes. AddChild appends at the end of the sibling chain and
 * sets the parent, and the explicit interface members expose children and parent to
 * TreeOperationExtensions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Collections
{
    public abstract class TreeNode :
        TreeOperationExtensions.IGetChildren<TreeNode>,
        TreeOperationExtensions.IGetParent<TreeNode>,
        TreeOperationExtensions.IAddChild<TreeNode>
    {
        /// <summary>
        /// Lazily yields children in insertion order; each enumeration walks the links again, so it
        /// also shows children added since.
        /// </summary>
        public IEnumerable<TreeNode> Children
        {
            get
            {
                var node = Child;
                while (node != null)
                {
                    yield return node;
                    node = node.Right;
                }
            }
        }

        /// <summary>
        /// True only for inner nodes, those with both a parent and at least one child.
        /// </summary>
        public bool IsAny => !IsLeaf && !IsRoot;
        public bool IsLeaf => Child == null;
        public bool IsRoot => Parent == null;
        public TreeNode Parent { get; private set; }

        private TreeNode Child { get; set; }
        private TreeNode Right { get; set; }

        /// <summary>
        /// Walks the sibling chain up to index, so lookup is linear; an index past the last child
        /// makes ElementAt throw.
        /// </summary>
        public TreeNode this[int index] => Children.ElementAt(index);

        public static TreeNode<T> Create<T>(T data, params TreeNode<T>[] children)
        {
            return Create(data, children.AsEnumerable());
        }

        public static TreeNode<T> Create<T>(T data, IEnumerable<TreeNode<T>> children)
        {
            return new TreeNode<T>(data, children);
        }

        /// <summary>
        /// Rejects a node that already has a parent, so a node sits under at most one parent.
        /// Finding the last sibling walks all existing children, so adding n children one by one
        /// takes quadratic time.
        /// </summary>
        public void AddChild(TreeNode node)
        {
            if (node.Parent != null)
                throw new InvalidOperationException(Localization.NodeIsAlreadyChild);

            var last = Children.LastOrDefault();
            if (last == null)
                Child = node;
            else
                last.Right = node;

            node.Parent = this;
        }

        #region TreeOperationExtensions.IGetChildren implementation

        IEnumerable<TreeNode> TreeOperationExtensions.IGetChildren<TreeNode>.GetChildren()
        {
            return Children;
        }

        #endregion

        #region TreeOperationExtensions.IGetParent implementation

        TreeNode TreeOperationExtensions.IGetParent<TreeNode>.GetParent()
        {
            return Parent;
        }

        #endregion
    }

    [DebuggerDisplay("{DebuggerDisplay,nq}")]
    public class TreeNode<T> :
        TreeOperationExtensions.IGetChildren<TreeNode<T>>,
        TreeOperationExtensions.IGetParent<TreeNode<T>>,
        TreeOperationExtensions.IAddChild<TreeNode<T>>
    {
        /// <summary>
        /// Shared empty sequence that lets the single-argument constructor reuse the main one.
        /// </summary>
        private static readonly IEnumerable<TreeNode<T>> NoChildren = Enumerable.Empty<TreeNode<T>>();

        public TreeNode(T data)
            : this(data, NoChildren)
        {
            Data = data;
        }

        /// <summary>
        /// Children are attached in the given order; one that already has a parent makes the
        /// constructor throw.
        /// </summary>
        public TreeNode(T data, IEnumerable<TreeNode<T>> children)
        {
            children.CheckNotNull(nameof(children));

            foreach (var child in children)
                AddChild(child);

            Data = data;
        }

        public IEnumerable<TreeNode<T>> Children
        {
            get
            {
                var node = Child;
                while (node != null)
                {
                    yield return node;
                    node = node.Right;
                }
            }
        }

        public T Data { get; set; }
        public bool IsAny => !IsLeaf && !IsRoot;
        public bool IsLeaf => Child == null;
        public bool IsRoot => Parent == null;
        public TreeNode<T> Parent { get; private set; }
        public TreeNode<T> this[int index] => Children.ElementAt(index);
        private TreeNode<T> Child { get; set; }
        private string DebuggerDisplay => $"TreeNode: {Data}";
        private TreeNode<T> Right { get; set; }

        public void AddChild(TreeNode<T> node)
        {
            if (node.Parent != null)
                throw new InvalidOperationException(Localization.NodeIsAlreadyChild);

            // Same append as in the non-generic class: an empty chain gets node as its first
            // child, otherwise node becomes the last child's right sibling.
            var last = Children.LastOrDefault();
            if (last == null)
                Child = node;
            else
                last.Right = node;

            node.Parent = this;
        }

        #region TreeOperationExtensions.IGetChildren implementation

        IEnumerable<TreeNode<T>> TreeOperationExtensions.IGetChildren<TreeNode<T>>.GetChildren()
        {
            return Children;
        }

        #endregion

        #region TreeOperationExtensions.IGetParent implementation

        TreeNode<T> TreeOperationExtensions.IGetParent<TreeNode<T>>.GetParent()
        {
            return Parent;
        }

        #endregion
    }
}
