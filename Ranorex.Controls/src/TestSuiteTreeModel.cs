/*
 * Builds tree nodes for a test suite entry hierarchy and keeps their icons current. GetChildren
 * rebuilds a node's children from its entry container through CreateNode, which also sets the
 * main, condition and integration images. UpdateAll and Update recompute those images for nodes
 * that already exist. On insertion, any missing image is filled in, and checkable entries refresh
 * check state and run configurations on their suite. On removal, a node is detached from
 * UpdateTreeNodeRecorder, which SetTreeNodeImage attaches module-leaf nodes to.
 */
using System;
using Aga.Controls.Tree;
using System.Collections.Generic;
using Ranorex.Core.Testing;
using System.Drawing;
using System.Linq;
using Ranorex.Common;
using Ranorex.Common.Extensions;
using Ranorex.Common.Validation;
using Ranorex.Core;
using Ranorex.Controls.Services;
using Ranorex.Libs;
using Ranorex.Libs.LightInject;

namespace Ranorex.Controls
{
	public class TestSuiteTreeModel : RanorexTreeModel
	{
		private static readonly IResourceResolver resourceResolver = Ranorex.Libs.Services.Locator.GetInstance<IResourceResolver>();

		public TestSuiteTreeModel (TestSuiteEntry root)
		{
			root.CheckNotNull ("root");
			Root = new TestSuiteNode(root, this, null);
		}

		public override System.Collections.IEnumerable GetChildren (TreePath treePath)
		{
			List<TestSuiteNode> list = new List<TestSuiteNode>();
			
			TestSuiteNode node = treePath.LastNode as TestSuiteNode;
			// An empty path stands for the root node.
			if (treePath.IsEmpty ())
				node = Root as TestSuiteNode;

			// Entries that are not containers have no children, so an empty list is returned.
			if (node == null || node.Entry == null || !(node.Entry is TestSuiteEntryContainer))
				return list;

			// The old child nodes are cleared first, so repeated calls rebuild the list instead of
			// adding duplicates.
			node.Nodes.Clear ();
			foreach (TestSuiteEntry child in ((TestSuiteEntryContainer)node.Entry).Children) {
				TestSuiteNode child_node = (TestSuiteNode)CreateNode(child, node);
				node.Nodes.Add (child_node);
				list.Add (child_node);
			}

			return list;
		}

		internal void UpdateAll ()
		{
			try {
				BeginUpdate();
				var root = Root as TestSuiteNode;
				if (root != null)
					Update(root);
				// The root is updated on its own, then every TestSuiteNode reached by flattening
				// Nodes through each node's children.
				Nodes.Flatten(n => n.Nodes).OfType<TestSuiteNode>().ForAll(Update);
			} finally {
				EndUpdate();
			}
		}

		internal void Update(RanorexTreeNode node)
		{
			// A null node casts to null and is skipped, but a node of another type makes the cast
			// throw.
			var tsn = (TestSuiteNode)node;
			if (tsn != null)
			{
				SetTreeNodeConditionImage(tsn);
				SetTreeNodeIntegrationImage(tsn);
				SetTreeNodeImage(tsn);
			}
		}

		protected override void OnNodeInserted (RanorexTreeNode node)
		{
			// local helper function, returns enumberable of ancestors of node
			IEnumerable<TestSuiteEntry> GetRanorexTreeAncestors()
			{
				var list = new List<TestSuiteEntry>();
				for (RanorexTreeNode p = node.Parent; p != null; p = p.Parent)
				{
					var tsnp = p as TestSuiteNode;
					if (tsnp != null)
						list.Add(tsnp.Entry);
				}
				return list;
			}

			var tsn = (TestSuiteNode)node;
			if (tsn == null)
				return;

			// update TreeNodeImage if not yet set
			if (tsn.Image == null)
				SetTreeNodeImage((TestSuiteNode)node);
			// Only images not yet set are filled in, because CreateNode normally sets all three
			// already.
			if (tsn.ConditionImage == null)
				SetTreeNodeConditionImage((TestSuiteNode)node);
			if (tsn.IntegrationImage == null)
				SetTreeNodeIntegrationImage((TestSuiteNode)node);

			TestSuiteEntry child = tsn.Entry;
			if (child is ICheckableEntryHost)
			{
				var suite = child.Root as TestSuite;
				if (suite != null)
				{
					// A node without a parent has no ancestors to notify.
					if (node.Parent != null)
						// Notify adding parent(s)
						TestSuiteEntryCheckState.NotifyCheckStateToAncestors(child as TestSuiteEntryContainer);

					// States are refreshed first, then inactive configurations are updated using
					// the inserted entry and its ancestor entries.
					TestSuite.RunConfigurationManager.RefreshRunConfigStates(suite);
					TestSuite.RunConfigurationManager.UpdateInactiveRunConfigurations(suite, child, GetRanorexTreeAncestors());
				}
			}
		}

		protected override void OnNodeRemoved (RanorexTreeNode node)
		{
			var ouon = node as IUpdateNodeObserver;
			if (ouon != null)
			{
				// Pairs with the Attach in SetTreeNodeImage, so the recorder no longer holds the
				// removed node.
				UpdateTreeNodeRecorder.Instance.Detach(ouon);
			}
			base.OnNodeRemoved(node);
		}

		protected override RanorexTreeNode CreateNode (object entry, RanorexTreeNode parent)
		{
			// The cast throws for a non-TestSuiteEntry object, so this ArgumentException is raised
			// only when entry is null; the same holds for parent below.
			TestSuiteEntry Entry = (TestSuiteEntry)entry;
			if (Entry == null)
				throw new ArgumentException("Parameter 'entry' has to be from type 'TestSuiteEntry'");
				
			TestSuiteNode pnode = (TestSuiteNode)parent;
			if (pnode == null)
				throw new ArgumentException("Parameter 'parent' has to be from type 'TestSuiteNode'");


			TestSuiteNode rnode = new TestSuiteNode(Entry, this, pnode);

			SetTreeNodeImage(rnode);
			SetTreeNodeConditionImage(rnode);
            SetTreeNodeIntegrationImage(rnode);
			return rnode;
		}

		private static void SetTreeNodeConditionImage(TestSuiteNode tn)
		{
			var provider = tn.Entry as IConditionContainer;
			// Reset first, so a condition that was removed or turned off leaves no stale icon.
			tn.ConditionImage = null;

			if (provider == null || !provider.HasCondition)
				return; // no provider

			if (provider.IsConditionEnabled)
			{
				// An enabled condition shows the invalid icon when its validation returns an
				// error, and the normal icon otherwise.
				tn.ConditionImage = (provider.RunCondition.Validate()).IsErr ?
					Ranorex.Controls.Images.TestSuite_ConditionalExecutionInvalid24 :
					Ranorex.Controls.Images.TestSuite_ConditionalExecution24;
			}
			else
			{
				tn.ConditionImage = Ranorex.Controls.Images.TestSuite_ConditionalExecutionDisabled24;
			}
		}

		private static void SetTreeNodeIntegrationImage(TestSuiteNode tn)
		{
			//Show the importet icon always over the normal TestSuiteEntry-Icon
			var aggregateService = Ranorex.Libs.Services.Locator.GetInstance<IAggregateOverlayService>();
			// The entry counts as linked if the overlay service returns either a navigation link
			// or an icon for it.
			var hasExternalLink = aggregateService.GetNavLink(tn.Entry).HasValue ||
				aggregateService.GetIcon(tn.Entry).HasValue;
			tn.IntegrationImage = hasExternalLink ? Images.TestSuite_ExternalLink16 : null;
		}

		private static Image ResolveTestContainerImage(TestSuiteEntry entry)
		{
			return resourceResolver.GetIcon(entry);
		}

		private void SetTreeNodeImage(TestSuiteNode tn)
		{
			// Direct children of the root, other than folders and module groups, get a container
			// icon. A root test case resolves the icon of its TestSuite (or of itself), and any
			// missing icon falls back to the default. Deeper nodes are handled by type in the else
			// branch.
			TestSuiteEntry Entry = tn.Entry;

			// Show TestSuiteEntryIcon on root level (TestCases, SmartFolders)			
			if (tn.Parent == Root && !(Entry is FolderNode) && !(Entry is ModuleGroupNode))
			{
				TestCaseNode tc = Entry as TestCaseNode;
				if (tc != null && !(Entry is SmartFolderNode) && tc.IsRootTestCase)
					tn.Image = ResolveTestContainerImage(tc.TestSuite ?? Entry) ?? Images.TestSuite_Default24;
				else
					tn.Image = Entry is ITestContainer ? (ResolveTestContainerImage(Entry) ?? Images.TestSuite_Default24) : Images.TestSuite_Default24;
			}
			else
			{
				if(Entry is ModuleGroupLeaf || Entry is ModuleGroupNode)	// Show ModuleGroupIcon for ModuleGroups
				{
					Bitmap grayImage;
					Bitmap image = TestSuiteUtil.GetTestModuleIcon(ModuleType.Group, Entry.Id, out grayImage);
					tn.Image = image;
					tn.GrayScaleImage = grayImage;
				}
				else if(Entry is FolderNode)				// Show Folder Image for folders
					tn.Image = Images.ModuleGroup_Folder16;
				else if(Entry is TestSuite)					// Show TestSuiteEntryIcon for TestSuites
					tn.Image = ResolveTestContainerImage(Entry) ?? Images.TestSuite_Default24;
				else if(Entry is ITestContainer)
					tn.Image = ResolveTestContainerImage(Entry);
				else if(Entry is TestModuleLeaf)			// Set the correct icon for all modules
				{
					Bitmap grayImage;
					Bitmap image;
					TestModuleLeaf tml = (TestModuleLeaf)Entry;
					var itmouo = tn as IUpdateNodeObserver;
					if (itmouo != null)
					{
						// Module nodes are registered as observers; OnNodeRemoved detaches them
						// again.
						UpdateTreeNodeRecorder.Instance.Attach(itmouo);
					}

					// try to load image
					image = TestSuiteUtil.GetTestModuleIcon(tml.Type, tml.ModuleGuid, out grayImage);
					tn.Image = image;
					tn.GrayScaleImage = grayImage;
				}
			}
		}
	}
}
