/*
 * Works out where a test suite entry may be inserted under a tree node, and stores that result on
 * a menu item. GetInsertionInfo moves from a module leaf up to its parent container, chooses an
 * index and checks the container's hierarchy rule. SetInsertionInfo enables or disables the item
 * and keeps the result in its Tag, which GetInsertionInfoFromSender casts back inside a click
 * handler.
 */
using System;
using System.Windows.Forms;
using Ranorex.Core.Testing;

namespace Ranorex.Controls
{
	internal struct InsertionInfo
	{
		public bool Enabled { get; set; }
		public NodeTrinity InsertionParent { get; set; }
		public int InsertionIndex { get; set; }
	}

	internal static class InsertionInfoUtil
	{
		public static InsertionInfo GetInsertionInfo(this NodeTrinity parent, TestSuiteEntry child, bool selectParentIfLeaf = true)
		{
			// A node with no tree node has no parent to climb to, so insertion is disabled.
			if (parent.TreeNodeAdv == null)
				return new InsertionInfo {
					Enabled = false
				};

			int? newInsertionIndex = null;

			if (selectParentIfLeaf && (parent.TestSuiteEntry is TestModuleLeaf))
			{
				// Inserting next to a leaf puts the child right after it in the leaf's own
				// container. For a leaf at Index 3, the child goes at index 4 under the leaf's
				// parent.
				newInsertionIndex = parent.TestSuiteEntry.Index + 1;
				parent = NodeTrinity.CreateValidNodeTrinity(
					(TestingTreeView)parent.TreeNodeAdv.Tree,
					parent.TreeNodeAdv.Parent);
			}

			TestSuiteEntryContainer insertNode = parent.TestSuiteEntry as TestSuiteEntryContainer;

			if (insertNode == null)
				return new InsertionInfo { Enabled = false };

			// Without a leaf-derived index, the container picks one from the child and its current
			// child count.
			newInsertionIndex = newInsertionIndex ?? insertNode.GetInsertionIndex(child, insertNode.Children.Count);

			if (insertNode.IsInsertChildHierarchyAllowed(child, newInsertionIndex.Value).IsAllowed)
				return new InsertionInfo {
					Enabled = true,
					InsertionIndex = newInsertionIndex.Value,
					InsertionParent = parent
				};
			return new InsertionInfo { Enabled = false };
		}

		public static void SetInsertionInfo(this ToolStripItem item, NodeTrinity parent, TestSuiteEntry child)
		{
			InsertionInfo insertionInfo = GetInsertionInfo(parent, child);
			SetInsertionInfo(item, insertionInfo);
		}

		public static void SetInsertionInfo(this ToolStripItem item, InsertionInfo insertionInfo)
		{
			item.Enabled = insertionInfo.Enabled;
			item.Tag = insertionInfo;
		}

		public static InsertionInfo GetInsertionInfoFromSender(object sender)
		{
			// The sender must be a ToolStripMenuItem whose Tag was set by SetInsertionInfo, or the
			// cast throws.
			return (InsertionInfo)((ToolStripMenuItem)sender).Tag;
		}
	}
}
