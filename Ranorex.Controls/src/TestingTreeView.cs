/*
 * Implements a tree view base class for test-suite entries that handles node expansion memory,
 * undo/redo, removal, clipboard copy/cut/paste and drag-and-drop. Expansion is remembered as a
 * list of entry ids: expanding or collapsing a node adds or removes ids, and RefreshMementoStates
 * re-expands every node whose id is listed. Paste and drop share one pipeline. Entries become XML,
 * ComputeInsertionInfo deserializes them against the target container and checks them, and a
 * disallowed result may be retried after up to two XML conversions. PerformInsertInUIAndBackend
 * then inserts the entries, selects them, raises NodesInserted and restores expansion. Undo and
 * Redo hand snapshot restoration to the overridable RestoreFromState, and most multi-node changes
 * are bracketed by BeginUpdate/EndUpdate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Ranorex.Common.Extensions;
using Ranorex.Common.Validation;
using Ranorex.Controls.Dialogs;
using Ranorex.Controls.Properties;
using Ranorex.Controls.Testing;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs;
using Ranorex.Libs.IO;
using Ranorex.Libs.Xml;

namespace Ranorex.Controls
{
	///<summary>
	/// This class represents the tree view of the testing framework. It is subclassed
	/// from ExpandMementoTreeView.
	///</summary>
	internal abstract class TestingTreeView : ExpandMementoTreeView
	{
		/// <summary>
		/// Clipboard format name read by PasteFromClipboardImpl when the clipboard command yields
		/// no converted XML.
		/// </summary>
		internal static readonly string ClipBoardFormatString = RanorexEnvironment.FormatVersionName("RanorexTestSuiteXml",
			4);
		internal static readonly Font ModuleFont = new Font("Segoe UI", 9.25f);
		internal static readonly Font DeactivateModuleFont = new Font("Segoe UI", 9.25f, FontStyle.Italic);
		internal static readonly Font TestCaseFont = new Font("Segoe UI Semibold", 9.75f);
		internal static readonly Font TestFolderFont = new Font("Segoe UI Semibold", 9.75f);

		/// <summary>
		/// Multiplies each font height to get a row height, e.g. a font Height of 17 gives 17 *
		/// 1.25 = 21.25, which Math.Ceiling turns into 22 pixels.
		/// </summary>
		internal static readonly double rowScaleRatio = 1.25f;

		public TestingTreeView()
		{
			var moduleHeight = (int)Math.Ceiling(ModuleFont.Height * rowScaleRatio);
			var testHeight = (int)Math.Ceiling(TestCaseFont.Height * rowScaleRatio);
			var folderHeight = (int)Math.Ceiling(TestFolderFont.Height * rowScaleRatio);

			// Module, test case and folder rows each get their own height, derived from the font
			// drawn in that kind of row.
			RowLayout = new TestSuiteRowLayout(this, moduleHeight, testHeight, folderHeight);

			// Snapshots are minimal XML strings of a root. Turning a snapshot back into a root is
			// left to RestoreFromState, which Undo and Redo pass to the stack.
			UndoStack = new UndoStack<ITestSuiteEntryRoot, string>(
				 suite => ((ITestSuiteEntryRootInternal)suite).ToMinimalXmlString(), 10);
		}

		/// <summary>
		/// These colors are read from the theme manager on every access rather than cached.
		/// </summary>
		internal static Color DeactivateModuleColor => WinFormsThemeManager.GrayText.Color;
		internal static Color ModuleBoundColor => WinFormsThemeManager.GrayText.Color;
		internal static Color ModuleUnboundColor => WinFormsThemeManager.Text.Color;
		internal static Color ModuleSeparatorColor => WinFormsThemeManager.Text.Color;

		/// <summary>
		/// The root whose entries this tree shows. The expand-list methods dereference it without a
		/// null check, so it must be set before nodes are expanded, collapsed or the expand list is
		/// read or written.
		/// </summary>
		public ITestSuiteEntryRoot Owner { get; set; }

		public UndoStack<ITestSuiteEntryRoot, string> UndoStack { get; }

		public event EventHandler<TestingOwnerEventArgs> UndoRedoChanged;

		/// <summary>
		/// Builds a new list on every call, with entries in the order of SelectedNodes.
		/// </summary>
		public List<TestSuiteEntry> SelectedEntries
		{
			get
			{
				var selectedEntries = new List<TestSuiteEntry>();
				foreach (TreeNodeAdv nodeAdv in SelectedNodes)
				{
					var entry = TestSuiteUtil.ToTestSuiteEntry(nodeAdv);
					selectedEntries.Add(entry);
				}

				return selectedEntries;
			}
		}

		public virtual TreeNodeAdv TestingRootNodeAdv => Root;

		/// <summary>
		/// The cast throws InvalidCastException if Model is not a RanorexTreeModel.
		/// </summary>
		internal RanorexTreeModel TreeModel => (RanorexTreeModel)Model;

		internal event EventHandler<NodesInsertedEventArgs> NodesInserted;

		///<summary>Resizes columns.</summary>
		///<param name="e">Reference to event arguments.</param>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// Keeps the caption column filling whatever width the first two columns leave.
			ResizeColumns();
		}

		/// <summary>
		/// PerformInsertInUIAndBackend raises this once per insertion, after all nodes are in, with
		/// the full list of new nodes.
		/// </summary>
		protected virtual void OnNodesInserted(IList<RanorexTreeNode> nodes)
		{
			NodesInserted?.Invoke(this, new NodesInsertedEventArgs(nodes));
		}

		///<summary>
		/// virtual method called, when node gets removed. tree editors can
		/// override this to react on removals, for example to update stepped control
		/// contents, whose known as path contain the object deleted
		///</summary>
		///<param name="node">the removed node</param>
		///<param name="previous_owner">the previous owner (a testing entry)</param>
		protected virtual void OnNodeRemoved(TestSuiteNode node, ITestSuiteEntryRoot previous_owner)
		{
		}

		/// <summary>
		/// The base returns null. Subclasses override it to rebuild a root from a snapshot string
		/// produced by the UndoStack serializer.
		/// </summary>
		protected virtual ITestSuiteEntryRoot RestoreFromState(string stateContentXml)
		{
			return null;
		}

		/// <summary>
		/// Adds the TreeNodeAdv Tag's test suite entry id to expand list.
		/// </summary>
		/// <param name="node">The tree node.</param>
		protected override void AddNodeToExpandList(TreeNodeAdv node)
		{
			// Works only when the owner has a test-suite entry. Module leaves are skipped.
			// Otherwise the model node is flagged expanded and its id is recorded.
			if (Owner.TestSuiteEntry != null)
			{
				var entry = TestSuiteUtil.ToTestSuiteEntry(node);
				if (entry != null && !(entry is TestModuleLeaf))
				{
					TestSuiteUtil.ToTestSuiteNode(node).IsExpanded = true;
					AddNodeToExpandList(entry);
				}
			}
		}

		///<summary>
		/// Removes the TreeNodeAdv Tag's test suite entry id from expand list.
		///</summary>
		///<param name="node">The tree node.</param>
		protected override void RemoveNodeFromExpandList(TreeNodeAdv node)
		{
			// Unlike adding, removal has no leaf check and walks all descendant entries.
			// Collapsing a parent therefore also forgets the expansion of everything below it.
			if (Owner.TestSuiteEntry != null)
			{
				var entry = TestSuiteUtil.ToTestSuiteEntry(node);
				if (entry != null)
				{
					TestSuiteUtil.ToTestSuiteNode(node).IsExpanded = false;
					RemoveFromExpandListRecursive(entry);
				}
			}
		}

		/// <summary>
		/// Each recursive call nests its own BeginUpdate/EndUpdate pair. A node is expanded before
		/// its children are visited.
		/// </summary>
		protected void UpdateExpandStateRecursive(TreeNodeAdv nodeAdv)
		{
			try
			{
				BeginUpdate();

				UpdateExpandState(nodeAdv);
				foreach (TreeNodeAdv child in nodeAdv.Children)
				{
					UpdateExpandStateRecursive(child);
				}
			}
			finally
			{
				EndUpdate();
			}
		}

		///<summary>
		/// Sorts an array of TreeNodeAdv nodes by each node's index in
		/// ascending order
		///</summary>
		///<param name="nodes">Rererences array of TreeNodeAdv</param>
		private static void SortNodesByIndex(ref TreeNodeAdv[] nodes)
		{
			// Sorts the passed array in place by ascending Index, e.g. indices 3, 0, 2 become 0,
			// 2, 3. A result of 0 is returned only when both arguments are the same node.
			Array.Sort(nodes, (node1, node2) =>
				node1 == node2 ? 0 : node1.Index > node2.Index ? 1 : -1);
		}

		///<summary>
		/// Shows a messagebox if not all selected nodes leafs.
		///</summary>
		///<param name="selNodes">List of selected TreeNodeAdvs.</param>
		///<returns>True if removal confirmed, False else.</returns>
		private static bool RemovalConfirmed(IList<TreeNodeAdv> selNodes)
		{
			// Only an explicit No cancels. When no dialog is needed, or the user answers Yes,
			// removal proceeds.
			if (ShouldCallDialogue(selNodes) &&
				MessageBox.Show(Resources.RemoveTestNodesConfirmationMessage, TestSuiteUtil.PropertyDialogName,
				MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
			{
				return false;
			}

			return true;
		}

		///<summary>
		/// helper method to determine if user should be told about closing container
		/// nodes
		///</summary>
		///<returns>true if dialogue shall be called, else false</returns>
		private static bool ShouldCallDialogue(IList<TreeNodeAdv> selNodes)
		{
			// Zero or several selected nodes always trigger the question. A single node triggers
			// it only if it is a container holding at least one child, so a lone leaf or an empty
			// container is removed silently. The Tag cast throws if the Tag is not a
			// TestSuiteNode.
			if (selNodes.Count != 1)
				return true;
			var entryContainer =
				TestSuiteUtil.ToTestSuiteEntry(selNodes[0]) as TestSuiteEntryContainer;
			return (TestSuiteNode)selNodes[0].Tag != null && (entryContainer != null && entryContainer.Children.Count >= 1);
		}

		///<summary>
		/// Removes a specific node by searching a matching tag in root drop entries list.
		///</summary>
		///<param name="nodeToDelete">Rererences node to delete.</param>
		private void RemoveNode(RanorexTreeNode nodeToDelete)
		{
			// Null input is ignored. Removal goes through the model's recursive remove, so the
			// node's subtree goes with it.
			if (nodeToDelete != null)
			{
				TreeModel.RecursiveRemoveNode(nodeToDelete);
			}
		}

		///<summary>
		/// Expands the node.
		///</summary>
		///<param name="advNode">Reference to the TreeNodeAdv to expand.</param>
		internal static void ExpandNode(TreeNodeAdv advNode)
		{
			advNode.Expand(true);
		}

		///<summary>
		/// Updates the node's expand state.
		///</summary>
		///<param name="nodeAdv">The node to update.</param>
		private void UpdateExpandState(TreeNodeAdv nodeAdv)
		{
			// Only expands and never collapses. Nodes whose id is missing from expandedNodes keep
			// their current state.
			var entry = TestSuiteUtil.ToTestSuiteEntry(nodeAdv);
			if (entry != null)
			{
				var id = entry.Id;
				if (id != null && expandedNodes.Contains(id))
				{
					nodeAdv.Expand();
				}
			}
		}

		///<summary>
		/// Recalculates the size of the caption column.
		///</summary>
		private void ResizeColumns()
		{
			// Applies only when there are more than two columns. Example: Width 600 with columns
			// of 120 and 80 gives 600 - 120 - 80 - 25 = 375 for the third column.
			if (Columns.Count > 2)
			{
				Columns[2].Width = Width - Columns[0].Width - Columns[1].Width - 25;
			}
		}

		private void AddNodeToExpandList(TestSuiteEntry entry)
		{
			AddToExpandList(entry.Id);
		}

		/// <summary>
		/// Removes the entry's id first, then recurses depth-first through container children; a
		/// non-container ends the recursion.
		/// </summary>
		private void RemoveFromExpandListRecursive(TestSuiteEntry entry)
		{
			var id = entry.Id;
			RemoveFromExpandList(id);

			var testSuiteEntryContainer = entry as TestSuiteEntryContainer;
			if (testSuiteEntryContainer == null)
			{
				return;
			}

			foreach (var childEntry in testSuiteEntryContainer.Children)
			{
				RemoveFromExpandListRecursive(childEntry);
			}
		}

		/// <summary>
		/// Raised even when the owner returned by the stack is null.
		/// </summary>
		private void OnUndoRedoChanged(ITestSuiteEntryRoot owner)
		{
			if (UndoRedoChanged != null)
			{
				UndoRedoChanged(this, new TestingOwnerEventArgs(owner));
			}
		}

		/// <summary>
		/// The Tag cast throws if a node does not carry a TestSuiteNode. The root is read before
		/// RecursiveRemoveNode, so OnNodeRemoved receives the root as it was before removal.
		/// </summary>
		private void RecursiveRemoveNodesAdv(IEnumerable<TreeNodeAdv> nodesAdv)
		{
			foreach (var nodeAdv in nodesAdv)
			{
				var node = (TestSuiteNode)nodeAdv.Tag;
				var previousOwner = node.Entry.Root;
				TreeModel.RecursiveRemoveNode(node);
				OnNodeRemoved(node, previousOwner);
			}
		}

		/// <summary>
		/// Returns null without raising UndoRedoChanged when nothing can be undone. The restore and
		/// the event run inside the stack's disable context, which is disposed even if restoring
		/// throws.
		/// </summary>
		public ITestSuiteEntryRoot Undo()
		{
			if (!UndoStack.CanUndo)
			{
				return null;
			}

			using (UndoStack.CreateDisableContext())
			{
				var owner = UndoStack.Undo(RestoreFromState);
				OnUndoRedoChanged(owner);
				return owner;
			}
		}

		/// <summary>
		/// Mirrors Undo: returns null when nothing can be redone, otherwise restores and raises
		/// UndoRedoChanged inside the disable context.
		/// </summary>
		public ITestSuiteEntryRoot Redo()
		{
			if (!UndoStack.CanRedo)
			{
				return null;
			}

			using (UndoStack.CreateDisableContext())
			{
				var owner = UndoStack.Redo(RestoreFromState);
				OnUndoRedoChanged(owner);
				return owner;
			}
		}

		/// <summary>
		/// Linear scan over AllNodes that returns the first node whose entry id matches, or null.
		/// </summary>
		public TreeNodeAdv FindNodeAdvByEntryId(CaseInsensitiveString id)
		{
			foreach (var nodeAdv in AllNodes)
			{
				var entry = TestSuiteUtil.ToTestSuiteEntry(nodeAdv);
				if (entry != null && entry.Id == id)
				{
					return nodeAdv;
				}
			}
			return null;
		}

		/// <summary>
		/// Empties the history, then passes the current Owner to UpdateState, so the stack starts
		/// again from the present root.
		/// </summary>
		public void ResetUndoStack()
		{
			UndoStack.Clear();
			UndoStack.UpdateState(Owner);
		}

		/// <summary>
		/// Unlike RemoveSelectedNodes, this path calls OnNodeRemoved for each node and neither asks
		/// for confirmation nor raises the model-changed notification.
		/// </summary>
		public void RemoveNodesAdv(IEnumerable<TreeNodeAdv> nodesAdv)
		{
			RecursiveRemoveNodesAdv(nodesAdv);
		}

		public void RemoveSelectedNodes()
		{
			if (SelectedNodes.Count < 1)
			{
				return;
			}

			// The selection is copied so the loop does not iterate the live selection while nodes
			// are removed.
			var nodes = new List<TreeNodeAdv>(SelectedNodes);
			var firstEntry = TestSuiteUtil.ToTestSuiteEntry(nodes[0]);
			// The parent is captured before removal so selection can move to it afterwards. If the
			// first entry is null or has no parent, nothing is selected.
			var firstEntrysParent = firstEntry?.Parent;

			if (!RemovalConfirmed(nodes)) return;

			try
			{
				BeginUpdate();

				foreach (var node in nodes)
				{
					var nodeToDelete = TestSuiteUtil.ToTestSuiteNode(node);
					RemoveNode(nodeToDelete);
				}

				if (firstEntrysParent != null)
				{
					TestingEditorBase.SelectTestingItem(this, firstEntrysParent, false);
				}
			}
			finally
			{
				EndUpdate();
			}

			// Fires after EndUpdate, and only when removal actually ran; an empty selection or a
			// declined dialog returns earlier.
			TreeModel.OnTreeModelChanged();
		}

		/// <summary> Clears the node expand list and adds root element to it.</summary>
		public override void ClearExpandList()
		{
			try
			{
				BeginUpdate();

				base.ClearExpandList();

				// ReSharper disable once EmptyGeneralCatchClause
				try
				{
					// Any failure here, such as a root that is not a TestSuiteNode, is swallowed.
					// Clearing still succeeds and ExpandTestSuiteNode still runs.
					AddNodeToExpandList(((TestSuiteNode)TreeModel.Root).Entry);
				}
				catch {
				}
				ExpandTestSuiteNode();
			}
			finally
			{
				EndUpdate();
			}
		}

		///<summary>
		/// Gets the expand id list of nodes that are in the nodeExpandList.
		///</summary>
		///<returns>The expand id list of nodes that are in the list.</returns>
		public override ICollection<string> GetNodeExpandListIds()
		{
			// Ids whose entries no longer exist in the owner's entry manager are collected first
			// and removed afterwards, because the list cannot change while it is being enumerated.
			// They are lowercased to match how SetNodeExpandList stores ids.
			var removableElementsInList = new List<CaseInsensitiveString>();
			foreach (var key in NodeExpandList)
			{
				if (!((ITestSuiteEntryRootInternal)Owner).EntryManager.ContainsKey(key))
				{
					removableElementsInList.Add((CaseInsensitiveString)key.ToString().ToLowerInvariant());
				}
			}

			foreach (var element in removableElementsInList)
			{
				RemoveFromExpandList(element);
			}

			return TestSuiteUtil.ConvertStringList(NodeExpandList);
		}

		///<summary>
		/// Sets the node expand list of nodes that will expand.
		///</summary>
		///<param name="expandIdList">A list of ids.</param>
		public override bool SetNodeExpandList(IList<string> expandIdList)
		{
			try
			{
				BeginUpdate();

				// ClearExpandList may add the root entry's id, so the count check below includes
				// it.
				ClearExpandList();
				foreach (var s in expandIdList)
				{
					// The id is stored lowercased but looked up with the original text. Ids
					// unknown to the entry manager are skipped silently.
					var id = new CaseInsensitiveString(s.ToLowerInvariant());
					if (((ITestSuiteEntryRootInternal)Owner).EntryManager.ContainsKey((CaseInsensitiveString)s))
					{
						AddToExpandList(id);
					}
				}

				if (NodeExpandList.Count > 0)
				{
					// Nodes are expanded only when at least one id is in the list; otherwise false
					// is returned and the tree is left as is.
					RefreshMementoStates();
					return true;
				}

				return false;
			}
			finally
			{
				EndUpdate();
			}
		}

		///<summary>
		/// Refreshes the expanded state of nodes. Should be called after binding a new
		/// suite. Then the loaded expand list will be adapted.
		///</summary>
		public override void RefreshMementoStates()
		{
			try
			{
				BeginUpdate();

				// The owner's suite node is expanded first, then every node whose id is listed.
				ExpandTestSuiteNode();

				// check expand state for all nodes
				foreach (var node in AllNodes)
				{
					UpdateExpandState(node);
				}
			}
			finally
			{
				EndUpdate();
			}
		}

		///<summary>Expands the node of the owner's test suite entry.</summary>
		private void ExpandTestSuiteNode()
		{
			// search among all nodes to find the current test suite node
			foreach (TreeNodeAdv nodeAdv in AllNodes)
			{
				// Matches by reference and stops at the first hit. A matching node without
				// children is left collapsed.
				var testSuiteEntry = TestSuiteUtil.ToTestSuiteEntry(nodeAdv);
				if (testSuiteEntry != null && testSuiteEntry == Owner.TestSuiteEntry)
				{
					if (nodeAdv.Children.Count > 0)
					{
						nodeAdv.Expand(true);
					}
					break;
				}
			}
		}

		///<summary>
		/// Paste the current contents of the clipboard into this tree.
		///</summary>
		internal void PasteFromClipboard()
		{
			// Exceptions from the implementation propagate, including the one thrown when a paste
			// is still disallowed after conversion.
			PasteFromClipboardImpl();
		}

		///<summary>Executes a cut operation of nodes to the clipboard.</summary>
		///<param name="nodes">Nodes to cut.</param>
		internal void CutToClipboard(IEnumerable<TreeNodeAdv> nodes)
		{
			// Copying happens first, so the entries reach the clipboard while their nodes are
			// still in the tree. If copying throws, nothing is removed.
			CopyToClipboard(nodes);
			RemoveNodesAdv(nodes);

			TreeModel.OnTreeModelChanged();
		}

		///<summary>
		/// Copies the test suite entries of the given nodes to the clipboard.
		///</summary>
		internal void CopyToClipboard(IEnumerable<TreeNodeAdv> nodes)
		{
			nodes.CheckNotNullOrEmpty(nameof(nodes));

			// Entries are put on the clipboard in the order the nodes are given.
			TestSuiteEntryClipboardCommand.CopyTestSuiteEntriesToClipboard(
				nodes.Select(TestSuiteUtil.ToTestSuiteEntry).ToList());
		}

		internal bool IsPasteAllowed()
		{
			bool isPastePossible;
			try
			{
				// A dry run: any exception, including a disallowed paste, maps to false.
				isPastePossible = PasteFromClipboardImpl(true);
			}
			catch (Exception)
			{
				isPastePossible = false;
			}

			return isPastePossible;
		}

		internal IEnumerable<TreeNodeAdv> GetSelectedNodesSortedByIndex()
		{
			// LINQ ordering is deferred and stable, so nodes with equal Index keep their selection
			// order.
			return SelectedNodes.OrderBy(n => n.Index);
		}

		internal void PerformInsertInUIAndBackend(RanorexTreeNode targetNode, TestSuiteEntry childToInsert,
			int childInsertionIndex)
		{
			// Wraps the single entry and index into one-element lists for the list overload.
			PerformInsertInUIAndBackend(targetNode,
				new List<TestSuiteEntry>() { childToInsert },
				new List<int>() { childInsertionIndex });
		}

		/// <summary>
		/// Inserts the dropped entries at the drop position.
		/// </summary>
		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			try
			{
				if (drgevent.Effect == DragDropEffects.None)
				{
					return;
				}

				// For a Move, this first context only validates, because the real context is
				// rebuilt after the source nodes are removed. For a Copy, it is the real one, so
				// cross-root preparation runs.
				var dropContext = DragContext.Create(drgevent, DropPosition, testOnly: drgevent.Effect == DragDropEffects.Move);
				if (!dropContext.IsValid)
				{
					return;
				}

				// Drop is abandoned if the payload had to be converted and the user declines.
				if (dropContext.HasConversionHappened && !ConfirmationDialog.Show(
					"ShouldAutoConvertConfirmation",
					ConfirmationDialog_Resource.ShouldAutoConvertTitle,
					Images.ConvertHint64,
					ConfirmationDialog_Resource.ShouldAutoConvertHeadline,
					ConfirmationDialog_Resource.ShouldAutoConvertMessage,
					ConfirmationDialog_Resource.ShouldAutoConvertHyperlink,
					ConfirmationDialog_Resource.ShouldAutoConvertQuestion))
				{
					return;
				}

				// if we have move, we need to delete the selected nodes and just use the clippboard form
				if (dropContext.Effect == DragDropEffects.Move)
				{
					// For a move inside this tree, the entries are serialized before their nodes
					// are removed. The context is then rebuilt from that XML; with no live entries
					// it skips the move checks and cross-root preparation, and DropPosition is
					// read again against the changed tree.
					var nodesAdvToDrop = (TreeNodeAdv[])drgevent.Data.GetData(typeof(TreeNodeAdv[]).FullName);
					if (nodesAdvToDrop.Length > 0 && nodesAdvToDrop[0].Tree == this)
					{
						var entriesXml = CopyPasteDragDrop.SerializeNodes(
							nodesAdvToDrop.Select(TestSuiteUtil.ToTestSuiteEntry).ToList());
						RemoveNodesAdv(nodesAdvToDrop);
						dropContext = DragContext.Create(drgevent, DropPosition, entriesXml, false);
					}
				}

				// Nodes dragged from another tree reach here with the first context and are
				// inserted without being removed from their source.
				PerformInsertInUIAndBackend(
					dropContext.TargetParentNode,
					dropContext.DropEntries,
					dropContext.InsertionIndices.CombinedFixedInsertionIndices);
			}
			finally
			{
				// The base handler runs on every path, including early returns.
				base.OnDragDrop(drgevent);
			}
		}

		/// <summary>
		/// (<see cref="M:System.Windows.Forms.Control.OnDragOver(System.Windows.Forms.DragEventArgs)" />)
		/// </summary>
		protected override void OnDragOver(DragEventArgs drgevent)
		{
			base.OnDragOver(drgevent);

			DragContext dropContext = DragContext.Create(drgevent, DropPosition, testOnly: true);
			// The effect comes from a test-only context, so conversion dialogs and cross-root
			// preparation never run while hovering. An invalid drop yields None.
			drgevent.Effect = dropContext.Effect;
		}

		/// <summary>
		/// A non-container target gives way to its parent. A container stays the target unless the
		/// clipboard content is being pasted onto itself, in which case the paste lands in the
		/// container's parent, beside it.
		/// </summary>
		private static TestSuiteNode GetSuitableTargetEntry(string clipboardString, TestSuiteNode targetNode, List<TestSuiteEntry> selectedEntries)
		{
			targetNode.CheckNotNull(nameof(targetNode));

			if (!(targetNode.Entry is TestSuiteEntryContainer))
			{
				return targetNode.Parent;
			}

			if (selectedEntries.Count != 0)
			{
				targetNode = CopyPasteDragDrop.IsPasteOnSelf(clipboardString, selectedEntries) ? targetNode.Parent : targetNode;
			}

			return targetNode;
		}

		private static CopyPasteDragDrop.InsertionIndices ChildInsertionIndices(
			TestSuiteEntryContainer targetParent,
			IList<TestSuiteEntry> children,
			int preferredStartingIndex)
		{
			return new CopyPasteDragDrop.InsertionIndices(targetParent, children, preferredStartingIndex);
		}

		///<summary>Paste entries from clipboard into current suite.</summary>
		///<returns>true if paste was possible</returns>
		private bool PasteFromClipboardImpl(bool testOnly = false)
		{
			// Shows the conversion confirmation only when a conversion took place; otherwise it
			// returns true at once.
			bool ConvertedOrConversionConfirmed(bool isConverted)
			{
				return !isConverted || ConfirmationDialog.Show(
					"ShouldAutoConvertConfirmation",
					ConfirmationDialog_Resource.ShouldAutoConvertTitle,
					Images.ConvertHint64,
					ConfirmationDialog_Resource.ShouldAutoConvertHeadline,
					ConfirmationDialog_Resource.ShouldAutoConvertMessage,
					ConfirmationDialog_Resource.ShouldAutoConvertHyperlink,
					ConfirmationDialog_Resource.ShouldAutoConvertQuestion);
			}

			string convertedValue = null;
			// A dry run uses LegacyPasteCheck and a real paste uses PrepareCrossPaste. A null
			// result falls back to the raw clipboard text in ClipBoardFormatString.
			var shouldHandleClipboardFormat = TestSuiteEntryClipboardCommand.GetFromClipboard();
			if (shouldHandleClipboardFormat.HasValue)
			{
				if (testOnly)
				{
					convertedValue = shouldHandleClipboardFormat.Value.LegacyPasteCheck(Owner);
				}
				else
				{
					convertedValue = shouldHandleClipboardFormat.Value.PrepareCrossPaste(Owner);
				}
			}

			var clipboardString = convertedValue
				?? ClipboardUtil.TryClipboardGetData(ClipBoardFormatString) as string;

			// Nothing usable on the clipboard returns false without throwing.
			if (string.IsNullOrEmpty(clipboardString))
			{
				return false;
			}

			var targetNode = GetSuitableTargetNode(clipboardString);

			if (targetNode == null)
			{
				return false;
			}

			// The cast throws if the chosen target's entry is not a container.
			var targetParent = (TestSuiteEntryContainer)targetNode.Entry;
			int preferredStartingIndex = GetPreferredStartingIndex(targetNode);

			var xmlDoc = XmlDoc.CreateFromString(clipboardString, false);
			var insertionInfo = ComputeInsertionInfo(testOnly, xmlDoc, targetParent, preferredStartingIndex);
			var wasConverting = false;

			// Conversions are tried in a fixed order. Nested test cases are first turned into
			// smart folders; if a leaf then lacks a test-case parent, the outermost smart folder
			// becomes a test case. Each step only runs on the previous step's failure type.
			if (!insertionInfo.Result.IsAllowed)
			{
				if (insertionInfo.Result.Exception.Value is NoNestedTestCasesAllowedException)
				{
					xmlDoc = (XmlDoc)ConvertNestedTestCasesToSmartFolderViaXml.Convert(xmlDoc);
					insertionInfo = ComputeInsertionInfo(testOnly, xmlDoc, targetParent, preferredStartingIndex);
					wasConverting = true;
				}
			}

			if (!insertionInfo.Result.IsAllowed)
			{
				if (insertionInfo.Result.Exception.Value is LeafHasNoTestCaseAsParentException)
				{
					xmlDoc = (XmlDoc)ConvertOuterMostSmartFolderToTestCasesViaXml.Convert(xmlDoc);
					insertionInfo = ComputeInsertionInfo(testOnly, xmlDoc, targetParent, preferredStartingIndex);
					wasConverting = true;
				}
			}

			if (!insertionInfo.Result.IsAllowed)
			{
				// Still disallowed after conversion: the result's exception is thrown, which
				// IsPasteAllowed turns into false.
				throw insertionInfo.Result.Exception.Value;
			}

			// Declining the conversion dialog skips the insertion, but the method still returns
			// true.
			if (!testOnly && ConvertedOrConversionConfirmed(wasConverting))
			{
				PerformInsertInUIAndBackend(
					targetNode,
					insertionInfo.Children,
					insertionInfo.InsertionIndices.CombinedFixedInsertionIndices);
			}

			return true;
		}

		private static InsertionInfo ComputeInsertionInfo(bool testOnly, XmlDoc doc,
			TestSuiteEntryContainer targetParent, int preferredStartingIndex)
		{
			// Entries are deserialized against the target parent, their indices computed, and the
			// placement checked using the individual unfixed indices. Insertion itself uses the
			// combined fixed indices.
			var children = CopyPasteDragDrop.DeSerializeNodes(doc, targetParent);
			var insertionIndices = ChildInsertionIndices(targetParent, children, preferredStartingIndex);
			var result =
				CopyPasteDragDrop.IsPasteAllowed(targetParent, children, insertionIndices.IndividualUnfixedInsertionIndices);
			return new InsertionInfo(children, insertionIndices, result);
		}

		/// <summary>
		/// children and childInsertionIndices are paired by position, so the index list needs at
		/// least as many items as there are children.
		/// </summary>
		private void PerformInsertInUIAndBackend(RanorexTreeNode targetNode, IList<TestSuiteEntry> children,
			IList<int> childInsertionIndices)
		{
			try
			{
				BeginUpdate();
				// Selection is cleared once, and each new child is then selected additively, so
				// all inserted entries end up selected.
				ClearSelection();

				var nodesInserted = new List<RanorexTreeNode>();
				for (var i = 0; i < children.Count; i++)
				{
					var child = children[i];

					var newNode = TreeModel.InsertNode(child, targetNode, childInsertionIndices[i], false);
					nodesInserted.Add(newNode);

					TestingEditorBase.SelectTestingItem(this, child, true);
				}

				OnNodesInserted(nodesInserted);

				// Restores remembered expansion for the freshly inserted nodes; it nests its own
				// BeginUpdate inside this one.
				RefreshMementoStates();

				TreeModel.OnTreeModelChanged();
			}
			finally
			{
				EndUpdate();
			}
		}
		private TestSuiteNode GetSuitableTargetNode(string clipboardString)
		{
			// The target is derived from the currently selected node via NodeTrinity and the
			// current selection.
			var nodeTrinity = NodeTrinity.CreateValidNodeTrinity(this, SelectedNode);
			return GetSuitableTargetEntry(clipboardString, nodeTrinity.TestSuiteNode, SelectedEntries);
		}

		/// <summary>
		/// If the selected node sits directly under the target, insertion goes right after it, e.g.
		/// selected index 2 gives 3. Otherwise, such as when the selected container is itself the
		/// target, entries append at Nodes.Count.
		/// </summary>
		private int GetPreferredStartingIndex(RanorexTreeNode targetNode)
		{
			var bottomNode = NodeTrinity.CreateValidNodeTrinity(this, SelectedNode).TestSuiteNode;
			return bottomNode.Parent != targetNode ?
				targetNode.Nodes.Count :
				bottomNode.Index + 1;
		}

		/// <summary>
		/// Bundles the deserialized children, their computed indices and the allowed-check result;
		/// the constructor rejects null parts.
		/// </summary>
		private struct InsertionInfo
		{
			public InsertionInfo(List<TestSuiteEntry> children, CopyPasteDragDrop.InsertionIndices indices,
				IChildAllowedResult result)
			{
				children.CheckNotNull(nameof(children));
				indices.CheckNotNull(nameof(indices));
				result.CheckNotNull(nameof(result));

				Children = children;
				InsertionIndices = indices;
				Result = result;
			}

			public List<TestSuiteEntry> Children { get; }

			public CopyPasteDragDrop.InsertionIndices InsertionIndices { get; }

			public IChildAllowedResult Result { get; }
		}

		/// <summary>
		/// Computes the drop target, entries, indices and effect once per drag event. Any early
		/// return in the constructor leaves Effect at None, so IsValid is false.
		/// </summary>
		private class DragContext
		{
			private readonly DropPosition dropPosition;
			private TestSuiteEntryContainer targetParentEntry;
			// the index of target parent where drop entries should be inserted
			private int targetIndex;

			/// <summary>
			/// Live entries taken from the node array in the drag data; null if the data holds no
			/// such array.
			/// </summary>
			public static DragContext Create(DragEventArgs e, DropPosition dropPosition, bool testOnly)
			{
				var dropEntries =
					(e.Data.GetData(typeof(TreeNodeAdv[]).FullName) as TreeNodeAdv[])?.Select(TestSuiteUtil.ToTestSuiteEntry).ToList();
				return new DragContext(dropEntries, null, dropPosition, e, testOnly);
			}

			/// <summary>
			/// Entries supplied only as XML, so sourceRoot stays null and the move-specific checks
			/// are skipped.
			/// </summary>
			public static DragContext Create(DragEventArgs e, DropPosition dropPosition, string dropEntriesXml, bool testOnly)
			{
				return new DragContext(null, dropEntriesXml, dropPosition, e, testOnly);
			}

			private DragContext(List<TestSuiteEntry> dropEntries, string dropEntriesXml, DropPosition dropPosition, DragEventArgs e, bool testOnly)
			{
				this.dropPosition = dropPosition;
				Effect = DragDropEffects.None;

				var testSuiteEntry = TestSuiteUtil.ToTestSuiteEntry(dropPosition.Node);
				bool IsValidEntryInTheClipboard(TestSuiteEntry tSEntry)
				{
					return (!dropEntries.IsNullOrEmpty() || !dropEntriesXml.IsNullOrEmpty())
						 && tSEntry != null && ((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy ||
									 (e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move);
				}

				// Requires a payload, an entry under the cursor, and Copy or Move among the
				// allowed effects.
				if (!IsValidEntryInTheClipboard(testSuiteEntry))
				{
					return;
				}

				SetTargetParentAndIndex();
				// No container to drop into, or a drop position that sets no index.
				if (targetIndex == -1 || targetParentEntry == null)
				{
					return;
				}

				// For a live move, drops that would leave the entries where they are, or put them
				// into themselves or a descendant, are refused.
				if (!IsCopyMode(e) && !dropEntries.IsNullOrEmpty())
				{
					if (IsTargetMoveToIndexSame(targetParentEntry, targetIndex, dropEntries) ||
						IsDropTargtSelfOrDescandentOfDropEntries(testSuiteEntry, dropEntries))
					{
						return;
					}
				}

				if (dropEntriesXml.IsNullOrWhiteSpace())
				{
					dropEntriesXml = CopyPasteDragDrop.SerializeNodes(dropEntries);
				}

				var targetRoot = targetParentEntry.Root;
				// The source root comes from the first live entry. It is null for an XML payload,
				// which makes the drop a move unless copy mode is active.
				var sourceRoot = dropEntries?.First().Root;

				if (!testOnly && sourceRoot != null)
				{
					// Cross-root preparation only runs for a real drop; a null result keeps the
					// existing XML.
					dropEntriesXml = PrepareCrossRootDrop(sourceRoot, targetRoot, dropEntries) ?? dropEntriesXml;
				}

				var xmlDoc = XmlDoc.CreateFromString(dropEntriesXml, false);
				var insertionInfo = ComputeInsertionInfo(testOnly, xmlDoc, targetParentEntry, targetIndex);

				HasConversionHappened = false;

				if (!insertionInfo.Result.IsAllowed)
				{
					if (insertionInfo.Result.Exception.Value is NoNestedTestCasesAllowedException)
					{
						xmlDoc = (XmlDoc)ConvertNestedTestCasesToSmartFolderViaXml.Convert(xmlDoc);
						insertionInfo = ComputeInsertionInfo(testOnly, xmlDoc, targetParentEntry, targetIndex);
						HasConversionHappened = true;
					}
				}

				if (!insertionInfo.Result.IsAllowed)
				{
					if (insertionInfo.Result.Exception.Value is LeafHasNoTestCaseAsParentException)
					{
						xmlDoc = (XmlDoc)ConvertOuterMostSmartFolderToTestCasesViaXml.Convert(xmlDoc);
						insertionInfo = ComputeInsertionInfo(testOnly, xmlDoc, targetParentEntry, targetIndex);
						HasConversionHappened = true;
					}
				}

				DropEntries = insertionInfo.Children;
				InsertionIndices = insertionInfo.InsertionIndices;
				if (!insertionInfo.Result.IsAllowed)
				{
					return;
				}

				// For a Before or After drop, every computed index must equal targetIndex.
				// Example: After a node at index 3 gives targetIndex 4, and any entry landing
				// elsewhere voids the drop.
				if (this.dropPosition.Position != NodePosition.Inside && InsertionIndices.IndividualUnfixedInsertionIndices.Any(idx => idx != targetIndex))
				{
					return;
				}

				// Copy when copy mode is on or the roots differ; otherwise Move.
				if (IsCopyMode(e) || IsDragDropAcrossTestSuites(sourceRoot, targetRoot))
				{
					Effect = DragDropEffects.Copy;
				}
				else
				{
					Effect = DragDropEffects.Move;
				}
			}

			/// <summary>
			/// Only root pairs of the same kind get cross-root preparation; mixed kinds return
			/// null.
			/// </summary>
			private static string PrepareCrossRootDrop(ITestSuiteEntryRoot sourceRoot, ITestSuiteEntryRoot targetRoot, IReadOnlyList<TestSuiteEntry> dropEntries)
			{
				if (sourceRoot is TestSuite sourceSuite &&
					targetRoot is TestSuite targetSuite)
				{
					return TestSuiteEntryClipboardCommand.PrepareCrossTestSuiteDrop(sourceSuite, targetSuite, dropEntries);
				}
				else if (sourceRoot is ModuleGroupTable sourceMGT &&
					targetRoot is ModuleGroupTable targetMGT)
				{
					return TestSuiteEntryClipboardCommand.PrepareCrossModuleGroupDrop(sourceMGT, targetMGT, dropEntries);
				}
				return null;
			}

			private static bool IsCopyMode(DragEventArgs e)
			{
				// Needs a key-state bit of 8 set and Copy to be allowed by the source.
				return (e.KeyState & 8) == 8 && (e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy;
			}

			public bool IsValid => Effect == DragDropEffects.Move || Effect == DragDropEffects.Copy;
			public bool HasConversionHappened { get; }

			public DragDropEffects Effect { get; }

			public TestSuiteNode TargetParentNode { get; private set; }

			public List<TestSuiteEntry> DropEntries { get; }

			public CopyPasteDragDrop.InsertionIndices InsertionIndices { get; }

			private static bool IsDragDropAcrossTestSuites(ITestSuiteEntryRoot source, ITestSuiteEntryRoot target)
			{
				// Across only when a source root is known and is a different reference from the
				// target.
				return source != null && source != target;
			}

			/// <summary>
			/// Only entries already under the target parent can match. An insertion index equal to
			/// the entry's own index or one past it keeps it in place, e.g. an entry at index 2
			/// with insertion index 2 or 3.
			/// </summary>
			private static bool IsTargetMoveToIndexSame(TestSuiteEntryContainer targetParent, int targetIndex, List<TestSuiteEntry> dropEntries)
			{
				return dropEntries.Any(de =>
				{
					if (de.Parent != targetParent)
					{
						return false;
					}

					var insertionIndex = targetParent.GetInsertionIndex(de, targetIndex);

					return de.Parent == targetParent && (insertionIndex == de.Index || insertionIndex == de.Index + 1);
				});
			}

			private static bool IsDropTargtSelfOrDescandentOfDropEntries(TestSuiteEntry targetEntry,
				List<TestSuiteEntry> dropEntries)
			{
				// True if any dragged entry is the target itself or has it among its descendants.
				return dropEntries.Any(e => e == targetEntry ||
											TestSuiteEntryHierarchy.GetDescendants(e).Contains(targetEntry));
			}

			/// <summary>
			/// Inside makes the hovered node the parent and appends at its child count, e.g. 5
			/// children give 5. Before uses the hovered node's index and After uses index + 1, both
			/// under its parent. Any other position leaves targetIndex at -1.
			/// </summary>
			private void SetTargetParentAndIndex()
			{
				targetParentEntry = null;
				TargetParentNode = null;
				targetIndex = -1;

				var destAdv = TestSuiteUtil.ToTestSuiteNode(dropPosition.Node);

				if (destAdv == null)
				{
					return;
				}

				TargetParentNode = dropPosition.Position == NodePosition.Inside ? destAdv : destAdv.Parent;
				targetParentEntry = TestSuiteUtil.ToTestSuiteEntry(TargetParentNode) as TestSuiteEntryContainer;

				if (dropPosition.Position == NodePosition.Inside)
				{
					targetIndex = destAdv.Nodes.Count;
				}
				else if (dropPosition.Position == NodePosition.Before)
				{
					targetIndex = destAdv.Index;
				}
				else if (dropPosition.Position == NodePosition.After)
				{
					targetIndex = destAdv.Index + 1;
				}
			}
		}
	}
}
