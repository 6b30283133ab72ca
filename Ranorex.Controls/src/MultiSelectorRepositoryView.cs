/*
 * Shows the repository tree with a checkbox column so entries and screenshots can be checked for
 * removal. Check states are recorded per tree node in a lazily built cache. NodesChanged updates
 * the cache and propagates unchecking up and checking down. StructureChanged rebuilds the cache
 * from the previous states. GetItemsToRemove turns the cached checks into whole entries plus
 * leftover screenshot names. VisibleEntries must be set before the tree model is created, because
 * it is handed to the model there and indexed directly afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Ranorex.Core.Repository;
using System.Collections;

namespace Ranorex.Controls
{
	public class MultiSelectorRepositoryView : RepositoryView
    {
	    /// <summary>
	    /// Maps each entry to a flag used both as "may be removed" and as "checkbox shown".
	    /// IsNodeRemovable and UpDateCheckState use the indexer without a ContainsKey check, so a
	    /// node whose entry is missing here throws KeyNotFoundException.
	    /// </summary>
	    private IDictionary<RepositoryEntry, bool> visibleEntries;
		private IList<string> visibleScreenShots;
        private NodeCheckBox entrynodeCheckBox;
        private Dictionary<RepoTreeNode, bool> repoCheckStateCache;

		/// <summary>
		/// Indicates if any node was un-checked
		/// </summary>
		public bool HasUnCheckedEntries()
		{
			// Only nodes present in the cache count. The first access builds the cache and checks
			// every removable node, so an untouched view is never empty here.
			return RepoCheckStateCache.ContainsValue(false);
		}

		/// <summary>
		/// Indicates if any node was checked
		/// </summary>
		public bool HasCheckedEntries()
		{
			return RepoCheckStateCache.ContainsValue(true);
		}

        public MultiSelectorRepositoryView()
        {
            InitializeNodeCheckBox();
        }

		/// <summary>
		/// Sets the visible entries
		/// </summary>
        public IDictionary<RepositoryEntry, bool> VisibleEntries
        {
            set
            {
				visibleEntries = value;
            }
		}

		/// <summary>
		/// Sets the visible screen shots
		/// </summary>
        public IList<string> VisibleScreenShots
        {
            set
            {
				visibleScreenShots = value;
            }
        }

        /// <summary>
        /// Gets the cached check states of the repo items
        /// </summary>
        private Dictionary<RepoTreeNode, bool> RepoCheckStateCache
        {
            get
            {
                if(repoCheckStateCache == null)
                {
                    // The field is assigned before SetCheckedStateForEntries runs. Any re-entry
                    // through this getter during that call therefore sees the dictionary and does
                    // not start a new one.
                    repoCheckStateCache = new Dictionary<RepoTreeNode, bool>();
                    SetCheckedStateForEntries(true);
                }

                return repoCheckStateCache;
            }
        }

		/// <summary>
		/// Sets the checked state for the entries
		/// </summary>
		/// <param name="isChecked"></param>
		public void SetCheckedStateForEntries(bool isChecked)
		{
			foreach(var childNode in tvRepo.AllNodes)
			{
				var treeNode = (RepoTreeNode)childNode.Tag;

				// do not touch visible entries
				if (!IsNodeRemovable(treeNode))
					continue;

				treeNode.Checked = isChecked;
			}
		}

		/// <summary>
		/// Returns repository entries and screen shots to remove
		/// </summary>
		public void GetItemsToRemove(out List<RepositoryEntry> entriesToRemove, out IDictionary<RepositoryEntry, List<string>> screenShotsToRemove)
		{
			Dictionary<RepositoryEntry, List<string>> checkedScreenShotsToRemove = new Dictionary<RepositoryEntry, List<string>>();
			List<RepositoryEntry> checkedEntriesToRemove = new List<RepositoryEntry>();

            Dictionary<RepoTreeNode, bool> checkedScreenShots = new Dictionary<RepoTreeNode, bool>();
            Dictionary<RepositoryEntry, bool> checkedEntries = new Dictionary<RepositoryEntry, bool>();
			// Whole entries are collected first, then screenshots of entries not already removed
			// are grouped by entry. Example: entry A and its screenshot s1 checked gives entries
			// [A] and no screenshot list for A. Entry B unchecked with screenshot s2 checked gives
			// B → [s2].
			GetCheckedItems(checkedScreenShots, checkedEntries);

			// Walks from the root so that a checked folder is taken as a whole instead of listing
			// its descendants.
			AddChildren(Repository.RootFolder, checkedEntriesToRemove, checkedEntries);

			foreach (var currScreenShot in checkedScreenShots)
			{
                var currImage = (RepoImageNode)currScreenShot.Key;
                if (!checkedEntriesToRemove.Contains(currImage.Entry))
				{
					List<string> screenshotsToRemove;
					if (!checkedScreenShotsToRemove.TryGetValue(currImage.Entry, out screenshotsToRemove))
					{
						screenshotsToRemove = new List<string>();
						checkedScreenShotsToRemove[currImage.Entry] = screenshotsToRemove;
					}
					screenshotsToRemove.Add(currImage.ScreenshotName);
				}
			}

			screenShotsToRemove = checkedScreenShotsToRemove;
			entriesToRemove = checkedEntriesToRemove;
		}

        public void ExpandAll()
        {
            tvRepo.ExpandAll();
        }

		protected override void Cleanup()
        {
            if (tvRepo?.Model != null)
            {
                tvRepo.Model.NodesChanged -= Model_NodesChanged;
            }

            base.Cleanup();
        }

        protected override void OnTreeModelUpdate()
        {
            // Wiring happens only while no model exists, so handlers are attached once. The base
            // call must create the model, since the following lines dereference tvRepo.Model.
            if (tvRepo.Model == null)
            {
                base.OnTreeModelUpdate();
                tvRepo.Model.NodesChanged += Model_NodesChanged;
                tvRepo.Model.StructureChanged += Model_StructureChanged;
                entrynodeCheckBox.IsVisibleValueNeeded += entrynodeCheckBox_IsVisibleValueNeeded;
                repoTreeModel.VisibleEntries = visibleEntries;
                repoTreeModel.VisibleScreenShots = visibleScreenShots;
                repoTreeModel.IsNoneItemVisible = false;
			}

        }

		/// <summary>
		/// Fills checkedEntriesToRemove with all checked entries, searching unchecked folders recursively
		/// </summary>
		private static void AddChildren(RepositoryFolder folder, List<RepositoryEntry> checkedEntriesToRemove, Dictionary<RepositoryEntry, bool> checkedEntries)
		{
			foreach (var currChild in folder.Children)
			{
				bool isChecked;
				// A checked item is added without descending into it. An unchecked or unrecorded
				// folder is searched so that checked descendants are still found.
				if (checkedEntries.TryGetValue(currChild, out isChecked) && isChecked)
				{
					checkedEntriesToRemove.Add(currChild);
				}
				else if (currChild is RepositoryFolder)
				{
					AddChildren((RepositoryFolder)currChild, checkedEntriesToRemove, checkedEntries);
				}
			}
		}

        private void Model_NodesChanged(object sender, TreeModelEventArgs e)
		{
			// Only the first child in the event arguments is handled.
			var node = (RepoTreeNode)e.Children[0];

			// Unchecking a node also unchecks its parent, so a parent is not removed whole while
			// one of its children is kept.
			if (!node.Checked && node.Parent.Checked)
            {
                node.Parent.Checked = false;
            }

			RepoCheckStateCache[node] = node.Checked;
			
			// set checked state for child nodes to node state
			if (node.Checked)
			{
				// Only direct children are set here. Deeper levels follow only if these
				// assignments raise NodesChanged in turn.
				foreach (RanorexTreeNode currChild in node.Nodes)
				{
					currChild.Checked = true;
				}
			}

			if (TreeNodesChanged != null)
				TreeNodesChanged(sender, e);
        }

		public event EventHandler<TreeModelEventArgs> TreeNodesChanged;

        #region Events

        /// <summary>
        /// Initializes the specific node checkboxes
        /// </summary>
        private void InitializeNodeCheckBox()
        {
            entrynodeCheckBox = new NodeCheckBox
            {
                DataPropertyName = "CheckState",
                EditEnabled = true,
                LeftMargin = 0,
                ParentColumn = treeColumn1 //needs to be set in order for the control to locate treeview and treemodel using reflection
            };

            // Inserted at index 0 so the checkbox is drawn before the other node controls.
            tvRepo.NodeControls.Insert(0, entrynodeCheckBox);
        }

        private void entrynodeCheckBox_IsVisibleValueNeeded(object sender, NodeControlValueEventArgs e)
        {
            // Hidden by default. An image node shows a checkbox only when it has a screenshot. An
            // entry node uses its visibleEntries flag, and nodes with neither stay hidden.
            e.Value = false;
            var treeNode = e.Node.Tag as RepoTreeNode;
            if (treeNode == null)
            {
                return;
            }
            var imageNode = treeNode as RepoImageNode;
            if (imageNode != null)
            {
                if (imageNode.ScreenshotImage != null)
                {
                    e.Value = true;
                }
            }
            else
            {
                if (treeNode.Entry != null && visibleEntries.ContainsKey(treeNode.Entry))
                {
                    e.Value = visibleEntries[treeNode.Entry];
                }
            }
        }

        #endregion

        #region Private methods

        private void Model_StructureChanged(object sender, TreePathEventArgs e)
        {
            UpDateCheckState();
        }

        private void UpDateCheckState()
        {
            // Old states are keyed by screenshot Guid and by entry instead of by node, so they can
            // be matched to the nodes present after the structure change.
            var checkedScreenShots = new Dictionary<string, bool>();
            var checkedEntries = new Dictionary<RepositoryEntry, bool>();
            GetCheckableItems(checkedScreenShots, checkedEntries);

            //reinit repoCheckStateCache
            RepoCheckStateCache.Clear();

            foreach (var treeAvd in tvRepo.AllNodes)
            {
                var treeNode = (RepoTreeNode)treeAvd.Tag;
                // Each node falls back to checked. An image node keeps its recorded state, or
                // stays true when none is recorded. An entry node keeps its recorded state, or
                // falls back to its visibleEntries flag.
                bool isChecked = true;

				if (treeNode is RepoImageNode imageNode)
				{
					if (imageNode.ScreenshotImage != null)
					{
						if (!checkedScreenShots.TryGetValue(imageNode.ScreenshotImage.Guid, out isChecked))
						{
							isChecked = true;
						}
					}
				}
				else if (treeNode.Entry != null)
				{
					if (!checkedEntries.TryGetValue(treeNode.Entry, out isChecked))
					{
						isChecked = visibleEntries[treeNode.Entry];
					}
				}

                if (IsNodeRemovable(treeNode))
                {
                    // Records the node's current state before the assignment below may set it to
                    // true, so the cache can lag behind until NodesChanged updates it.
                    RepoCheckStateCache[treeNode] = treeNode.Checked;
                }

                // Only ever checks. A node whose computed state is false keeps whatever Checked
                // value it already has.
                if (isChecked)
                    treeNode.Checked = true;
            }
        }

		/// <summary>
		/// Returns true if node contains an entry that can be deleted
		/// </summary>
		private bool IsNodeRemovable(RepoTreeNode node)
		{
			// A node without an entry, such as a screenshot node, counts as removable.
			bool isRemovable = true;

			// check if node is deletable
			if (node.Entry != null)
			{
				isRemovable = visibleEntries[node.Entry];
			}

			return isRemovable;
		}

		/// <summary>
		/// Fills checkedScreenShots and checkedEntries with all checked items from RepoCheckStateCache
		/// </summary>
        private void GetCheckedItems(Dictionary<RepoTreeNode, bool> checkedScreenShots, Dictionary<RepositoryEntry, bool> checkedEntries)
        {

            foreach (var treeNode in RepoCheckStateCache)
            {
                // Unchecked nodes stay in the cache but are left out of both results.
                if (treeNode.Value == false)
                    continue;
				
				if (treeNode.Key is RepoImageNode imageNode)
				{
					if (imageNode.ScreenshotImage != null)
					{
						checkedScreenShots[treeNode.Key] = treeNode.Value;
					}
				}
				else if (treeNode.Key.Entry != null)
				{
					checkedEntries[(RepositoryEntry)treeNode.Key.Tag] = treeNode.Value;
				}
            }
        }

		/// <summary>
		/// Fills checkableScreenShots and checkableEntries with all checkable items from RepoCheckStateCache
		/// </summary>
		private void GetCheckableItems(Dictionary<string, bool> checkableScreenShots, Dictionary<RepositoryEntry, bool> checkableEntries)
		{
			foreach (var treeNode in RepoCheckStateCache)
			{
				if (treeNode.Key is RepoImageNode imageNode)
				{
					if (imageNode.ScreenshotImage != null)
					{
						// Uses the screenshot Guid as the key so UpDateCheckState can find the
						// state again by screenshot rather than by node object.
						checkableScreenShots[imageNode.ScreenshotImage.Guid] = treeNode.Value;
					}
				}
				else if (treeNode.Key.Entry != null)
				{
					checkableEntries[treeNode.Key.Entry] = treeNode.Value;
				}
			}
		}

		#endregion
	}
}
