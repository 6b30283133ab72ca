using System;
using System.Collections;
using System.Collections.Generic;
using Aga.Controls.Tree;

namespace Ranorex.Controls
{
	
	/// <summary>
	/// Filtered view for repository trees. The filter mode is only stored here; it does not change
	/// how children are chosen.
	/// </summary>
	internal class FilterRepositoryTreeModel : FilterTreeModel, IRepoSearchFilterMode
	{
		public FilterRepositoryTreeModel(IList<TreeNodeAdv> filteredNodes, TreeViewAdv treeView)
			: base(filteredNodes, treeView)
		{
		}

		public RepositoryTreeModel.SearchFilterMode FilterMode { get; set; }
	}
	
	/// <summary>
	/// Filtered view of the model the tree view currently shows. While it exists it takes over the
	/// shared root node, so it must be disposed to hand the root back to the original model.
	/// </summary>
	internal class FilterTreeModel : RanorexTreeModel, IDisposable
	{
		public FilterTreeModel(IList<TreeNodeAdv> filteredNodes, TreeViewAdv treeView)
		{
			// Read before anything else, because at this point treeView.Model is still the
			// unfiltered model.
			ownerModel = treeView.Model;

			ownerRanorexModel = ownerModel as RanorexTreeModel;
			this.treeView = treeView;

			if (ownerRanorexModel != null)
			{
				// The root is shared, not copied. If the owner is not a RanorexTreeModel, the root
				// created by the base constructor is used instead.
				Root = ownerRanorexModel.Root;
			}
			// Points the shared root at this model, so lookups and notifications made through the
			// root reach the filter.
			Root.Model = this;
		
			FillParentChildMap(filteredNodes);
			TreeModelChanged += FilterTreeModel_TreeModelChanged;
		}

		public ITreeModel OriginalTreeModel
		{
			get { return ownerModel; }
		}
		
		public void Dispose()
		{
			TreeModelChanged -= FilterTreeModel_TreeModelChanged;
			
			if (ownerRanorexModel != null)
			{
				ownerRanorexModel.Root.Model = ownerRanorexModel;
	
				// Every view node whose model was switched to this filter is switched back. Nodes
				// pointing at other models are left alone.
				foreach (var node in treeView.AllNodes)
				{
					var ranorexNode = node.Tag as RanorexTreeNode;
					if (ranorexNode != null && ranorexNode.Model == this)
					{
						ranorexNode.Model = ownerRanorexModel;
					}
				}
			}
		}
		
		public override IEnumerable GetChildren(TreePath treePath)
		{
			var resultList = new List<object>();
			var currentNode = FindNode(treePath);
			IList<RanorexTreeNode> children;
			
			// A node without an entry in the map shows no children.
			if (currentNode != null && parentChildMap.TryGetValue(currentNode, out children))
			{
				foreach (var child in children)
				{
					// Returns the instance held in the node's own child list.
					int actualIndex = currentNode.Nodes.IndexOf(child);
					resultList.Add(currentNode.Nodes[actualIndex]);
				}
			}
			return resultList.AsReadOnly();
		}

		public override bool IsLeaf(TreePath treePath)
		{
			// Leaf state comes from the unfiltered model, so it ignores the filter.
			return ownerModel.IsLeaf(treePath);
		}

		private void FilterTreeModel_TreeModelChanged(object sender, EventArgs e)
		{
			// Forwards change notifications, so observers of the original model also hear about
			// changes made through the filter.
			if (ownerRanorexModel != null)
			{
				ownerRanorexModel.OnTreeModelChanged();
			}
		}

		// Builds the current tree model by doing a deep copy of the parent child lookup
		// that was built for the filtered nodes.
		// This lookup also contains all filtered parents since we need to be able to get to
		// a child node via its parent.
		// The root is still referred to the original model but a new child list needs to
		// be determined.
		private void FillParentChildMap(IList<TreeNodeAdv> filteredNodes)
		{
			foreach (var node in filteredNodes)
			{
				// Get all parents from a child node and include it in the lookup:
				for (var currentNode = node; currentNode != null; currentNode = currentNode.Parent)
				{
					var searchedRanorexNode = (RanorexTreeNode)currentNode.Tag;
					// Tags must be RanorexTreeNode or null; the cast throws on any other type. A
					// node with no tag or no parent adds nothing at that level.
					if (searchedRanorexNode != null && searchedRanorexNode.Parent != null)
					{
						var ranorexParent = searchedRanorexNode.Parent;
						if (!parentChildMap.ContainsKey(ranorexParent))
						{
							parentChildMap[ranorexParent] = new List<RanorexTreeNode>();
						}
						// Matches that share ancestors would otherwise add the same child twice.
						if (!parentChildMap[ranorexParent].Contains(searchedRanorexNode))
						{
							parentChildMap[ranorexParent].Add(searchedRanorexNode);
						}
					}
				}
			}
			// After we found all filtered nodes we need to make sure that we also include
			// all their children in our lookup. We want to have no filter applied on them.
			AddDescendantNodesRecursive(filteredNodes);
		}

		private void AddDescendantNodesRecursive(IList<TreeNodeAdv> filteredNodes)
		{
			foreach (var node in filteredNodes)
			{
				// Add all children to the lookup in the parent child model
				var ranorexNode = (RanorexTreeNode)node.Tag;
				if (ranorexNode != null)
					parentChildMap[ranorexNode] = ranorexNode.Nodes;
				// Walks the view's child nodes, so only descendants that exist as TreeNodeAdv get
				// entries.
				AddDescendantNodesRecursive(node.Children);
			}
		}
		
		private readonly TreeViewAdv treeView;
		private readonly ITreeModel ownerModel;
		private readonly RanorexTreeModel ownerRanorexModel;
		private readonly IDictionary<RanorexTreeNode, IList<RanorexTreeNode>> parentChildMap = new Dictionary<RanorexTreeNode, IList<RanorexTreeNode>>();
	}
}
