using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Ranorex.Plugin.Wpf.Core.Collections
{
    /// <summary>
    /// A graph which wraps <see cref="NotReallyAGraph{TValue}"/> directly, for no better reason than improving type name
    /// length.
    /// </summary>
    /// <typeparam name="TValue">The type of value to store, which can be thought of literally the nodes of the graph.</typeparam>
    internal sealed class Strauch<TValue> : IEdgy<TValue>
    {
        #region Private Read-Only Fields

        /// <summary>
        /// The underlying <see cref="NotReallyAGraph{TValue}"/> that implements dependency graphs.
        /// </summary>
        private readonly NotReallyAGraph<TValue> graph = new NotReallyAGraph<TValue>();

        #endregion

        /// <inheritdoc/>
        public bool Contains(TValue value) => graph.Contains(value);

        /// <inheritdoc/>
        public void AddNode(TValue value) => graph.AddNode(value);

        /// <inheritdoc/>
        public void AddEdge(TValue from, TValue to) => graph.AddEdge(from, to);

        /// <inheritdoc/>
        [return: NotNull]
        public IEnumerable<TValue> GetNodes() => graph.GetNodes();

        /// <inheritdoc/>
        [return: NotNull]
        public IEnumerable<TValue> GetOutgoing(TValue value) => graph.GetOutgoing(value);
    }
}
