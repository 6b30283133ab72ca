using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Ranorex.Plugin.Wpf.Core.Collections
{
    /// <summary>
    /// An efficient set usage approach to storing dependency graphs.
    /// </summary>
    /// <remarks>This completely lacks any algorithms for determining dependencies due to the, at time of writing, limited
    /// need of this program in that use.</remarks>
    /// <typeparam name="TValue">The type of value to store, which can be thought of literally the nodes of the graph.</typeparam>
    internal sealed class NotReallyAGraph<TValue> : IEdgy<TValue>
    {
        #region Fields

        /// <summary>
        /// The set of values contained in the graph.
        /// </summary>
        /// <remarks>Keeping the nodes in their own set allows a node to be added without an edge.</remarks>
        private readonly HashSet<TValue> nodes = new HashSet<TValue>();

        /// <summary>
        /// The set of all edges contained in the graph.
        /// </summary>
        /// <remarks>Each node that has outgoing edges is mapped to the set of nodes those edges lead to.</remarks>
        private readonly Dictionary<TValue, HashSet<TValue>> edges = new Dictionary<TValue, HashSet<TValue>>();

        #endregion

        /// <inheritdoc/>
        public bool Contains(TValue value) => nodes.Contains(value);

        /// <inheritdoc/>
        public void AddNode(TValue value) => nodes.Add(value);

        /// <inheritdoc/>
        public void AddEdge(TValue from, TValue to)
        {
            // The target set is created on the first outgoing edge only, so a node without
            // outgoing edges has no entry in edges.
            if (!edges.TryGetValue(from, out var toSet))
            {
                toSet = new HashSet<TValue>();
                edges[from] = toSet;
            }
            // Adding the same edge twice changes nothing, because the targets are a HashSet.
            toSet.Add(to);
            // Both ends become nodes, so Contains and GetNodes see nodes that were only ever added
            // through an edge.
            nodes.Add(from);
            nodes.Add(to);
        }

        /// <inheritdoc/>
        [return: NotNull]
        public IEnumerable<TValue> GetNodes()
        {
            // Yielding instead of returning the set keeps callers from casting back to the HashSet
            // and changing it.
            foreach (var value in nodes)
                yield return value;
        }

        /// <inheritdoc/>
        [return: NotNull]
        public IEnumerable<TValue> GetOutgoing(TValue value)
        {
            // This is an iterator, so an unknown node throws KeyNotFoundException when enumeration
            // starts, not at the call.
            if (!edges.TryGetValue(value, out var toSet) &&
                !nodes.Contains(value))
                throw new KeyNotFoundException();

            // toSet is null for a known node without outgoing edges, which gives an empty
            // sequence.
            if (toSet != null)
                foreach (var child in toSet)
                    yield return child;
        }
    }
}
