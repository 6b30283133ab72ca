using System.Collections.Generic;
using System.Linq;
using static Ranorex.Common.Extensions.TreeOperationExtensions;

namespace Ranorex.Common.Extensions
{
    /// <summary>
    /// Tree helpers for node types that expose their children; building from a flat list also needs
    /// Id, ParentId and AddChild.
    /// </summary>
    internal static class RxtrTreeOperationExtensions
    {
        /// <summary>
        /// Turns a flat list into trees and returns the roots. A node whose parent id is missing
        /// from the list becomes a root, as does a node with no parent id.
        /// </summary>
        public static IEnumerable<TNode> BuildRootNodes<TNode, TKey>(this IEnumerable<TNode> flat)
            where TNode : IFlatListNode<TKey>, IAddChild<TNode>
        {
            var roots = new List<TNode>();

            var nodes = new Dictionary<TKey, TNode>();
            // Every node is indexed before any linking, so a child may come before its parent in
            // the input. A duplicate id makes Dictionary.Add throw.
            foreach(var node in flat)
            {
                nodes.Add(node.Id, node);
            }

            foreach (var node in nodes.Values)
            {
                // we have no current node, add as root (else) or
                // find it's parent and add it
                if (node.ParentId.HasValue)
                {
                    if (nodes.TryGetValue(node.ParentId.Value, out var parent))
                    {
                        parent.AddChild(node);
                    }
                    else
                    {
                        roots.Add(node);
                    }
                }
                else
                {
                    roots.Add(node);
                }
            }
            return roots;
        }

        /// <summary>
        /// Searches the parent path from root to the node specified by the predicate.
        /// </summary>
        /// <typeparam name="TNode">The type of the node.</typeparam>
        /// <param name="root">The root node.</param>
        /// <param name="isChildNode">Predicate used to identify the child node in the tree structure.</param>
        /// <returns>The parent path of the specified child node, containing of all nodes ascending to the tree root node.</returns>
        /// <remarks>If the child is a root node, the resulting list is empty.</remarks>
        public static IReadOnlyList<TNode> GetAllParentsOfChild<TNode>(this TNode root, System.Func<TNode, bool> isChildNode)
            where TNode : IGetChildren<TNode>
        {
            // Nodes are pushed to the front while descending. The result therefore runs from the
            // nearest parent up to the root. A match on the root, or no match at all, gives an
            // empty list.
            var result = new LinkedList<TNode>();
            GetAllParentsTo(isChildNode, root, result);
            return result.ToList();
        }

        /// <summary>
        /// Searches the parent path from root to the specified child.
        /// </summary>
        /// <typeparam name="TNode">The type of the node.</typeparam>
        /// <param name="root">The root node.</param>
        /// <param name="child">The child.</param>
        /// <returns>The parent path of the specified child node, containing of all nodes ascending to the tree root node.</returns>
        /// <remarks>An empty list will be returned if a root node is passed or the tree structure contains circular references.</remarks>
        public static IReadOnlyList<TNode> GetAllParentsOfChild<TNode>(this TNode root, TNode child)
            where TNode : class, IGetChildren<TNode>
            => root.GetAllParentsOfChild(n => n == child);

        /// <summary>
        /// Prints one node per line, with the indent string repeated once per level. The root is
        /// left out unless includeRoot is set, so its children start at level 0 with no prefix.
        /// With the default indent, a grandchild line starts with "| - - ".
        /// </summary>
        public static string ConvertTreeToString<TNode>(this TNode root, System.Func<TNode, string> itemToString, bool includeRoot = false, string itendStr = "| - - ")
            where TNode : IGetChildren<TNode>
        {
            return ConvertTreeToString(includeRoot ? root.ToEnumerable() : root.GetChildren(), itemToString, itendStr, 0);
        }

        private static string ConvertTreeToString<TNode>(IEnumerable<TNode> items, System.Func<TNode, string> itemToString, string itendStr, int level)
            where TNode : IGetChildren<TNode>
        {
            var builder = new System.Text.StringBuilder();
            var currentLevelStr = string.Concat(Enumerable.Repeat(itendStr, level));
            foreach (var node in items.ToList())
            {
                builder.Append(currentLevelStr);
                builder.Append(itemToString(node));
                builder.Append(System.Environment.NewLine);
                builder.Append(ConvertTreeToString(node.GetChildren(), itemToString, itendStr, level + 1));
            }
            return builder.ToString();
        }

        /// <summary>
        /// Initializes a recursive enumeration of all children nodes until the child node will be found.
        /// </summary>
        /// <param name="isChildNode">Predicate identifying the child node.</param>
        /// <param name="current">The current.</param>
        /// <param name="result">The result.</param>
        /// <remarks>
        /// The <c>current</c> node will be added to the result, if it is inside the path. If the resulting node is never found, all nodes from the first attempt of enumeration
        /// will be removed again from the list.
        /// </remarks>
        private static bool GetAllParentsTo<TNode>(System.Func<TNode, bool> isChildNode, TNode current, LinkedList<TNode> result) where TNode
            : IGetChildren<TNode>
        {
            // A null node ends this branch without a match.
            if (current == null)
                return false;

            // The matching node itself is never added; only the nodes above it are.
            if (isChildNode(current))
                return true;

            // Pushed before descending and popped again when no branch below holds the match, so
            // nodes from dead branches never stay in the list.
            result.AddFirst(current);
            foreach (var child in current.GetChildren())
            {
                if (GetAllParentsTo(isChildNode, child, result))
                    return true;
            }

            // remove node, if it has no child with the desired Id
            result.RemoveFirst();
            return false;
        }
    }
}
