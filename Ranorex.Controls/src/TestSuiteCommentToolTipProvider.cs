/*
 * Builds tree-node tooltips from the node's test suite entry: test cases show only their comment
 * text, and other entries show their full comment.
 */
using System;
using Aga.Controls.Tree.NodeControls;
using Aga.Controls.Tree;

namespace Ranorex.Controls
{
	class TestSuiteCommentToolTipProvider : IToolTipProvider
	{
		#region IToolTipProvider Members

		public string GetToolTip(TreeNodeAdv node, NodeControl nodeControl)
		{
			var entry = node.ToTestSuiteEntry();

			var test = entry as Ranorex.Core.Testing.TestCaseNode;
			if (test != null) {
				return test.CommentTextOnly;
			}

			// Nodes without an entry get an empty string rather than null.
			return (entry == null) ? String.Empty : entry.Comment;
		}

		#endregion
	}
}
