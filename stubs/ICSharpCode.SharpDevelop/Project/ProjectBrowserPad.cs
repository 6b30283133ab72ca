// Stand-in of the IDE framework's project browser pad (ICSharpCode.SharpDevelop, not served): the open solution as a
// tree of its solution items, projects (as their folders) and project files; rebuilt when another solution is open.
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop.Gui;

namespace ICSharpCode.SharpDevelop.Project
{
    public class ProjectBrowserPad : AbstractPadContent
    {
        static ProjectBrowserPad instance;
        readonly TreeView treeView = new TreeView();
        SolutionNode solutionNode;

        public ProjectBrowserPad()
        {
            instance = this;
        }

        public static ProjectBrowserPad Instance => instance ?? new ProjectBrowserPad();

        public override object Control => treeView;

        public SolutionNode SolutionNode
        {
            get
            {
                var solution = ProjectService.OpenSolution;
                if (solution == null)
                {
                    solutionNode = null;
                }
                else if (solutionNode?.Solution != solution)
                {
                    solutionNode = new SolutionNode(solution);
                    foreach (var item in solution.SolutionItems.Items)
                    {
                        solutionNode.Nodes.Add(new SolutionItemNode(solution.GetAbsolutePath(item)));
                    }
                    foreach (var project in solution.Projects)
                    {
                        var projectNode = new DirectoryNode(project.Directory);
                        foreach (var item in project.Items.OfType<FileProjectItem>())
                        {
                            projectNode.Nodes.Add(new FileNode(item.FileName));
                        }
                        solutionNode.Nodes.Add(projectNode);
                    }
                    treeView.Nodes.Clear();
                    treeView.Nodes.Add(solutionNode);
                    solutionNode.Refresh();
                }
                return solutionNode;
            }
        }
    }
}
