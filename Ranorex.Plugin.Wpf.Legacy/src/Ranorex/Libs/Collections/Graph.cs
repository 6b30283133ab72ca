/*
 * Builds a tree-shaped graph from a root by walking it depth-first and storing each visited value
 * with an edge to its parent, so outgoing edges lead rootward. NotReallyAGraph keeps a node set
 * plus a set of outgoing targets per node, and Strauch wraps one and adds a separate leaf set.
 * Values that were walked but never named as another item's parent become leaves. All storage uses
 * hash sets, so adding the same node, edge or leaf twice has no further effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Libs.Collections
{
    internal static class Strauch
    {
        public static Strauch<TValue> From<TValue>(TValue root, Func<TValue, IEnumerable<TValue>> leafwardGenerator)
            where TValue : class
        {
            var result = new Strauch<TValue>();
            var leafs = new HashSet<TValue>();
            
            var walk = TreeWalker.WalkDepthFirst(root, x => leafwardGenerator(x.Current));
            
            foreach (var item in walk)
            {
                // Edges run from the child to its parent, so GetOutgoing on a node yields its
                // parent rather than its children.
                result.AddEdge(item.Current, item.Parent);
                // A value counts as a leaf until a later item names it as its parent, which
                // removes it again.
                leafs.Add(item.Current);
                leafs.Remove(item.Parent);
            }
            
            // Leaves are added only after the walk because AddToLeafs throws for any value that is
            // not yet in the graph.
            foreach (var value in leafs)
                result.AddToLeafs(value);
            
            return result; 
        }
    }

    internal sealed class NotReallyAGraph<TValue> : IEdgy<TValue> 
    {
        private readonly HashSet<TValue> nodes = new HashSet<TValue>();
        private readonly Dictionary<TValue, HashSet<TValue>> edges = new Dictionary<TValue, HashSet<TValue>>();

        public bool Contains(TValue value) { return nodes.Contains(value); }
        public void AddNode(TValue value) { nodes.Add(value); }

        /// <summary>
        /// The outgoing set is created on first use, and both endpoints are also recorded as nodes.
        /// </summary>
        public void AddEdge(TValue from, TValue to)
        {
            HashSet<TValue> outgoing;
            
            if (edges.TryGetValue(from, out outgoing) == false)
            {
                outgoing = new HashSet<TValue>();
                edges[from] = outgoing;
            }
            
            outgoing.Add(to);
            
            nodes.Add(from);
            nodes.Add(to);
        }
        
        public IEnumerable<TValue> GetNodes()
        {
            foreach (var value in nodes)
                yield return value;
        }

        public IEnumerable<TValue> GetOutgoing(TValue from)
        {
            HashSet<TValue> outgoing;
            
            // As an iterator, this throws only once enumeration starts, and a known node without
            // outgoing edges yields nothing.
            if (edges.TryGetValue(from, out outgoing) == false)
            {
                if (nodes.Contains(from) == false) 
                    throw new KeyNotFoundException();
                
                yield break;
            }
            
            foreach (var value in outgoing)
                yield return value;
        }
    }
    
    internal sealed class Strauch<TValue> : IEdgy<TValue>
    {
        private readonly NotReallyAGraph<TValue> graph = new NotReallyAGraph<TValue>();
        private readonly HashSet<TValue> leafs = new HashSet<TValue>();
        
        public bool Contains(TValue value) { return graph.Contains(value); }
        public void AddNode(TValue value) { graph.AddNode(value); }

        public void AddToLeafs(TValue value)
        {
            if (graph.Contains(value) == false) 
                throw new KeyNotFoundException();
            
            leafs.Add(value);
        }

        public void AddEdge(TValue leafSide, TValue rootSide)
        {
            graph.AddEdge(leafSide, rootSide);
        }

        public IEnumerable<TValue> GetNodes()
        {
            return graph.GetNodes();
        }

        public IEnumerable<TValue> GetLeafs()
        {
            foreach (var value in leafs)
                yield return value;
        }

        public IEnumerable<TValue> GetOutgoing(TValue value)
        {
            return graph.GetOutgoing(value);
        }
    }
}
