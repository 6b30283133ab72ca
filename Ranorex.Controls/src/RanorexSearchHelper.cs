/*
 * Highlights tree nodes whose RanorexTreeNode tag matches the last search text while search mode
 * is on, skipping selected nodes. OnDrawRow paints the whole row, and OnDrawNodeText swaps the
 * text background brush, restoring the remembered one for non-matching nodes.
 * CollectSearchResultNodes gathers matches for the base search helper. An extra toolbar button
 * starts a search, and ToolbarButtonWidth measures the owning toolstrip.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Ranorex.Controls.WinFormsTheme;

namespace Ranorex.Controls
{
	internal class RanorexSearchHelper : SearchHelperBase
	{
		/// <summary>
		/// Brush the draw args carried before the last swap; it stays null until the first match,
		/// so no restore happens before then.
		/// </summary>
		private Brush oldBackgroundBrush;
		private readonly Brush searchBrush = WinFormsThemeManager.SearchHighlight.Brush;
		
		private readonly ToolStripButton toolStripButtonSearch;
		private readonly ToolStrip toolStrip;
		
		public RanorexSearchHelper(ToolStripButton toolStripButtonSearch,
		                   ToolStripTextBox toolStripTextBoxSearch,
		                   ToolStripButton toolStripButtonCloseSearch,
		                   ToolStripButton toolStripButtonSearchNext,
		                   ToolStripButton toolStripButtonSearchPrev,
		                   ToolStripButton toolStripButtonFilter,
		                   TreeViewAdv treeView)
			: base(toolStripTextBoxSearch, toolStripButtonCloseSearch, toolStripButtonSearchNext,
			       toolStripButtonSearchPrev, toolStripButtonFilter, treeView)
		{
			this.toolStripButtonSearch = toolStripButtonSearch;
			// The owner is captured once here, so later width measurements always read this
			// toolstrip.
			toolStrip = toolStripButtonSearch.Owner;
			
			this.toolStripButtonSearch.Click += toolStripButtonSearch_Click;
		}

		
		public int ToolbarButtonWidth
		{
			get
			{
				// Only visible ToolStripButton items count, so the search text box is excluded;
				// e.g. two buttons 23 wide with margins 1 and 1 give 50.
				int width = toolStrip.Items.OfType<ToolStripButton>().Where(i => i.Visible).Sum(GetItemWidth);
				if (toolStrip.OverflowButton.HasDropDownItems) {
					width += GetItemWidth(toolStrip.OverflowButton);
				}
				return width;
			}
		}
		
		
		internal void OnDrawRow(TreeViewRowDrawEventArgs e, Rectangle rect)
		{
			RanorexTreeNode node = e.Node.Tag as RanorexTreeNode;
			if (IsInSearchMode
			    && node != null
			    && node.IsSearchResult(LastSearchText)
			    && !e.Node.IsSelected) {
				e.Graphics.FillRectangle(searchBrush, rect);
			}
		}

		internal override void OnDrawNodeText(DrawEventArgs e)
		{
			RanorexTreeNode node = e.Node.Tag as RanorexTreeNode;
			if (IsInSearchMode && node != null && node.IsSearchResult(LastSearchText) && !e.Node.IsSelected) {
				oldBackgroundBrush = e.BackgroundBrush;
				e.BackgroundBrush = searchBrush;
			} else if(oldBackgroundBrush != null) {
				e.BackgroundBrush = oldBackgroundBrush;
			}
		}
		
		
		protected override void CollectSearchResultNodes(List<TreeNodeAdv> results, TreeNodeAdv currentNode)
		{
			if (results == null) {
				throw new ArgumentNullException("results");
			}
			if (currentNode == null) {
				throw new ArgumentNullException("currentNode");
			}
			
			RanorexTreeNode node = currentNode.Tag as RanorexTreeNode;
			if(node != null && node.IsSearchResult(LastSearchText)) {
				results.Add(currentNode);
			}
			// Parent is added before its children, so results follow top-down tree order.
			foreach (TreeNodeAdv child in currentNode.Children) {
				CollectSearchResultNodes(results, child);
			}
		}
		
		private void toolStripButtonSearch_Click(object sender, EventArgs e)
		{
			ProcessSearchRequest();
		}

		private int GetItemWidth(ToolStripItem item)
		{
			// Items moved to the overflow menu take no toolbar space.
			if (item.IsOnOverflow) {
				return 0;
			}
			return item.Width + item.Margin.Horizontal;
		}
	}
}
