using System;
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Core.Testing.Interfaces;
namespace Ranorex.Controls;

/// <summary>
/// Tree node that wraps a <see cref="TestSuiteEntry"/> for display in the <see cref="TestingTreeView"/>.
/// </summary>
/// <remarks>
/// It forwards node operations to the wrapped entry and its container.
/// </remarks>
public class TestSuiteNode : RanorexTreeNode, IUpdateNodeObserver
{
	/// <summary>
	/// Initializes a new instance of the <see cref="TestSuiteNode"/> class.
	/// </summary>
	/// <remarks>
	/// Entry may not be null
	/// </remarks>
	/// <param name="entry">The entry.</param>
	/// <param name="model">The model.</param>
	/// <param name="parent">The parent.</param>
	/// <exception cref="Exception">Entry may not be null; entry</exception>
	public TestSuiteNode(TestSuiteEntry entry, RanorexTreeModel model, TestSuiteNode parent) : base(model, parent)
	{
		entry.CheckNotNull(nameof(entry));

		Entry = entry;
	}

	/// <inheritdoc />
	/// <summary>
	/// Gets a value indicating whether this instance is leaf.
	/// </summary>
	/// <value>
	/// 	<c>true</c> if this instance is leaf; otherwise, <c>false</c>.
	/// </value>
	public override bool IsLeaf
	{
		get
		{
			if (Entry is TestModuleLeaf)
			{
				return true;
			}

			return EntryContainer.Children.Count == 0;
		}
	}

	/// <inheritdoc />
	/// <summary>
	/// Return index of node on its Parent's Nodes collection.
	/// </summary>
	public override int Index => Entry.Index;

	/// <inheritdoc />
	/// <summary>
	/// Get tag
	/// </summary>
	/// <value>
	/// The tag.
	/// </value>
	public override object Tag
	{
		get
		{
			return Entry;
		}
		set
		{
			Entry = value as TestSuiteEntry;
		}
	}

	/// <inheritdoc />
	/// <summary>
	/// Gets or sets the check state. null cant be set via this method.
	/// </summary>
	/// <value>
	/// The state of the check.
	/// </value>
	/// <remarks>
	/// Does not have indeterminate state
	/// </remarks>
	public override CheckState CheckState
	{
		get
		{
			if (Entry is ICheckableEntryHost entryHost)
			{
				return entryHost.CheckableEntry.CheckState;
			}

			return CheckState.Unchecked;
		}

		set
		{
			var newcs = value;
			if (Entry is ICheckableEntryHost entryHost)
			{
				if (newcs == CheckState.Indeterminate)
				{
					// Indeterminate is not supported, fall back to unchecked
					newcs = CheckState.Unchecked;
				}

				entryHost.CheckableEntry.CheckState = newcs;
			}
		}
	}

	/// <inheritdoc/>
	public override string Text
	{
		get { return Entry.DisplayName; }
		set { Entry.Name = TestSuiteEntryUtil.FixName(value); }
	}

	public Image GrayScaleImage { get; set; }
	public Image ConditionImage { get; set; }

	/// <summary>
	/// Image for displaying the integration icon.
	/// </summary>
	public Image IntegrationImage { get; set; }
	
	RanorexTreeModel IUpdateNodeObserver.TreeModel => Model;

	CaseInsensitiveString IUpdateNodeObserver.RefId => Entry == null ? (CaseInsensitiveString)Guid.Empty.ToString() : Entry.Id;

	/// <inheritdoc />
	/// <summary>
	/// Gets or sets the parent.
	/// </summary>
	/// <value>
	/// The parent.
	/// </value>
	public new TestSuiteNode Parent
	{
		get
		{
			return (TestSuiteNode)parent;
		}

		set
		{
			if (value != parent)
			{
				parent = value;
			}
		}
	}

	/// <summary>
	/// Gets the entry.
	/// </summary>
	/// <value>
	/// The entry.
	/// </value>
	public TestSuiteEntry Entry { get; private set; }

	/// <summary>
	/// Display text of the data source information of this node.
	/// </summary>
	public string TestDataText => new TestSuiteUtil.DataSourceDisplayInfo(this).ToString();

	/// <summary>
	/// Node comment, 
	/// Test case nodes on the other hand contain and display their commentary step comments, if any.
	/// </summary>
	public string Comment
	{
		get
		{
			if (Entry is TestCaseNode testCaseNode)
			{
				// Test cases show the text of their comment only.
				return testCaseNode.CommentTextOnly;
			}

			return Entry.Comment;
		}

		set
		{
			Entry.Comment = value;
		}
	}

	/// <summary>
	/// For convenience entry container from entry
	/// </summary>
	private TestSuiteEntryContainer EntryContainer => Entry as TestSuiteEntryContainer;

	/// <inheritdoc />
	/// <summary>
	/// Determines whether the specified node is searchresult.
	/// </summary>
	/// <param name="filterString">The filter string.</param>
	/// <returns>
	/// 	<c>true</c> if the specified node is searchresult; otherwise, <c>false</c>.
	/// </returns>
	public override bool IsSearchResult(string filterString)
	{
		if (String.IsNullOrEmpty(filterString))
		{
			return false;
		}

		filterString = filterString.ToLowerInvariant();

		// Check Comments
		if (Comment.ToLowerInvariant().Contains(filterString))
		{
			return true;
		}

		// Check TestData / Comment
		if (TestDataText.ToLowerInvariant().Contains(filterString))
		{
			return true;
		}

		return base.IsSearchResult(filterString);
	}

	/// <inheritdoc />
	/// <summary>
	/// Updates this testsuiteNode
	/// </summary>
	void IUpdateNodeObserver.Update()
	{
		if (Entry is TestModuleLeaf testModuleEntry)
		{
			var icon = TestSuiteUtil.GetTestModuleIcon(testModuleEntry.Type, testModuleEntry.ModuleGuid);
			if (!ReferenceEquals(Image, icon))
			{
				Image = icon;
				NotifyNodesChanged();
			}
		}
	}

	protected override void InsertNodeInternal(RanorexTreeNode node, int index, bool notifyNodeInserted)
	{
		lock (Nodes)
		{
			var suiteEntry = ((TestSuiteNode)node).Entry;

			// add the entry to the parent and the parent node.
			if (index < 0)
			{
				index = EntryContainer.GetInsertionIndex(suiteEntry, EntryContainer.Children.Count);
			}
			EntryContainer.InsertChildInternal(suiteEntry, index);

			if (suiteEntry is not TestModuleLeaf)
			{
				var varManager = (ITestSuiteEntryRootInternal)suiteEntry.Root;

				// For container types, ensure that the name is unique
				suiteEntry.Name = varManager.GetNewUniqueName(suiteEntry.Name, Opt.From(suiteEntry));
			}

			var targetNode = this;
			OnInsertNode((TestSuiteNode)node, ref targetNode, out index);

			node.Parent = targetNode;
			targetNode.Nodes.Insert(index, node);
			model.AddNodeToLookups(node);
			model.OnNodeInserted(targetNode, index, node);
		}
	}

	protected override void OnNodeRemoving(RanorexTreeNode node)
	{
		lock (Nodes)
		{
			var suiteEntry = ((TestSuiteNode)node).Entry;
			EntryContainer.RemoveChildInternal(suiteEntry);
			Nodes.Remove(node);
			model.RemoveNodeFromLookups(node);
		}
	}

	private static void OnInsertNode(TestSuiteNode node, ref TestSuiteNode targetNode, out int index)
	{
		index = node.Index;

		if (node.Entry is not TestModuleLeaf)
		{
			return;
		}

		var targetFirstNode = targetNode.Nodes.Count > 0 ? targetNode.Nodes[0] as TestSuiteNode : null;
		if (node.Entry.Parent is SetupNode && targetFirstNode != null && targetFirstNode.Entry is SetupNode)
		{
			// New valid target: Inject the setup node (if it exists) into the target setup node instead of adding it as a child to the new target.
			targetNode = targetFirstNode;
			index = targetNode.Nodes.Count;
		}

		var targetLastNode = targetNode.Nodes.Count > 0 ? targetNode.Nodes[targetNode.Nodes.Count - 1] as TestSuiteNode : null;
		if (node.Entry.Parent is TearDownNode && targetLastNode?.Entry is TearDownNode)
		{
			// New valid target: Inject the tear down node (if it exists) into the target tear down node instead of adding it as a child to the new target.
			targetNode = targetLastNode;
			index = targetNode.Nodes.Count;
		}
	}
}

/// <summary>
/// Used internally to pass parameters around a bit more conveniently.
/// </summary>
/// 
/// <remarks>
///  Note that this class is non-static, because our context menu implementation
///  uses the previous RanorexTreeNode hierarchy to build and derive all the context
///  menus. While this is not ideal, it's still better than having a static method scattered
///  across multiple classes.
/// </remarks>
internal class NodeTrinity
{
	public Aga.Controls.Tree.TreeNodeAdv TreeNodeAdv { get; }
	public TestSuiteNode TestSuiteNode { get; }
	public TestSuiteEntry TestSuiteEntry { get; }

	private NodeTrinity(TreeNodeAdv treeNode, TestSuiteNode node, TestSuiteEntry entry)
	{
		TreeNodeAdv = treeNode;
		TestSuiteNode = node;
		TestSuiteEntry = entry;

		VerifyEitherAllNullOrAllNonNull();
	}

	internal static NodeTrinity CreateValidNodeTrinity(TestingTreeView treeView, Aga.Controls.Tree.TreeNodeAdv selectedNode)
	{
		// If no actually valid tree advanced node is found while traversing the parents..
		var treeNode = selectedNode;
		if (treeNode == null)
		{
			// ..Try to force a valid context menu..

			// Note, this should only be relevant for the test case view or test data in the recorder.

			// Get root node for model, and cast it to TestSuiteNode
			var testSuiteNode = treeView.TreeModel.Root as TestSuiteNode; // .Root -> <virtual invisible root node>
			var rootTreeViewNode = treeView.TestingRootNodeAdv; // The first real node of test case view, test data view, etc.

			var treeViewOfType = treeView.GetType();
			if (treeViewOfType.Name == "TestSuiteTreeView") // Recorder shows the test data root node first -> Lets show context menu there
			{
				rootTreeViewNode = treeView.Root;

				// testSuiteNode = <virtual invisible root node>.Nodes[0] -> <TestingRootNode>
				testSuiteNode = testSuiteNode.Nodes[0] as TestSuiteNode;

				// rootTreeViewNode = <virtual invisible root node>.Children[0] -> <TestingRootNode>
				rootTreeViewNode = rootTreeViewNode.Children[0];
			}

			return new NodeTrinity(rootTreeViewNode, testSuiteNode, testSuiteNode.ToTestSuiteEntry());
		}
		return new NodeTrinity(treeNode, treeNode.ToTestSuiteNode(), treeNode.ToTestSuiteEntry());
	}

	private void VerifyEitherAllNullOrAllNonNull()
	{
		bool allNull = TreeNodeAdv == null && TestSuiteNode == null && TestSuiteEntry == null;
		bool allNonNull = TreeNodeAdv != null && TestSuiteNode != null && TestSuiteEntry != null;

		if (!(allNull | allNonNull))
		{
			throw new InvalidOperationException("Either all nodes are null, or all are non-null");
		}
	}
}
