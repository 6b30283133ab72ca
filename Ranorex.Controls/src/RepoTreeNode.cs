namespace Ranorex.Controls
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Linq;
  using Aga.Controls.Tree;
  using Ranorex.Controls.Repository;
  using Ranorex.Core;
  using Ranorex.Core.Repository;

  /// <summary>
  /// Represents a node within a repository structure.
  /// Each node has its own unique name and a tree structure.
  /// </summary>
  public class RepoTreeNode : RanorexTreeNode, IRepositoryNode
  {
    private readonly RepositoryTreeModel treeModel;
    private string cachedPathText;
    private bool showErrorIcon;

    /// <summary>
    /// Initializes a new instance of the <see cref="RepoTreeNode"/> class.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="showErrorProvider">if set to <c>true</c> [show error provider].</param>
    /// <param name="model">The model.</param>
    /// <param name="parent">The parent.</param>
    public RepoTreeNode(string name, bool showErrorProvider, RepositoryTreeModel model, RanorexTreeNode parent)
      :
        base(name, model, parent)
    {
      treeModel = model;
      showErrorIcon = showErrorProvider;
    }

    #region IRepositoryNode Members

    /// <summary>
    /// Gets the node parent.
    /// </summary>
    /// <value>
    /// The node parent.
    /// </value>
    public IRepositoryNode NodeParent { get { return Parent as RepoTreeNode; } }

    /// <summary>
    /// Gets the entry.
    /// </summary>
    /// <value>
    /// The entry.
    /// </value>
    public RepositoryEntry Entry { get { return Tag as RepositoryEntry; } }

    /// <summary>
    /// Gets the node children.
    /// </summary>
    /// <value>
    /// The node children.
    /// </value>
    public IEnumerable<IRepositoryNode> NodeChildren { get { return Nodes.Cast<RepoTreeNode>(); } }

    /// <summary>
    /// Gets or sets the state of the check.
    /// </summary>
    /// <value>
    /// The state of the check.
    /// </value>
    public override System.Windows.Forms.CheckState CheckState
    {
      get { return base.CheckState; }
      set
      {
        base.CheckState = value;
        NotifyModel();
      }
    }

    /// <summary>
    /// Gets the index.
    /// </summary>
    /// <value>
    /// The index.
    /// </value>
    public override int Index
    {
      get
      {
        if (Parent != null)
        {
          int i = 0;
          var siblings = Parent.Nodes;
          int max = siblings.Count;
          for (; i < max; ++i)
            if (siblings[i] == this)
              return i;
        }
        return -1;
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is leaf.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is leaf; otherwise, <c>false</c>.
    /// </value>
    public override bool IsLeaf
    {
      get
      {
        if (Tag is RepositoryFolder)
          return ((RepositoryFolder)Tag).Children.Count == 0;
        if (Tag is RepositoryEntry)
          return ((RepositoryEntry)Tag).Images.Count == 0;

        return true;
      }
    }

    /// <summary>
    /// Gets or sets the unique name of the node.
    /// </summary>
    public override string Text
    {
      get
      {
        if (Tag is RepositoryEntry)
          return ((RepositoryEntry)Tag).Name;
        return base.Text;
      }
      set
      {
        if (Tag is RepositoryEntry)
          ((RepositoryEntry)Tag).Name = value;
        UpdateModel();
        NotifyModel();
      }
    }

    /// <summary>
    /// Gets the PathText.
    /// </summary>
    public string PathText
    {
      get
      {
        string text = null;

        if (cachedPathText != null)
          return cachedPathText;

        if (Tag is RepositoryAppFolder)
        {
          var basepath = ((RootedRepositoryFolder)Tag).AbsolutePath.ToString();
          text = "Base: " + ((basepath.Length > 0) ? basepath : "(empty)");
        }
        else if (Tag is RootedRepositoryFolder)
        {
          var basepath = ((RootedRepositoryFolder)Tag).RelativeBasePath.ToString();
          text = "Base: " + ((basepath.Length > 0) ? basepath : "(empty)");
        }
        else
        {
          var ent = Tag as RepositoryItem;
          if (ent != null)
          {
            string basepath = "";
            try
            {
              basepath = ent.RelativePath.ToString();
            }
            catch (RxPathException)
            {
              basepath = ent.AbsolutePath.ToString();
            }
            text = (basepath.Length > 0) ? basepath : "(same as base)";
          }
        }

        cachedPathText = text;
        return text;
      }
      set
      {
        var entry = Tag as RepositoryEntry;
        var path = new RxPath(value);
        path.IsAbsolute = false;
        if (entry != null) path.DataProvider = entry.Owner.VariableStore;

        if (Tag is RootedRepositoryFolder)
          (Tag as RootedRepositoryFolder).RelativeBasePath = path;
        else if (Tag is RepositoryItem)
        {
          try
          {
            (Tag as RepositoryItem).RelativePath = path;
          }
          catch (RxPathException)
          {
            path.IsAbsolute = true;
            (Tag as RepositoryItem).AbsolutePath = path;
          }
        }

        UpdateModel();
        NotifyModel();
        cachedPathText = null;
      }
    }

    /// <summary>
    /// Gets the CommentText.
    /// </summary>
    public string CommentText
    {
      get
      {
        var entry = Tag as RepositoryEntry;
        if (entry == null) return string.Empty;

        return entry.Comment;
      }
      set
      {
        var entry = Tag as RepositoryEntry;
        if (entry != null)
        {
          entry.Comment = value;
          UpdateModel();
          NotifyModel();
        }
      }
    }

    /// <summary>
    /// Shows the error provider icon.
    /// </summary>
    public bool ShowErrorProvider
    {
      get { return showErrorIcon; }
      set
      {
        showErrorIcon = value;
        UpdateModel();
      }
    }

    /// <summary>
    /// Gets the error icon.
    /// </summary>
    public Image ErrorIcon
    {
      get
      {
        if (!showErrorIcon)
          return null;
        return Images.Recorder_StatusError16;
      }
    }

    /// <summary>
    /// Gets the edit in spy icon.
    /// </summary>
    public Image EditInSpyIcon
    {
      get
      {
        return Images.Repository_EditInSpy81x17;
      }
    }

    /// <summary>
    /// Indicates if the node should be shown in search results.
    /// </summary>
    /// <param name="filterString">Filter string entered in search control.</param>
    /// <returns></returns>
    public override bool IsSearchResult(string filterString)
    {
      return ApplySearchFilter(filterString);
    }

    #endregion

    #region Implementation

    /// <summary>
    /// Updates the model.
    /// </summary>
    public void UpdateModel()
    {
      if (Tag is RepositoryItem)
      {
        UpdateCapabilityIcon((RepositoryItem)Tag);
      }

      treeModel.
        OnStructureChanged(
          new TreePathEventArgs(Parent != null ? new TreePath(this) : new TreePath()));
    }

    /// <summary>
    /// Notifies the model.
    /// </summary>
    public void NotifyModel()
    {
      var parentPath = treeModel.GetPath(Parent);
      if ((parentPath != null) && (Parent != null))
      {
        var args = new TreeModelEventArgs(parentPath, new[] { Index }, new object[] { this });
        treeModel.OnNodesChanged(args);
      }
    }

    /// <summary>
    /// Gets the hash code.
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode()
    {
      return Tag != null
               ? Tag is RepositoryEntry
                   ? ((RepositoryEntry)Tag).Id.GetHashCode()
                   : Tag.GetHashCode()
               : base.GetHashCode();
    }

    /// <inheritdoc />
    public override bool Equals(object obj)
    {
      var other = obj as RepoTreeNode;
      return (other != null) && (other.Tag != null)
             && (Tag != null)
             && (other.Tag is RepositoryEntry && Tag is RepositoryEntry
              ? ((RepositoryEntry)other.Tag).Id.Equals(((RepositoryEntry)Tag).Id)
              : other.Tag.Equals(Tag));
    }

    /// <summary>
    /// Updates the capability icon.
    /// </summary>
    /// <param name="item">The item.</param>
    internal void UpdateCapabilityIcon(RepositoryEntry item)
    {
      Capability capability;
      if (ElementEngine.Instance.Capabilities.TryGetValue(item.CapabilityName, out capability))
        Image = capability.Icon;
      else
        Image = CoreResources.Unknown;
    }

    private bool ApplySearchFilter(string filterString)
    {
      if (string.IsNullOrEmpty(filterString))
      {
        return false;
      }

      if (treeModel.FilterMode == RepositoryTreeModel.SearchFilterMode.All ||
          treeModel.FilterMode == RepositoryTreeModel.SearchFilterMode.Names)
      {
        if (Text.ToLowerInvariant().Contains(filterString.ToLowerInvariant()))
        {
          return true;
        }
      }

      if (treeModel.FilterMode == RepositoryTreeModel.SearchFilterMode.All ||
          treeModel.FilterMode == RepositoryTreeModel.SearchFilterMode.Paths)
      {
        var pathText = PathText;
        if (pathText != null && pathText.ToLowerInvariant().Contains(filterString.ToLowerInvariant()))
        {
          return true;
        }
      }

      return false;
    }

    #endregion
  }
}
