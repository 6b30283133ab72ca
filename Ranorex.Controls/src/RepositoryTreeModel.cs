namespace Ranorex.Controls
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Drawing;
  using Aga.Controls.Tree;
  using NLog;
  using Ranorex.Controls.Repository;
  using Ranorex.Core;
  using Ranorex.Core.Repository;

  /// <summary>
  /// Represents a repository tree model.
  /// </summary>
  public class RepositoryTreeModel : RanorexTreeModel, IRepoSearchFilterMode
  {
    static readonly Logger logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Specifies which node properties a search is matched against.
    /// </summary>
    public enum SearchFilterMode
    {
      /// <summary>
      /// Selects nodes with matching names.
      /// </summary>
      Names,

      /// <summary>
      /// Selects nodes with matching paths.
      /// </summary>
      Paths,

      /// <summary>
      /// Selects nodes with either matching names or matching paths.
      /// </summary>
      All
    }

    private RepositoryFolder rootfolder;

    /// <summary>
    /// Initializes a new instance of the <see cref="RepositoryTreeModel"/> class.
    /// </summary>
    /// <param name="rootfolder">The rootfolder.</param>
    public RepositoryTreeModel(RepositoryFolder rootfolder)
    {
      RootFolder = rootfolder;
    }

    /// <summary>
    /// Gets or sets the visible screen shots.
    /// </summary>
    /// <value>
    /// The visible screen shots.
    /// </value>
    public IList<string> VisibleScreenShots { get; set; }

    /// <summary>
    /// Gets or sets the visible entries.
    /// </summary>
    /// <value>
    /// The visible entries.
    /// </value>
    public IDictionary<RepositoryEntry, bool> VisibleEntries { get; set; }

    /// <summary>
    /// Gets or sets the filter mode.
    /// </summary>
    /// <value>
    /// The filter mode.
    /// </value>
    public SearchFilterMode FilterMode { get; set; }

    /// <summary>
    /// Gets or sets the rootfolder.
    /// </summary>
    /// <value>
    /// The rootfolder.
    /// </value>
    public RepositoryFolder RootFolder
    {
      get { return rootfolder; }
      set
      {
        rootfolder = value;
        Root = CreateTreeNodeForRepoEntry(rootfolder, null, false);
      }
    }

    /// <summary>
    /// Gets or sets the current error entry.
    /// </summary>
    /// <value>
    /// The current error entry.
    /// </value>
    public RepositoryEntry CurrentErrorEntry { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [this instance is none item visible].
    /// </summary>
    /// <value>
    /// <c>true</c> if [this instance is none item visible]; otherwise, <c>false</c>.
    /// </value>
    public bool IsNoneItemVisible { get; set; }

    /// <summary>
    /// Creates and returns the tree node for the specified repository entry.
    /// </summary>
    /// <param name="entry">The entry.</param>
    /// <param name="parent">The parent.</param>
    /// <param name="showErrorProvider">If set to true, shows the error provider.</param>
    /// <returns>The repository tree node.</returns>
    public RepoTreeNode CreateTreeNodeForRepoEntry(RepositoryEntry entry, RanorexTreeNode parent, bool showErrorProvider)
    {
      if (entry == null)
        return null;

      if (entry != rootfolder && (VisibleEntries != null) && !VisibleEntries.ContainsKey(entry))
        return null;

      var node = new RepoTreeNode(entry.Name, showErrorProvider, this, parent) { Tag = entry };
      if (entry == entry.Owner.RootFolder)
        return node;

      var item = entry as RepositoryItem;
      if (item != null)
      {
        node.UpdateCapabilityIcon(item);
      }
      else if (entry is RepositoryAppFolder)
      {
        var appFolder = (RepositoryAppFolder)entry;
        if (appFolder.HasDefaultFolderIcon())
          node.UpdateCapabilityIcon(entry);
        else
          node.Image = appFolder.FolderIcon;
      }
      else
      {
        var folder = entry as RepositoryFolder;
        if ((folder != null) && folder.IsRooted)
          node.Image = Images.Repo_RootedFolderClosed16;
        else
          node.Image = Images.Repo_SimpleFolder16;
      }
      return node;
    }

    /// <summary>
    /// Creates and returns the tree node for a repository item's image.
    /// </summary>
    /// <param name="parent">The parent.</param>
    /// <param name="entry">The entry.</param>
    /// <param name="kvp">The KVP.</param>
    /// <returns>The repository image node.</returns>
    public RepoTreeNode CreateTreeNodeForRepoItemImage(RanorexTreeNode parent, RepositoryEntry entry, KeyValuePair<string, CompressedImage> kvp)
    {
      return new RepoImageNode(kvp.Key, false, this, parent)
      {
        Tag = entry,
        ScreenshotName = kvp.Key,
        ScreenshotImage = kvp.Value,
        Image = Images.GenericImage16
      };
    }

    /// <summary>
    /// Gets children.
    /// </summary>
    /// <param name="treePath">The tree path.</param>
    /// <returns>
    /// Children nodes.
    /// </returns>
    public override IEnumerable GetChildren(TreePath treePath)
    {
      var children = new List<RepoTreeNode>();
      var tn = treePath.LastNode as RepoTreeNode;
      if (treePath.IsEmpty())
      {
        Root.Nodes.Clear();
        tn = (RepoTreeNode)Root;
        if (IsNoneItemVisible)
        {
          var noneNode = new RepoTreeNode("(No item)", false, this, tn);
          AddChildNode(children, tn, noneNode);
        }
      }
      if ((tn != null) && !(tn is RepoImageNode))
      {
        var repositoryFolder = tn.Tag as RepositoryFolder;
        if (repositoryFolder != null)
        {
          foreach (var entry in repositoryFolder.Children)
          {
            var childNode = CreateTreeNodeForRepoEntry(entry, tn, CurrentErrorEntry == entry);

            AddChildNode(children, tn, childNode);
          }
        }

        var repoEntry = tn.Tag as RepositoryEntry;
        if ((repositoryFolder == null) && (repoEntry != null))
        {
          foreach (var kvp in repoEntry.Images)
          {
            if ((VisibleScreenShots == null) || VisibleScreenShots.Contains(kvp.Value.Guid))
            {
              var childNode = CreateTreeNodeForRepoItemImage(tn, repoEntry, kvp);
              AddChildNode(children, tn, childNode);
            }
          }
        }
      }
      return children;
    }

    /// <summary>
    /// Determines whether is leaf.
    /// </summary>
    /// <param name="treePath">The tree path.</param>
    /// <returns>
    /// 	<c>true</c> if is leaf; otherwise, <c>false</c>.
    /// </returns>
    public override bool IsLeaf(TreePath treePath)
    {
      return treePath.LastNode != null && (treePath.LastNode as RepoTreeNode).IsLeaf;
    }

    /// <summary>
    /// Call it when the model have changed. The treeview listen to this event and repaint itself.
    /// </summary>
    public void OnStructureChanged(TreePathEventArgs args)
    {
      try
      {
        base.OnStructureChanged(args);
      }
      catch (Exception ex)
      {
        logger.Error(ex, "OnStructureChanged throwed an exception");
      }
    }

    /// <summary>
    /// Call it when the model have changed. The treeview listen to this event and repaint itself.
    /// </summary>
    public void OnNodesChanged(TreeModelEventArgs args)
    {
      try
      {
        base.OnNodesChanged(args);
      }
      catch (Exception ex)
      {
        logger.Error(ex, "OnNodesChanged throwed an exception");
      }
    }

    /// <summary>
    /// Gets the tree path for a specific node.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <returns>The tree path.</returns>
    public override TreePath GetPath(RanorexTreeNode node)
    {
      if ((node == Root) || (node.Parent == null))
        return TreePath.Empty;

      var stack = new Stack<object>();
      while (node != Root)
      {
        stack.Push(node);
        node = node.Parent;
      }
      return new TreePath(stack.ToArray());
    }

    /// <summary>
    /// Adds a child node to a parent node
    /// </summary>
    private static void AddChildNode(List<RepoTreeNode> children, RepoTreeNode tn, RepoTreeNode childNode)
    {
      if (childNode != null)
      {
        tn.Nodes.Add(childNode);
        children.Add(childNode);
      }
    }
  }
}
