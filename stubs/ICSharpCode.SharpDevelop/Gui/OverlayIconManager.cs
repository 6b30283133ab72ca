// Stand-in of the IDE framework fork's overlay icon manager (ICSharpCode.SharpDevelop.Gui, not served): the project
// browser nodes whose source-control overlay is to be drawn anew; here each node is refreshed at once.
using ICSharpCode.SharpDevelop.Project;

namespace ICSharpCode.SharpDevelop.Gui
{
    public static class OverlayIconManager
    {
        public static void Enqueue(AbstractProjectBrowserTreeNode node)
        {
            node.Refresh();
        }

        public static void RefreshOverlayIcons()
        {
            var root = ProjectBrowserPad.Instance.SolutionNode;
            if (root != null)
            {
                SourceControl.SourceControlUtil.UpdateProjectBrowserNode(SourceControl.SourceControlUtil.GetFileProjectItemsFileName(ProjectService.OpenSolution));
            }
        }
    }
}
