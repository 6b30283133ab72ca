/*
 * Takes a snapshot of the IsExpanded flags of a whole TreeNodeViewModel tree and can later write
 * them back. The constructor walks the tree recursively into a parallel structure of
 * ExpansionStateNode values. Each one holds a weak reference to its node, the node's flag and the
 * child snapshots. Restore walks the target tree and the snapshot side by side by child position.
 */
using System.Collections.Generic;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Mvvm.Trees
{
    public class ExpansionState<T>
    {
        private readonly ExpansionStateNode state;

        internal ExpansionState(TreeNodeViewModel<T> sourceTree)
        {
            sourceTree.CheckNotNull(nameof(sourceTree));

            state = CreateState(sourceTree);
        }

        public void Restore(TreeNodeViewModel<T> targetTree)
        {
            Restore(targetTree, state);
        }

        private static void Restore(
            IReadOnlyList<TreeNodeViewModel<T>> treeNodes,
            IList<ExpansionStateNode> states)
        {
            // Children are paired by index. With 3 current children and 2 stored ones, only the
            // first 2 are visited, and extra nodes on either side are left untouched.
            for (var i = 0; i < treeNodes.Count && i < states.Count; i++)
            {
                Restore(treeNodes[i], states[i]);
            }
        }

        private static void Restore(TreeNodeViewModel<T> treeNode, ExpansionStateNode stateNode)
        {
            // Reference comparison: unless the stored reference yields this exact instance, the
            // node and its whole subtree keep their current state.
            if (stateNode.treeNode.Target == treeNode)
            {
                treeNode.IsExpanded = stateNode.isExpanded;
                Restore(treeNode.Children, stateNode.Children);
            }
        }

        private static ExpansionStateNode CreateState(TreeNodeViewModel<T> tree) => ToExpansionState(tree);

        private static ExpansionStateNode ToExpansionState(TreeNodeViewModel<T> node)
        {
            var result = new ExpansionStateNode
            {
                treeNode = node.ToWeakRef(),
                isExpanded = node.IsExpanded,
                Children = new List<ExpansionStateNode>()
            };
            foreach (var c in node.Children)
            {
                result.Children.Add(ToExpansionState(c));
            }

            return result;
        }

        private struct ExpansionStateNode

        {
            /// <summary>
            /// A weak reference does not keep the node alive, so a node dropped from the tree after
            /// the snapshot can be collected.
            /// </summary>
            public WeakReference<TreeNodeViewModel<T>> treeNode;
            public bool isExpanded;
            public List<ExpansionStateNode> Children;
        }
    }
}
