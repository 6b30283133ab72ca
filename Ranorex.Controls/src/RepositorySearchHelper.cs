/*
 * Adds repository-specific behaviour to the shared search toolbar logic of its base class. Three
 * menu items act as one radio choice, since each click handler checks its own item and clears the
 * other two. When a search runs, the checked item is copied into the model's FilterMode.
 * RepoTreeNode.IsSearchResult reads that mode to match names, paths or both, and the same test
 * decides both which nodes are collected as results and which are painted highlighted.
 */
namespace Ranorex.Controls
{
  using System;
  using System.Collections.Generic;
  using System.Windows.Forms;
  using Aga.Controls.Tree;
  using Aga.Controls.Tree.NodeControls;
  using Ranorex.Controls.WinFormsTheme;

  internal class RepositorySearchHelper : SearchHelperBase
  {
    readonly ToolStripMenuItem searchNameToolStripMenuItem;
    readonly ToolStripMenuItem searchNamePathToolStripMenuItem;
    readonly ToolStripMenuItem searchAllToolStripMenuItem;

    internal RepositorySearchHelper(
      ToolStripTextBox toolStripTextBoxSearch, ToolStripButton toolStripButtonCloseSearch,
      ToolStripButton toolStripButtonSearchNext,
      ToolStripButton toolStripButtonSearchPrev, ToolStripButton toolStripButtonFilter,
      ToolStripMenuItem searchNameToolStripMenuItem,
      ToolStripMenuItem searchNamePathToolStripMenuItem, ToolStripMenuItem searchAllToolStripMenuItem,
      TreeViewAdv treeView
      )
      : base(
        toolStripTextBoxSearch, toolStripButtonCloseSearch, toolStripButtonSearchNext,
        toolStripButtonSearchPrev, toolStripButtonFilter, treeView)
    {
      this.searchNameToolStripMenuItem = searchNameToolStripMenuItem;
      this.searchNamePathToolStripMenuItem = searchNamePathToolStripMenuItem;
      this.searchAllToolStripMenuItem = searchAllToolStripMenuItem;

      // Menu clicks only change the check marks; the chosen mode reaches the model later, in
      // ProcessSearchRequest.
      searchAllToolStripMenuItem.Click += searchAllToolStripMenuItem_Click;
      searchNamePathToolStripMenuItem.Click += searchNamePathToolStripMenuItem_Click;
      searchNameToolStripMenuItem.Click += searchNameToolStripMenuItem_Click;
    }

    internal override void OnDrawNodeText(DrawEventArgs e)
    {
      RepoTreeNode node = e.Node.Tag as RepoTreeNode;
      // An empty LastSearchText never matches, because IsSearchResult returns false for a null or
      // empty filter.
      if (IsInSearchMode && node != null && node.IsSearchResult(LastSearchText))
      {
        // A selected match keeps its selection background, so the highlight never hides which node
        // is selected.
        if (!e.Node.IsSelected)
        {
          e.BackgroundBrush = WinFormsThemeManager.SearchHighlight.Brush;
        }
      }
    }

    protected override FilterTreeModel CreateFilterModel(IList<TreeNodeAdv> filteredNodes,
                                                         TreeViewAdv treeViewAdv)
    {
      return new FilterRepositoryTreeModel(filteredNodes, treeView);
    }

    protected override void ProcessSearchRequest()
    {
      // The cast throws InvalidCastException if the model does not implement
      // IRepoSearchFilterMode.
      var repoModel = (IRepoSearchFilterMode)Model;
      // If no item is checked, FilterMode keeps its earlier value. The searchNamePath item sets
      // Paths, which in RepoTreeNode matches PathText alone.
      if (searchNameToolStripMenuItem.Checked)
      {
        repoModel.FilterMode = RepositoryTreeModel.SearchFilterMode.Names;
      }
      else if (searchNamePathToolStripMenuItem.Checked)
      {
        repoModel.FilterMode = RepositoryTreeModel.SearchFilterMode.Paths;
      }
      else if (searchAllToolStripMenuItem.Checked)
      {
        repoModel.FilterMode = RepositoryTreeModel.SearchFilterMode.All;
      }

      // The mode is set first so that every IsSearchResult call made by the base search sees it.
      base.ProcessSearchRequest();
    }

    protected override void CollectSearchResultNodes(
      List<TreeNodeAdv> results, TreeNodeAdv currentNode)
    {
      if (results == null)
        throw new ArgumentNullException("results");
      if (currentNode == null)
        throw new ArgumentNullException("currentNode");
      // A node whose Tag is not a RepoTreeNode is never added, but its children are still visited.
      var node = currentNode.Tag as RepoTreeNode;
      if (node != null && node.IsSearchResult(LastSearchText))
      {
        results.Add(currentNode);
      }

      // Recursing parent-first yields results in pre-order, so a node comes before its descendants
      // in the list.
      foreach (var child in currentNode.Children)
      {
        CollectSearchResultNodes(results, child);
      }
    }

    void searchNameToolStripMenuItem_Click(object sender, EventArgs e)
    {
      searchNameToolStripMenuItem.Checked = true;
      searchNamePathToolStripMenuItem.Checked = false;
      searchAllToolStripMenuItem.Checked = false;
      // Focus returns to the search box so the user can type right after choosing a mode.
      toolStripTextBoxSearch.Focus();
    }

    void searchNamePathToolStripMenuItem_Click(object sender, EventArgs e)
    {
      searchNameToolStripMenuItem.Checked = false;
      searchNamePathToolStripMenuItem.Checked = true;
      searchAllToolStripMenuItem.Checked = false;
      toolStripTextBoxSearch.Focus();
    }

    void searchAllToolStripMenuItem_Click(object sender, EventArgs e)
    {
      searchNameToolStripMenuItem.Checked = false;
      searchNamePathToolStripMenuItem.Checked = false;
      searchAllToolStripMenuItem.Checked = true;
      toolStripTextBoxSearch.Focus();
    }
  }
}
