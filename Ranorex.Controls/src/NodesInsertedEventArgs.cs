using System;
using System.Collections.Generic;
using Ranorex.Libs;

namespace Ranorex.Controls
{
    /// <summary>
    /// Event arguments carrying the inserted nodes.
    /// </summary>
    internal class NodesInsertedEventArgs : EventArgs
    {
        private readonly IList<RanorexTreeNode> nodes;

        /// <summary>
        /// Initializes a new instance of the <see cref="NodesInsertedEventArgs"/> class.
        /// </summary>
        /// <param name="nodes">The inserted nodes.</param>
        public NodesInsertedEventArgs(IList<RanorexTreeNode> nodes)
        {
            this.nodes = nodes;
        }

        /// <summary>
        /// Gets a read-only view of the inserted nodes.
        /// </summary>
        public IEnumerable<RanorexTreeNode> Nodes
        {
            get { return new ReadOnlyListWrapper<RanorexTreeNode>(nodes); }
        }
    }
}
