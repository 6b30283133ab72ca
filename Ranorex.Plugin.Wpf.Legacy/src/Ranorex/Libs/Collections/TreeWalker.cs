/*
 * Walks a tree lazily from a root node, using one caller-supplied function to get each visited
 * node's children and another to get flags that decide whether the node is yielded and whether its
 * children are visited. Both decisions are checked against how many children the node has. The
 * depth-first walks recurse per child. The breadth-first walk has every node produce a sequence of
 * levels, merges its children's levels position by position, and then flattens them. Each yielded
 * item carries its level, the node whose children produced it and the nearest taken ancestor as
 * its apparent parent, while an annotated depth-first variant also yields skipped and untaken
 * nodes with trace strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Plugin.Wpf;
using Ranorex.Plugin.Wpf.Common;

namespace Ranorex.Libs.Collections
{
    internal static class TreeWalker
    {
        /// <exception cref="ArgumentNullException">getChildren is null or getNodeOperation is null.</exception>
        public static IEnumerable<TreeWalkItem<TNode>> WalkDepthFirst<TNode>(TreeWalkItem<TNode> node, Func<TreeWalkItem<TNode>, IEnumerable<TNode>> getChildren, Func<TreeWalkItem<TNode>, NodeOperations> getNodeOperation) where TNode : class
        {
            // The generator methods are iterators, so checks placed there would wait until the
            // first MoveNext; checking here makes a null delegate fail at the call itself.
            if (getChildren == null)
                throw new ArgumentNullException("getChildren");
            if (getNodeOperation == null)
                throw new ArgumentNullException("getNodeOperation");

            return WalkDepthFirstGenerator(node, getChildren, getNodeOperation);
        }

        /// <exception cref="ArgumentNullException">getChildren is null or getNodeOperation is null.</exception>
        public static IEnumerable<Annotated<TreeWalkItem<TNode>>> WalkDepthFirst<TNode>(Annotated<TreeWalkItem<TNode>> node, Func<TreeWalkItem<TNode>, IEnumerable<Annotated<TNode>>> getChildren, Func<TreeWalkItem<TNode>, Annotated<NodeOperations>> getNodeOperation) where TNode : class
        {
            if (getChildren == null)
                throw new ArgumentNullException("getChildren");
            if (getNodeOperation == null)
                throw new ArgumentNullException("getNodeOperation");

            return WalkDepthFirstGenerator(node, getChildren, getNodeOperation);
        }


        /// <exception cref="ArgumentNullException">getChildren is null or getNodeOperation is null.</exception>
        public static IEnumerable<TreeWalkItem<TNode>> WalkBreadthFirst<TNode>(TreeWalkItem<TNode> node, Func<TreeWalkItem<TNode>, IEnumerable<TNode>> getChildren, Func<TreeWalkItem<TNode>, NodeOperations> getNodeOperation) where TNode : class
        {
            if (getChildren == null)
                throw new ArgumentNullException("getChildren");
            if (getNodeOperation == null)
                throw new ArgumentNullException("getNodeOperation");

            // The generator yields one sequence per depth, this node's own level first; SelectMany
            // joins them into one root-first, level-by-level order.
            return WalkBreadthFirstGenerator(node, getChildren, getNodeOperation).SelectMany(x => x);
        }


        /// <exception cref="ArgumentNullException">getChildren is null or getNodeOperation is null.</exception>
        public static IEnumerable<TreeWalkItem<TNode>> WalkDepthFirst<TNode>(TNode node, Func<TreeWalkItem<TNode>, IEnumerable<TNode>> getChildren, Func<TreeWalkItem<TNode>, NodeOperations> getNodeOperation) where TNode : class
        {
            // The root starts at level 0 with default apparent and real parents; the generators
            // only visit a cursor whose Current is not null, so a null root gives an empty walk.
            return WalkDepthFirst(TreeWalkItem.Create(default(TNode), default(TNode), node, 0), getChildren, getNodeOperation);
        }

        /// <exception cref="ArgumentNullException">getChildren is null or getNodeOperation is null.</exception>
        public static IEnumerable<TreeWalkItem<TNode>> WalkBreadthFirst<TNode>(TNode node, Func<TreeWalkItem<TNode>, IEnumerable<TNode>> getChildren, Func<TreeWalkItem<TNode>, NodeOperations> getNodeOperation) where TNode : class
        {
            return WalkBreadthFirst(TreeWalkItem.Create(default(TNode), default(TNode), node, 0), getChildren, getNodeOperation);
        }


        /// <exception cref="ArgumentNullException">getChildren is null.</exception>
        public static IEnumerable<TreeWalkItem<TNode>> WalkDepthFirst<TNode>(TNode node, Func<TreeWalkItem<TNode>, IEnumerable<TNode>> getChildren) where TNode : class
        {
            // GetAllNodes asks to take and descend at every node, so the whole tree is walked,
            // subject only to the child-count checks.
            return WalkDepthFirst(node, getChildren, GetAllNodes);
        }


        /// <exception cref="ArgumentNullException">getChildren is null.</exception>
        public static IEnumerable<TreeWalkItem<TNode>> WalkBreadthFirst<TNode>(TNode node, Func<TreeWalkItem<TNode>, IEnumerable<TNode>> getChildren) where TNode : class
        {
            return WalkBreadthFirst(node, getChildren, GetAllNodes);
        }



        /// <exception cref="ArgumentException">lastLevel is less than firstLevel.</exception>
        /// <exception cref="ArgumentOutOfRangeException">firstLevel or lastLevel is less than 0, or greater than Int32.MaxValue.</exception>
        public static Func<TreeWalkItem<TNode>, NodeOperations> GetChildrenWithinLevels<TNode>(int firstLevel, int lastLevel)
        {
            // Levels count from 0 at the root, so negative bounds can never match a node.
            if (firstLevel < 0)
                throw new ArgumentOutOfRangeException("firstLevel");
            if (lastLevel < 0)
                throw new ArgumentOutOfRangeException("lastLevel");

            if (firstLevel > lastLevel)
                throw new ArgumentException("Invalid arguments firstLevel, lastLevel: lasstLevel must be larger or equal to firstLevel.");

            // With firstLevel 1 and lastLevel 2, level 0 gets only Descend, level 1 gets Take and
            // Descend, and level 2 gets only Take, so level 3 is never reached; the flags are
            // still tested against each node's child count before they act.
            return cursor =>
            {
                NodeOperations ret = NodeOperations.None;

                var level = cursor.Level;
                if (level < lastLevel)
                    ret |= NodeOperations.Descend;
                if (firstLevel <= level && level <= lastLevel)
                    ret |= NodeOperations.Take;

                return ret;
            };
        }

        /// <summary>
        /// Ignores the cursor and requests the same flags for every node.
        /// </summary>
        private static NodeOperations GetAllNodes<TNode>(TreeWalkItem<TNode> _)
        {
            return NodeOperations.TakeAndDescend;
        }

        /// <summary>
        /// Yields a node before any of its descendants, then recurses into each child in the order
        /// getChildren returns them.
        /// </summary>
        private static IEnumerable<TreeWalkItem<TNode>> WalkDepthFirstGenerator<TNode>(TreeWalkItem<TNode> cursor, Func<TreeWalkItem<TNode>, IEnumerable<TNode>> getChildren, Func<TreeWalkItem<TNode>, NodeOperations> getNodeOperation) where TNode : class
        {
            if (cursor.Current != null)
            {
                // getChildren runs for every visited node, even one that will be neither taken nor
                // descended, because both decisions depend on its child count.
                var op = getNodeOperation(cursor);

                var parent = cursor.ApparentParent;
                var children = getChildren(cursor);
                var count = children.GetCountType();

                // When the node is not taken, parent keeps the inherited apparent parent, so
                // children of an untaken node report the nearest taken ancestor instead.
                if (ShouldTakeElement(op, count))
                {
                    yield return cursor;
                    parent = cursor.Current; // set parent for children to current node
                }

                if (ShouldDescendToChildren(op, count))
                {
                    foreach (var child in children)
                    {
                        // The second argument is the node that actually owns the child, while
                        // parent may skip untaken levels; the level grows by one per step, whether
                        // the node was taken or not.
                        TreeWalkItem<TNode> childCursor = TreeWalkItem.Create(parent, cursor.Current, child, cursor.Level + 1);

                        foreach (TreeWalkItem<TNode> node in WalkDepthFirstGenerator(childCursor, getChildren, getNodeOperation))
                            yield return node;
                    }
                }
            }
        }

        private static IEnumerable<Annotated<TreeWalkItem<TNode>>> WalkDepthFirstGenerator<TNode>(Annotated<TreeWalkItem<TNode>> cursor, Func<TreeWalkItem<TNode>, IEnumerable<Annotated<TNode>>> getChildren, Func<TreeWalkItem<TNode>, Annotated<NodeOperations>> getNodeOperation) where TNode : class
        {
            if (cursor.Value.Current != null)
            {
                // A cursor marked as not taken is passed straight through without calling
                // getNodeOperation or getChildren.
                if (!cursor.Take)
                {
                    yield return cursor;
                }
                else
                {
                    var op = getNodeOperation(cursor.Value);

                    var parent = cursor.Value.ApparentParent;
                    var children = getChildren(cursor.Value).Cached();

                    // count only those children which will be taken
                    var takenChildren = children.Where(x => x.Take).Cached();
                    // Skipped children cannot push a node into the one- or many-children case: of
                    // two children with only one taken, the count is treated as one.
                    var count = takenChildren.GetCountType();

                    // Unlike the plain walk, every visited node is yielded here, taken or not, and
                    // its annotation gains "/" plus the operation's annotation, e.g. "root" and
                    // "descend" give "root/descend".
                    if (ShouldTakeElement(op.Value, count))
                    {
                        yield return Annotated.Take(cursor.Value, cursor.Annotation + "/" + op.Annotation);
                        parent = cursor.Value.Current;
                    }
                    else
                        yield return cursor.UntakenWith(cursor.Annotation + "/" + op.Annotation);

                    if (ShouldDescendToChildren(op.Value, count))
                    {
                        foreach (var child in children)
                        {
                            var childCursor = TreeWalkItem.Create(parent, cursor.Value.Current, child.Value, cursor.Value.Level + 1);

                            // A child marked not taken is yielded once as skipped, carrying its
                            // own annotation, and its subtree is not walked.
                            if (child.Take)
                            {
                                var childWithAnnotation = Annotated.Take(childCursor, child.Annotation);

                                foreach (var node in WalkDepthFirstGenerator(childWithAnnotation, getChildren, getNodeOperation))
                                    yield return node;
                            }
                            else
                                yield return Annotated.Skip(childCursor, child.Annotation);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each call yields this node's level first and then one merged sequence per deeper depth,
        /// built from the same-position levels of all its child walks.
        /// </summary>
        private static IEnumerable<IEnumerable<TreeWalkItem<TNode>>> WalkBreadthFirstGenerator<TNode>(TreeWalkItem<TNode> cursor, Func<TreeWalkItem<TNode>, IEnumerable<TNode>> getChildren, Func<TreeWalkItem<TNode>, NodeOperations> getNodeOperation) where TNode : class
        {
            if (cursor.Current != null)
            {
                var op = getNodeOperation(cursor);

                var parent = cursor.ApparentParent;
                var children = getChildren(cursor).Cached();
                var count = children.GetCountType();

                if (ShouldTakeElement(op, count))
                {
                    yield return new[] { cursor };
                    parent = cursor.Current; // set parent for children to current node
                }
                else
                {
                    // The empty level keeps positions aligned: every walk's first item is its own
                    // node's level, so the n-th item a parent yields is always the depth n below
                    // it.
                    yield return new TreeWalkItem<TNode>[0];
                }

                if (ShouldDescendToChildren(op, count))
                {
                    // One enumerator per child is kept; the loop below advances them together, so
                    // each pass collects the next depth from every child in child order.
                    var generators = new List<IEnumerator<IEnumerable<TreeWalkItem<TNode>>>>(children.Count());
                    foreach (var child in children)
                    {
                        var childCursor = TreeWalkItem.Create(parent, cursor.Current, child, cursor.Level + 1);
                        generators.Add(WalkBreadthFirstGenerator(childCursor, getChildren, getNodeOperation).GetEnumerator());
                    }

                    try
                    {
                        var hasNext = true;
                        while (hasNext)
                        {
                            // Walks that have run out no longer contribute; the remaining ones
                            // each supply their next level, joined in child order.
                            var levels = generators.Choose(walk => walk.NextOrDefault())
                                                   .Cached();
                            var range = levels.ChooseMany(x => x.ToNullables());

                            // The loop ends once every child walk is exhausted; that last empty
                            // sequence adds nothing after flattening.
                            hasNext = levels.Any();
                            yield return range;
                        }
                    }
                    finally
                    {
                        // Disposing the child enumerators runs their own finally blocks, so
                        // stopping the outer walk early releases the whole open subtree.
                        foreach (var generator in generators)
                            generator.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Only the flag matching the actual count matters: with three children, only
        /// TakeIfMultipleChildren can cause a take.
        /// </summary>
        private static bool ShouldTakeElement(NodeOperations op, CountType count)
        {
            return
                 (((op & NodeOperations.TakeIfNoChild) != 0) && (count == CountType.None))
               ||
                 (((op & NodeOperations.TakeIfSingleChild) != 0) && (count == CountType.One))
               ||
                 (((op & NodeOperations.TakeIfMultipleChildren) != 0) && (count == CountType.Many));
        }

        /// <summary>
        /// There is no descend case for zero children, so a leaf never recurses and its getChildren
        /// result is never walked.
        /// </summary>
        private static bool ShouldDescendToChildren(NodeOperations op, CountType count)
        {
            return
                 (((op & NodeOperations.DescendIfSingleChild) != 0) && (count == CountType.One))
               ||
                 (((op & NodeOperations.DescendIfMultipleChildren) != 0) && (count == CountType.Many));
        }
    }

    /// <summary>
    /// String keys are compared ordinally without regard to case, so "Name" and "NAME" address the
    /// same entry.
    /// </summary>
    internal sealed class CaseInsensitiveDictionary<TValue> : Dictionary<string, TValue>
    {
        public CaseInsensitiveDictionary() : base(StringComparer.OrdinalIgnoreCase) { }
        /// <summary>
        /// The source's entries are re-added under the case-insensitive comparer, so two keys that
        /// differ only in case, such as "Id" and "ID", make this constructor throw
        /// ArgumentException.
        /// </summary>
        public CaseInsensitiveDictionary(Dictionary<string, TValue> source) : base(source, StringComparer.OrdinalIgnoreCase) { }
    }
}
