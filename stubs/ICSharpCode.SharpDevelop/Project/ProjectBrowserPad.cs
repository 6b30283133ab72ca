// Stand-in of the IDE framework's project browser pad (ICSharpCode.SharpDevelop, not served): the pad that shows the project browser
// control, with its selected node and project.
using ICSharpCode.SharpDevelop.Gui;

namespace ICSharpCode.SharpDevelop.Project
{
    public class ProjectBrowserPad : AbstractPadContent
    {
        static ProjectBrowserPad instance;

        public ProjectBrowserPad()
        {
            instance = this;
        }

        public static ProjectBrowserPad Instance => instance ?? new ProjectBrowserPad();

        public ProjectBrowserControl ProjectBrowserControl { get; } = new ProjectBrowserControl();

        public override object Control => ProjectBrowserControl;

        public SolutionNode SolutionNode => ProjectBrowserControl.RootNode as SolutionNode;

        public AbstractProjectBrowserTreeNode SelectedNode => ProjectBrowserControl.SelectedNode;

        public IProject CurrentProject
        {
            get
            {
                for (var node = (System.Windows.Forms.TreeNode)SelectedNode; node != null; node = node.Parent)
                {
                    if (node is DirectoryNode directory && directory.Project != null)
                        return directory.Project;
                    if (node is FileNode file && file.Project != null)
                        return file.Project;
                }
                return ProjectService.CurrentProject;
            }
        }

        /// <summary>Builds the tree again (at once: the host has one thread).</summary>
        public static System.Threading.Tasks.Task RefreshViewCoalescedAsync()
        {
            Instance.ProjectBrowserControl.RefreshView();
            return System.Threading.Tasks.Task.CompletedTask;
        }
    }
}
