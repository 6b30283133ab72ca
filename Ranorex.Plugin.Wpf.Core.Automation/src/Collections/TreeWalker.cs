using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Ranorex.Plugin.Wpf.Core.Collections
{
    /// <summary>
    /// A value type used to represent the parent and current item in the tree walk recursion.
    /// </summary>
    [SuppressMessage("Design", "CA1067:Override Object.Equals(object) when implementing IEquatable<T>", Justification = "Structure itself doesn't care, but provided.")]
    internal struct TreeWalkItem<TNode> : IEquatable<TreeWalkItem<TNode>>
    {
        //The true parent of the item. Used to calculate the apparent parent in the next item, is null if Parent is null.
        public readonly TNode ApparentParent;

        //The parent item of this item.
        public readonly TNode Parent;

        //The current item in tree enumeration.
        public readonly TNode Current;

        //The current level in the tree, where Level == 0 at the root node, < 0 at a sibling node, and > 0 at a child node.
        public readonly int Level;

        /// <summary>
        /// Stores the parameters that are passed along during the recursion.
        /// </summary>
        /// <param name="apparentParent">The true parent of the item. Used to calculate the apparent parent in the next item, is null if Parent is null.</param>
        /// <param name="parent">The parent item of this item.</param>
        /// <param name="current">The current item in tree enumeration.</param>
        /// <param name="level">The current level in the tree, where Level == 0 at the root node, &lt; 0 at a sibling node, and > 0 at a child node.</param>
        public TreeWalkItem(TNode apparentParent, TNode parent, TNode current, int level)
        {
            ApparentParent = apparentParent;
            Parent = parent;
            Current = current;
            Level = level;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            // Swapping the operands gives the same result, because every field is compared
            // symmetrically.
            if (obj is TreeWalkItem<TNode> walker)
                return walker.Equals(this);
            return false;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Unchecked lets the multiply-add wrap around instead of throwing in a checked build,
            // e.g. 17 * 23 = 391 before the first field hash is added.
            unchecked
            {
                var comparer = EqualityComparer<TNode>.Default;
                var hash = 17;
                hash = hash * 23 + comparer.GetHashCode(ApparentParent);
                hash = hash * 23 + comparer.GetHashCode(Parent);
                hash = hash * 23 + comparer.GetHashCode(Current);
                hash = hash * 23 + Level;
                return hash;
            }
        }

        /// <inheritdoc/>
        public bool Equals(TreeWalkItem<TNode> other)
        {
            if (ReferenceEquals(this, other))
                return true;

            var comparer = EqualityComparer<TNode>.Default;
            return comparer.Equals(ApparentParent, other.ApparentParent) &&
                   comparer.Equals(Parent, other.Parent) &&
                   comparer.Equals(Current, other.Current) &&
                   Level == other.Level;
        }
    }

    /// <summary>
    /// The non-generic factory lets callers rely on type inference for TNode.
    /// </summary>
    internal static class TreeWalkItem
    {
        [return: NotNull]
        public static TreeWalkItem<TNode> Create<TNode>(TNode apparentParent, TNode parent, TNode current, int level) => new TreeWalkItem<TNode>(apparentParent, parent, current, level);
    }

    internal static class TreeWalker
    {
        /// <summary>
        /// The arguments are checked here, outside the generator, so null delegates throw at the
        /// call rather than on first enumeration.
        /// </summary>
        [return: NotNull]
        public static IEnumerable<TreeWalkItem<TNode>> WalkDepthFirst<TNode>([DisallowNull] TreeWalkItem<TNode> node, [DisallowNull] Func<TreeWalkItem<TNode>, IEnumerable<TNode>> getChildren, [DisallowNull] Func<TreeWalkItem<TNode>, NodeOperations> getNodeOperation) where TNode : class
        {
            if (getChildren == null)
                throw new ArgumentNullException(nameof(getChildren));
            if (getNodeOperation == null)
                throw new ArgumentNullException(nameof(getNodeOperation));
            return WalkDepthFirstGenerator(node, getChildren, getNodeOperation);
        }

        /// <summary>
        /// A root item has level 0 and default parent and apparent parent.
        /// </summary>
        [return: NotNull]
        public static IEnumerable<TreeWalkItem<TNode>> WalkDepthFirst<TNode>([DisallowNull] TNode node, [DisallowNull] Func<TreeWalkItem<TNode>, IEnumerable<TNode>> getChildren, [DisallowNull] Func<TreeWalkItem<TNode>, NodeOperations> getNodeOperation) where TNode : class => WalkDepthFirst(TreeWalkItem.Create(default(TNode), default(TNode), node, 0), getChildren, getNodeOperation);

        /// <summary>
        /// Every node gets NodeOperations.TakeAndDescend.
        /// </summary>
        [return: NotNull]
        public static IEnumerable<TreeWalkItem<TNode>> WalkDepthFirst<TNode>([DisallowNull] TNode node, [DisallowNull] Func<TreeWalkItem<TNode>, IEnumerable<TNode>> getChildren) where TNode : class => WalkDepthFirst(node, getChildren, GetAllNodes);

        [return: NotNull]
        private static NodeOperations GetAllNodes<TNode>([DisallowNull] TreeWalkItem<TNode> _) => NodeOperations.TakeAndDescend;

        /// <returns>A (lazily evaluated) tree-recursive walk using a preorder depth-first search, linear in the number of
        /// nodes in the tree.</returns>
        private static IEnumerable<TreeWalkItem<TNode>> WalkDepthFirstGenerator<TNode>(TreeWalkItem<TNode> cursor, Func<TreeWalkItem<TNode>, IEnumerable<TNode>> getChildren, Func<TreeWalkItem<TNode>, NodeOperations> getNodeOperation) where TNode : class
        {
            // A null Current yields nothing, so a null root or a null child ends that branch
            // quietly.
            if (cursor.Current == null)
                yield break;
            var op = getNodeOperation(cursor);
            var parent = cursor.ApparentParent;
            // getChildren runs for every visited node, even one that is neither taken nor
            // descended, because the child count drives both decisions. The same sequence is used
            // for counting and for descent.
            var children = getChildren(cursor);
            var count = children.GetCountType();
            if (ShouldTakeElement(op, count))
            {
                yield return cursor;
                // A taken node becomes the apparent parent of its children, and a skipped node
                // passes its own apparent parent on. Example: A is taken, B is skipped, and C is
                // B's child, so C has Parent B and ApparentParent A.
                parent = cursor.Current;
            }
            // A node without children is never descended, since no flag pairs descent with
            // CountType.Zero.
            if (ShouldDescendToChildren(op, count))
                foreach (var child in children)
                {
                    // Level grows by one per depth whether or not the parent was taken.
                    var nextCursor = TreeWalkItem.Create(parent, cursor.Current, child, cursor.Level + 1);
                    // Each item passes through one nested iterator per ancestor, so the cost of
                    // yielding an item grows with its depth.
                    foreach (var item in WalkDepthFirstGenerator(nextCursor, getChildren, getNodeOperation))
                        yield return item;
                }
        }

        /// <summary>
        /// A node is taken only when the flag for its child count is set, e.g. TakeIfNoChild alone
        /// returns only leaves.
        /// </summary>
        private static bool ShouldTakeElement(NodeOperations op, CountType count) => 
            (op & NodeOperations.TakeIfNoChild) != 0 && count == CountType.Zero ||
            (op & NodeOperations.TakeIfSingleChild) != 0 && count == CountType.One ||
            (op & NodeOperations.TakeIfMultipleChildren) != 0 && count == CountType.Many;

        /// <summary>
        /// Descent needs at least one child. There is no flag for zero children.
        /// </summary>
        private static bool ShouldDescendToChildren(NodeOperations op, CountType count) => 
            (op & NodeOperations.DescendIfSingleChild) != 0 && count == CountType.One ||
            (op & NodeOperations.DescendIfMultipleChildren) != 0 && count == CountType.Many;

    }
}
