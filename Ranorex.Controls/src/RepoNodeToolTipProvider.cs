/*
 * Supplies tree tooltips: a node whose Tag is a RepoTreeNode gets the repository edit tooltip, and
 * any other node gets none.
 */
namespace Ranorex.Controls
{
  using Aga.Controls.Tree;
  using Aga.Controls.Tree.NodeControls;
  using Ranorex.Controls.Properties;

  /// <inheritdoc />
  internal class RepoNodeToolTipProvider : IToolTipProvider
  {
    /// <inheritdoc />
    public string GetToolTip(TreeNodeAdv node, NodeControl nodeControl)
    {
      if (node.Tag is RepoTreeNode)
      {
        return Resources.RepositoryEditToolTip;
      }

      return null;
    }
  }
}
