using System;
using System.Collections;
using System.Collections.Generic;
using Aga.Controls.Tree;
using Ranorex.Common.Validation;

namespace Ranorex.Controls
{
	/// <summary>
	/// Base class for custom TreeModel
	/// </summary>
	public abstract class RanorexTreeModel: ITreeModel
	{
        /// <summary>
		/// Initializes a <see cref="RanorexTreeModel"/> instance
		/// </summary>
		public RanorexTreeModel()
        {
            // The default root has no parent, so RemoveNodeInternal never removes it.
            Root = new RanorexTreeNode(){Model = this};
        }
		
		/// <summary>
		/// Initializes a <see cref="RanorexTreeModel"/> instance 
		/// with known <see cref="RanorexTreeNode"/> as root
		/// </summary>
		/// <param name="rootNode">the root node</param>
		public RanorexTreeModel(RanorexTreeNode rootNode)
		{
			Root = rootNode;
			// The given root is taken over, replacing whatever model it pointed to.
			Root.Model = this;
		}
		
		
		/// <summary>
		/// An event that fires when something has changed in the tree's structure
		/// </summary>
		public event EventHandler TreeModelChanged;
		
		/// <summary>
		/// An event that fires when something has changed
		/// </summary>
		public event EventHandler<TreeModelEventArgs> NodesChanged;

		/// <summary>
		/// An event that fires when the tree structure has changed
		/// </summary>
		public event EventHandler<TreePathEventArgs> StructureChanged;

		/// <summary>
		/// An event that fires when a node was inserted
		/// </summary>
		public event EventHandler<TreeModelEventArgs> NodesInserted;
		
		/// <summary>
		/// An event that fires when a node was removed
		/// </summary>
		public event EventHandler<TreeModelEventArgs> NodesRemoved;
		
		/// <summary>
		/// The root node
		/// </summary>
		public RanorexTreeNode Root { get; protected set; }
		
		/// <summary>
		/// The child nodes of the root
		/// </summary>
		public IList<RanorexTreeNode> Nodes
		{
			get { return Root.Nodes; }
		}
		
		/// <summary>
		/// All children of all nodes
		/// </summary>
		public ICollection<RanorexTreeNode> FlatNodeList
		{
			get { return flatNodeList; }
		}
		
		/// <summary>
		/// Checks whether any update events should be
		/// suspended and not fired. Call EndUpdate in order to
		/// resume all events.
		/// </summary>
		public bool NotifyEventsSuspended
		{
			// This is a depth counter: nested BeginUpdate calls need the same number of EndUpdate
			// calls.
			get { return suspendUpdate > 0; }
		}
		
		/// <summary>
		/// A type to node lookup
		/// </summary>
		internal IDictionary<Type, HashSet<RanorexTreeNode>> NodesByType
		{
			get
			{
				return nodesByTypeLookUp;
			}
		}

		/// <summary>
		/// Gets all nodes of a specific type. This lookup includes children (all nodes)
		/// </summary>
		/// <typeparam name="T">specific node types</typeparam>
		/// <returns>the result of the lookup</returns>
		public ICollection<T> GetNodesOfType<T>()
			where T : RanorexTreeNode
		{
			HashSet<T> result = new HashSet<T>();
			HashSet<RanorexTreeNode> nodes;
			
			// The lookup is by exact runtime type, so nodes of subclasses of T are not returned.
			// The result is a new set, and changing it does not touch the lookup.
			if (NodesByType.TryGetValue(typeof(T), out nodes))
			{
				foreach (var node in nodes)
					result.Add((T)node);
			}
			return result;
		}

		/// <summary>
		/// Clears all nodes
		/// </summary>
		public void ClearNodes()
		{
			// Only the root's own child list is cleared, while both lookups are emptied for all
			// levels. No events are raised.
			Nodes.Clear();
			NodesByType.Clear();
			FlatNodeList.Clear();
		}
		
		/// <summary>
		/// Stores a node
		/// </summary>
		/// <param name="node">the node to store</param>
		public void AddNodeToLookups(RanorexTreeNode node)
		{
			FlatNodeList.Add(node);
			
			HashSet<RanorexTreeNode> nodes;
			// Keyed by runtime type, matching GetNodesOfType.
			Type type = node.GetType();
			if (!NodesByType.TryGetValue(type, out nodes))
			{
				NodesByType[type] = nodes = new HashSet<RanorexTreeNode>();
			}
			nodes.Add(node);
		}
		
		/// <summary>
		/// Removes a node from the lookups
		/// </summary>
		/// <param name="node">the node to remove</param>
		public void RemoveNodeFromLookups(RanorexTreeNode node)
		{
			HashSet<RanorexTreeNode> nodes;
			// The type lookup is touched only when the node was in the flat list.
			if (FlatNodeList.Remove(node))
			{
				if (NodesByType.TryGetValue(node.GetType(), out nodes))
				{
					nodes.Remove(node);
				}
			}
		}

		/// <summary>
		/// Create a TreeNode of a given object and adds it as child of a parent TreeNode
		/// </summary>
		/// <param name="entry">the created object</param>
		/// <param name="parent">the parent node</param>
		/// <param name="index">the position where the node will be created</param>
		/// <param name="notifyModelChanged">True, to fire a TreeModelChanged event; false, otherwise.</param>
		/// <returns>The node created of the given object.</returns>
		public RanorexTreeNode InsertNode(object entry, RanorexTreeNode parent, int index, bool notifyModelChanged)
		{
			var createdNodes = InsertNodesInternal(new [] {entry}, parent, index, notifyModelChanged);
			if (createdNodes.Count > 0)
			{
				return createdNodes[0];
			}
			return null;
		}
		
		/// <summary>
		/// Create TreeNodes of given objects and adds them as children of a parent TreeNode
		/// </summary>
		/// <param name="entries">The created objects.</param>
		/// <param name="parent">The parent node.</param>
		/// <param name="index">The position where the nodes will be created.</param>
		///	<param name="notifyModelChanged">True, to fire a TreeModelChanged event; false, otherwise.</param>
		/// <returns>The nodes created of the given objects/></returns>
		public IList<RanorexTreeNode> InsertNodes(IEnumerable<object> entries, RanorexTreeNode parent, int index, bool notifyModelChanged)
		{
			return InsertNodesInternal(entries, parent, index, notifyModelChanged);
		}

		/// <summary>
		/// Removes a given node
		/// </summary>
		/// <param name="node">the node to remove</param>
		public void RemoveNode(RanorexTreeNode node)
		{
			RemoveNodeInternal(node, false);
		}
		
		/// <summary>
		/// Removes a given node and recurses through all children
		/// </summary>
		/// <param name="node">the node to remove</param>
		public void RecursiveRemoveNode(RanorexTreeNode node)
		{
			RemoveNodeInternal(node, true);
		}
		
		/// <summary>
		/// Gets the full path to a node
		/// </summary>
		/// <param name="node">the node to get the full path for</param>
		/// <returns>a TreePath</returns>
		public virtual TreePath GetPath(RanorexTreeNode node)
		{
			// The root maps to the empty path, which is what FindNode expects.
			if (node == Root)
				return TreePath.Empty;
			
			Stack<object> stack = new Stack<object>();
			// Climbs toward the root, and the stack reverses the climb so the path runs from the
			// top down. For Root > A > B the path is [A, B]. A node that is not under Root yields
			// the path from its topmost ancestor.
			while (node != null && node != Root)
			{
				stack.Push(node);
	            node = node.Parent;
			}
			return new TreePath(stack.ToArray());
		}

		/// <summary>
		/// Finds a node by a given path
		/// </summary>
		/// <param name="path">the path</param>
		/// <returns>The found node; null otherwise</returns>
		public RanorexTreeNode FindNode(TreePath path)
		{
			if (path.IsEmpty())
				return Root;

			// Fast path: any node in the flat list is returned without checking the path that
			// leads to it.
			var rranorexNode = path.LastNode as RanorexTreeNode;
			if (rranorexNode != null && flatNodeList.Contains(rranorexNode))
				return rranorexNode;

			// The slow path walks down from the root, comparing by reference.
			return FindNode(Root, path, 0);
		}
		
		/// <summary>
		/// Starts a suspend notifying block
		/// </summary>
		public void BeginUpdate()
		{
			suspendUpdate++;
		}

		/// <summary>
		/// Ends a suspend notifying block
		/// </summary>
		public void EndUpdate()
		{
			// Extra EndUpdate calls never push the counter below zero.
			if (suspendUpdate != 0)
			{
				suspendUpdate--;
			}

			// Reaching zero fires one NodesChanged for the root, covering everything that was held
			// back. An unmatched EndUpdate fires it too.
			if (suspendUpdate == 0)
			{
				FireNodesChanged();
			}
		}
		
		/// <summary>
		/// Get the children of a node
		/// </summary>
		/// <param name="treePath">the path to the node</param>
		/// <returns>The children under the node at the given path</returns>
		public virtual IEnumerable GetChildren(TreePath treePath)
		{
			// The iterator runs lazily, so the node is looked up only when enumeration starts.
			var node = FindNode(treePath);
			if (node != null)
			{
		        foreach (var child in node.Nodes)
		            yield return child;
			}
		}
		
		/// <summary>
		/// Checks if this node is a leaf node
		/// </summary>
		/// <param name="treePath">the path</param>
		/// <returns>True if the node has no children; false otherwise</returns>
		public virtual bool IsLeaf(TreePath treePath)
		{
			var node = FindNode(treePath);
			// A path that resolves to no node counts as a leaf.
			return (node == null) || node.IsLeaf;
		}
		
		/// <summary>
		/// Notifies all listeners about a node that has changed.
		/// </summary>
		/// <param name="parent">the node that has changed</param>
		public void OnNodesChanged(RanorexTreeNode parent)
		{
			if (!NotifyEventsSuspended && NodesChanged != null)
			{
				// The parent's child list is passed as one changed object rather than one entry
				// per child.
				TreeModelEventArgs args = new TreeModelEventArgs(GetPath(parent), new object[] { parent.Nodes });
				NodesChanged(this, args);
			}
		}
		
		/// <summary>
		/// Notifies all listeners about a structure change.
		/// </summary>
		/// <param name="args">the event arguments to carry</param>
		public void OnStructureChanged(TreePathEventArgs args)
		{
			// HINT: Special TreePathEventArgs version does not fire the TreeModelChanged
			// event!
			if (!NotifyEventsSuspended && StructureChanged != null)
			{
				StructureChanged(this, args);
			}
		}
		
		/// <summary>
		/// Notifies all listeners about a structure change.
		/// </summary>
		/// <param name="parent">the node which has changed the structure</param>
		public void OnStructureChanged(RanorexTreeNode parent)
		{
			if (!NotifyEventsSuspended && StructureChanged != null)
			{
				TreeModelEventArgs args = new TreeModelEventArgs(GetPath(parent), new object[] { parent.Nodes });
				StructureChanged(this, args);
			}
			// Unlike the TreePathEventArgs overload, this one also raises TreeModelChanged. That
			// call has its own suspension check.
			OnTreeModelChanged();
		}
		
		/// <summary>
		/// Fires a nodes changed event
		/// </summary>
		public virtual void FireNodesChanged()
		{
			if (!NotifyEventsSuspended)
				OnNodesChanged(Root);
		}
		
		/// <summary>
		/// Fires the nodes changed event
		/// </summary>
		/// <param name="args">the event argeuments to carry</param>
		internal void OnNodesChanged(TreeModelEventArgs args)
		{
			if (!NotifyEventsSuspended && NodesChanged != null)
			{
				NodesChanged(this, args);
			}
		}
		
		/// <summary>
		/// Fires the tree model changed event
		/// </summary>
		internal void OnTreeModelChanged()
		{
			if (!NotifyEventsSuspended && TreeModelChanged != null)
			{
				TreeModelChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Fires a node inserted event
		/// </summary>
		/// <param name="parent">the parent node to carry</param>
		/// <param name="index">the index position to carry</param>
		/// <param name="node">the node data to carry</param>
		internal void OnNodeInserted(RanorexTreeNode parent, int index, RanorexTreeNode node)
		{
			if (!NotifyEventsSuspended && NodesInserted != null)
			{
				TreeModelEventArgs args = new TreeModelEventArgs(GetPath(parent), new int[] { index }, new object[] { node });
				NodesInserted(this, args);
			}
		}

		/// <summary>
		/// Fires a node removed event
		/// </summary>
		/// <param name="parent">the parent node to carry</param>
		/// <param name="index">the index position to carry</param>
		/// <param name="node">the node data to carry</param>
		internal void OnNodeRemoved(RanorexTreeNode parent, int index, RanorexTreeNode node)
		{
			if (!NotifyEventsSuspended && NodesRemoved != null)
			{
				TreeModelEventArgs args = new TreeModelEventArgs(GetPath(parent), new int[] { index }, new object[] { node });
				NodesRemoved(this, args);
			}
		}
        
        /// <summary>
        /// Creates a ranorex tree node given the parent node
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <param name="parent">The parent node.</param>
        /// <returns> The created node.</returns>
        protected virtual RanorexTreeNode CreateNode(object entry, RanorexTreeNode parent)
        {
            return new RanorexTreeNode(this, parent) {Tag = entry};
        }

        /// <summary>
        /// Handels node inserted event
        /// </summary>
        /// <param name="node">The node which was inserted.</param>
        protected virtual void OnNodeInserted(RanorexTreeNode node){}

		/// <summary>
		/// Removes the node from the tree and fires the node removed callback
		/// </summary>
		/// <param name="node">the node to remove</param>
		/// <param name="recursive">True, to remove children recursively; false, otherwise.</param>
		protected void RemoveNodeInternal(RanorexTreeNode node, bool recursive)
		{
			if (node != null && node.Parent != null)
			{
				// TreeModelChanged is not raised here; NodesRemoved comes from the parent node. A
				// node without a parent, such as the root, is ignored.
				node.Parent.RemoveNode(node, false, recursive);
		        // The hook runs after the node has left its parent's list and the lookups.
		        OnNodeRemoved(node);
			}
		}

		/// <summary>
        /// Handels node removed event
        /// </summary>
        /// <param name="node">The node which was removed.</param>
        protected virtual void OnNodeRemoved(RanorexTreeNode node)
        {
        }
        
		private static RanorexTreeNode FindNode(RanorexTreeNode root, TreePath path, int level)
		{
			foreach (var node in root.Nodes)
			{
				// Compared by reference, so the path entries must be the node instances
				// themselves.
				if (node == path.FullPath[level])
				{
					if (level == path.FullPath.Length - 1)
						return node;
					else
						return FindNode(node, path, level + 1);
				}
			}

			return null;
		}

		/// <summary>
        /// Create TreeNodes of given objects and adds them as children of a parent TreeNode
        /// </summary>
        /// <param name="entries">The created objects.</param>
        /// <param name="parent">The parent node.</param>
        /// <param name="index">The position where the nodes will be created.</param>
        /// <param name="notifyModelChanged"><c>True</c>, to fire a TreeModelChanged event; false, otherwise.</param>
        /// <returns>
        /// The nodes created of the given objects/>
        /// </returns>
        private IList<RanorexTreeNode> InsertNodesInternal(IEnumerable<object> entries, RanorexTreeNode parent, int index, bool notifyModelChanged)
        {
            var createdNodes = new List<RanorexTreeNode>();
            foreach (var entry in entries)
            {
                var node = CreateNode(entry, parent);
                createdNodes.Add(node);
                // With a non-negative index each entry goes right after the previous one, so
                // inserting [a, b] at 0 gives [a, b]. A negative index appends and keeps the
                // order. NodesInserted is raised per node here.
                parent.InsertNode(node, index, false);
                if (index >= 0)
                    index++;
            }
            // The hooks run only after the whole batch is in place.
            foreach (var createdNode in createdNodes)
            {
                OnNodeInserted(createdNode);
            }
            if (notifyModelChanged)
                OnTreeModelChanged();
            
            return createdNodes;
        }
        
		/// <summary>
		/// A node list by type lookup
		/// </summary>
		private readonly IDictionary<Type, HashSet<RanorexTreeNode>> nodesByTypeLookUp = new Dictionary<Type, HashSet<RanorexTreeNode>>();
		/// <summary>
		/// A HashSet holds each node at most once and keeps Contains cheap for the FindNode fast
		/// path.
		/// </summary>
		private readonly ICollection<RanorexTreeNode> flatNodeList = new HashSet<RanorexTreeNode>();
		private int suspendUpdate;
	}
}
