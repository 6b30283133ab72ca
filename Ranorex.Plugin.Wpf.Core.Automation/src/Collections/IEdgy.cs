using System.Collections.Generic;

namespace Ranorex.Plugin.Wpf.Core.Collections
{
    /// <summary>
    /// Nodes with directed edges between them.
    /// </summary>
    internal interface IEdgy<TValue>
    {
        bool Contains(TValue value);

        void AddNode(TValue value);

        void AddEdge(TValue from, TValue to);

        IEnumerable<TValue> GetNodes();

        IEnumerable<TValue> GetOutgoing(TValue value);
    }
}
