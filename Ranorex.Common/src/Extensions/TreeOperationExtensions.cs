using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Common.Extensions
{
    /// <summary>
    /// Tree walks for node types that expose their children or their parent.
    /// </summary>
    public static class TreeOperationExtensions
    {
        public interface IGetChildren<TNode>
        {
            IEnumerable<TNode> GetChildren();
        }

        public interface IGetParent<TNode>
        {
            TNode GetParent();
        }

        public interface IAddChild<TNode>
        {
            void AddChild(TNode child);
        }

        /// <summary>
        /// How a tree filter decides whether a node matches: by the node alone, or also when a child matches.
        /// </summary>
        public enum Mode
        {
            NodeResultOnly,
            ExtendFilterResultByChildrenResult
        }

        /// <summary>
        /// Depth-first, post-order: each child's subtree in turn, then the node itself, so children
        /// come before their parents.
        /// </summary>
        public static IEnumerable<TNode> Traverse<TNode>(this IGetChildren<TNode> node)
            where TNode : IGetChildren<TNode>
        {
            foreach (var child in node.GetChildren())
                foreach (var descendant in child.Traverse())
                    yield return descendant;
            yield return (TNode)node;
        }

        /// <summary>
        /// Level by level: the node itself, then its children, then their children.
        /// </summary>
        public static IEnumerable<TNode> TraverseBreadthFirst<TNode>(this IGetChildren<TNode> node)
            where TNode : IGetChildren<TNode>
        {
            var queue = new Queue<TNode>();
            queue.Enqueue((TNode)node);
            while (queue.Count > 0)
            {
                var current = queue.Dequeue();
                yield return current;
                foreach (var child in current.GetChildren())
                    queue.Enqueue(child);
            }
        }

        /// <summary>
        /// The parent, its parent and so on up to the root; the node itself is not included.
        /// </summary>
        public static IEnumerable<TNode> Parents<TNode>(this IGetParent<TNode> node)
            where TNode : class, IGetParent<TNode>
        {
            for (var parent = node.GetParent(); parent != null; parent = parent.GetParent())
                yield return parent;
        }
    }
}
