namespace Ranorex.Controls
{
  using NLog;

  using Ranorex.Controls.Repository;
  using Ranorex.Core.Repository;
  using Ranorex.Core.Resolver;

  /// <summary>
  /// Represents a image node within a repository structure.
  /// </summary>
  public class RepoImageNode : RepoTreeNode
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="RepoImageNode"/> class.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="showErrorProvider">if set to <c>true</c> [show error provider].</param>
    /// <param name="model">The model.</param>
    /// <param name="parent">The parent.</param>
    public RepoImageNode(string name, bool showErrorProvider, RepositoryTreeModel model, RanorexTreeNode parent)
      : base(name, showErrorProvider, model, parent)
    {
    }

    /// <summary>
    /// The name of the screenshot.
    /// </summary>
    public string ScreenshotName { get; set; }

    /// <summary>
    /// The image.
    /// </summary>
    public CompressedImage ScreenshotImage { get; set; }

    /// <summary>
    /// Gets or sets the unique name of the node.
    /// </summary>
    public override string Text
    {
      get { return ScreenshotName; }
      set
      {
        // Renaming a screenshot means creating a new entry in the repository, using the same image, 
        // and removing the old one. This guarantees that the image will not be overwritten, if another 
        // element on the hierarchy referencing the same image would be used for image matching.
        var addRes = Entry.AppendImage(value, ScreenshotImage, false);
        value = addRes.Key;
        Entry.RemoveImage(ScreenshotName);
        ScreenshotName = value;
        UpdateModel();
        NotifyModel();
      }
    }

    /// <summary>
    /// Gets the hash code.
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode()
    {
      return ScreenshotImage != null ? ScreenshotImage.Guid.GetHashCode() : base.GetHashCode();
    }
  }
}
