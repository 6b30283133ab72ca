using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Common.Validation;

namespace Ranorex.Controls
{
	/// <summary>
	/// Base class for all nodes in the tree.
	/// </summary>
	public class RanorexTreeNode
	{
		/// <summary>
		/// Creates an empty node.
		/// </summary>
		public RanorexTreeNode() : this(string.Empty)
		{
		}

		/// <summary>
		/// Creates a node with the given text.
		/// </summary>
		/// <param name="text">The text to display.</param>
		public RanorexTreeNode(string text)
		{
			this.text = text;
		}

		/// <summary>
		/// Creates a node associated with the given model and parent node.
		/// </summary>
		/// <param name="model">The model this node is part of.</param>
		/// <param name="parent">The parent node this node is part of.</param>
		public RanorexTreeNode(RanorexTreeModel model, RanorexTreeNode parent): this()
		{
			this.model = model;
			// A null parent leaves the node detached. InsertNodeInternal sets the parent in any
			// case.
			if (parent != null) {
				this.parent = parent;
			}
		}

		/// <summary>
		/// Creates a node associated with the given text, model and parent.
		/// </summary>
		/// <param name="text">The text to display.</param>
		/// <param name="model">The model this node is part of.</param>
		/// <param name="parent">The parent node this node is part of.</param>
		public RanorexTreeNode(string text, RanorexTreeModel model, RanorexTreeNode parent): this(model, parent)
		{
			this.text = text;
		}
		
		/// <summary>
		/// Gets/Sets the model this node is part of.
		/// </summary>
		public RanorexTreeModel Model {
			get { return model; }
			set { model = value; }
		}
				
		/// <summary>
		/// Gets the child nodes.
		/// </summary>
		public IList<RanorexTreeNode> Nodes {
			get {
				return nodes;
			}
		}
		
		/// <summary>
		/// Gets/Sets the parent of this node.
		/// </summary>
		public RanorexTreeNode Parent {
			get { return parent; }
			set { parent = value; }
		}
		
		/// <summary>
		/// Gets/Sets a value indicating whether this node is expanded.
		/// </summary>
		public bool IsExpanded { get; set; }
				
		/// <summary>
		/// Gets the index of this node relative to its parent.
		/// </summary>
		public virtual int Index {
			get { return index;}
		}

		/// <summary>
		/// Gets/Sets the text to display.
		/// </summary>
        public virtual string Text {
			get { return text; }
			set {
				// The setters only store the value and raise no change notification, so callers
				// must notify the model themselves.
				if (text != value) {
					text = value;
				}
			}
		}
		
		/// <summary>
		/// Gets/Sets the <see cref="CheckState"/> of this node.
		/// </summary>
		public virtual CheckState CheckState {
			get { return checkState; }
			set {
				if (checkState != value) {
					checkState = value;
				}
			}
		}
		
		/// <summary>
		/// Gets/Sets the Image which is associated with this node.
		/// </summary>
		public virtual Image Image {
			get { return image; }
			set {
				if (image != value) {
					image = value;
				}
			}
		}
		
		/// <summary>
		/// Gets/Sets arbitrary, user-defined data associated with this node.
		/// </summary>
		public virtual object Tag { get; set; }

		/// <summary>
		/// Gets/Sets a value indicating whether this node is checked.
		/// </summary>
		public virtual bool Checked {
			// Indeterminate also counts as checked.
			get { return CheckState != CheckState.Unchecked; }
			set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
		}

		/// <summary>
		/// Gets a value indicating whether this node is a leaf node (has no children).
		/// </summary>
		public virtual bool IsLeaf {
			// Base nodes are never leaves; subclasses override this.
			get { return false; }
		}

		/// <summary>
		/// Adds a node
		/// </summary>
		/// <param name="node">the node to add</param> 
		/// <param name="notifyModelChanged">The flag controlling whether registerd 
		/// observers should be notified about the new node</param>
		/// <param name="notifyNodeInserted">The flag controlling whether registerd 
		/// observers should be informed about node insertion.</param>
		public void AddNode(RanorexTreeNode node, bool notifyModelChanged, bool notifyNodeInserted)
		{
			// This node's model must be set before children are added, because both the insert and
			// this call use it.
			InsertNodeInternal(node, -1, notifyNodeInserted);
			if (notifyModelChanged)
				model.OnTreeModelChanged();
		}

		/// <summary>
		/// Adds a node
		/// </summary>
		/// <param name="node">the node to add</param> 
		/// <param name="notifyModelChanged">The flag controlling whether registerd 
		/// observers should be notified about the new node</param>
		public void AddNode(RanorexTreeNode node, bool notifyModelChanged)
		{
			// This overload always raises NodesInserted.
			InsertNodeInternal(node, -1, true);
			if (notifyModelChanged)
				model.OnTreeModelChanged();
		}

		/// <summary>
		/// Inserts a node
		/// </summary>
		/// <param name="node">the node to add</param>
		/// <param name="index">the index position to insert the node at</param>
		/// <param name="notifyModelChanged">The flag controlling whether registerd 
		/// observers should be notified about the new node</param>
		public void InsertNode(RanorexTreeNode node, int index, bool notifyModelChanged)
		{
			InsertNodeInternal(node, index, true);
			if (notifyModelChanged)
				model.OnTreeModelChanged();
		}

		/// <summary>
		/// Removes a node
		/// </summary>
		/// <param name="node">the node to remove</param>
		/// <param name="removeRecursive">True, to remove children recursively; false, otherwise.</param>
		/// <param name="notifyModelChanged">The flag controlling whether registerd 
		/// observers should be notified about the new node</param>
		public void RemoveNode(RanorexTreeNode node, bool notifyModelChanged, bool removeRecursive)
		{
			RemoveNodeInternal(node, removeRecursive);
			if (notifyModelChanged)
				model.OnTreeModelChanged();
		}		

		/// <summary>
		/// Gets whether the node matches the <paramref name="filterString"/>.
		/// </summary>
		/// <param name="filterString">The <paramref name="filterString"/>.</param>
		/// <returns><c>True</c>, if the node matches the <paramref name="filterString"/> otherwise <c>false</c>. </returns>
		public virtual bool IsSearchResult(string filterString)
		{
			if (string.IsNullOrEmpty(filterString))
			    return false;

			if (Text.ToLowerInvariant().Contains(filterString.ToLowerInvariant()))
				return true;
			
			return false;
		}
		
		/// <summary>
		/// Creates a string representation of this node.
		/// </summary>
		/// <returns>A string representation</returns>
		public override string ToString()
		{
			return Text;
		}
		
		/// <summary>
		/// Updates nodes
		/// </summary>
		public void NotifyNodesChanged()
		{
			if (model != null)
				model.OnNodesChanged(this);
		}
		
		/// <summary>
		/// Notifies about a structure change
		/// </summary>
		public void NotifyStructureChanged()
		{
			if (model != null)
				model.OnStructureChanged(this);
		}

		/// <summary>
		/// Insert node to tree internally
		/// </summary>
		/// <param name="node">The node which will be refreshed.</param>
		/// <param name="index">The index.</param>
		/// <param name="notifyNodeInserted">if set to <c>true</c> node informated the model that it was inserted.</param>
		protected virtual void InsertNodeInternal(RanorexTreeNode node, int index, bool notifyNodeInserted)
		{
			lock (nodes)
			{
				node.CheckNotNull("node");
				
				// A negative index appends. Otherwise the index must lie between 0 and Count, or
				// List.Insert throws.
				if (index < 0)
					index = nodes.Count;
				
				node.parent = this;
				node.index = index;
				
				// Siblings from the insertion point on move up by one. With children at 0, 1 and 2
				// and an insert at 1, the old 1 and 2 become 2 and 3.
				for (int i = index; i < nodes.Count; i++)
					nodes[i].index = i + 1;
									
				// Only the inserted node gets the model; its descendants keep whatever model they
				// had.
				node.Model = Model;
				nodes.Insert(index, node);
				// This node's model lookups are used, so this node must have a model.
				model.AddNodeToLookups(node);
				
				if (notifyNodeInserted)
				{
					model.OnNodeInserted(this, index, node);
				}
			}
		}
		
		/// <summary>
		/// Removes a node internally
		/// </summary>
		/// <param name="node">the node to remove</param>
		/// <param name="removeRecursive">True, to remove children recursively; false, otherwise.</param>
		protected void RemoveNodeInternal(RanorexTreeNode node, bool removeRecursive)
		{
			lock (nodes)
			{
				var nodeIdx = node.Index;
				// A node that was never inserted keeps index -1 and is ignored. Whether the node
				// is a child of this one is not checked.
				if (nodeIdx >= 0)
				{
					if (removeRecursive)
					{
						// Children are copied first because removal changes the list being walked.
						var children = new RanorexTreeNode[node.Nodes.Count];
						node.Nodes.CopyTo(children, 0);
						foreach (var child in children)
							node.RemoveNodeRecursive(child);
					}
					// Removal happens before the event, so listeners see the tree without the
					// node. The index was read before the siblings were renumbered.
					OnNodeRemoving(node);
					// Only the top node raises NodesRemoved; descendants leave without events.
					model.OnNodeRemoved(this, nodeIdx, node);
				}
			}
		}
		
		/// <summary>
		/// Removes a node and recurses through all children
		/// </summary>
		/// <param name="node">the node to remove</param>
		protected virtual void RemoveNodeRecursive(RanorexTreeNode node)
		{
			lock (nodes)
			{
				// Depth-first: grandchildren go before children, and each one is removed from its
				// own parent's list.
				int cnt = node.Nodes.Count;			
				if (cnt > 0)
				{
					RanorexTreeNode[] children = new RanorexTreeNode[cnt];
					node.Nodes.CopyTo(children, 0);
					foreach (var child in children)
					{
						node.RemoveNodeRecursive(child);
					}
				}
			}
			OnNodeRemoving(node);
		}

		/// <summary>
        /// Called when node removing.
        /// </summary>
        /// <param name="node">The node.</param>
        protected virtual void OnNodeRemoving(RanorexTreeNode node)
        {
            lock (nodes)
            {
	            // The lookups of this node's model are updated only if the node was in its flat
	            // list. The child list is updated either way.
	            if (model.FlatNodeList.Remove(node))
	            {
	            	HashSet<RanorexTreeNode> nodesByType;
					if (model.NodesByType.TryGetValue(node.GetType(), out nodesByType))
						nodesByType.Remove(node);
				}

				// Later siblings move down by one. Removing index 1 from 0 to 3 renumbers the old
				// 2 and 3 as 1 and 2.
				for (int i = node.index + 1; i < nodes.Count; i++)
					nodes[i].index = i - 1;
				
				nodes.Remove(node);
			}
        }

		/// <summary>
		/// The text of the node.
		/// </summary>
		private string text;

		private CheckState checkState;

		/// <summary>
		/// The image of the node.
		/// </summary>
		protected Image image;

		/// <summary>
		/// the model of the node.
		/// </summary>
		protected RanorexTreeModel model;
		
		/// <summary>
		/// the parent of the node.
		/// </summary>
		protected RanorexTreeNode parent;

		/// <summary>
		/// collection of all child nodes.
		/// </summary>
		private readonly List<RanorexTreeNode> nodes = new List<RanorexTreeNode>();
		
		/// <summary>
		/// The index of the node.
		/// </summary>
		private int index = -1;

	}
}
