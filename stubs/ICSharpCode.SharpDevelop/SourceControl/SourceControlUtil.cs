// Stand-in of the IDE framework fork's source-control helpers (ICSharpCode.SharpDevelop, not served): refreshes the
// project browser nodes of files, opens the solution found in a folder.
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop.Project;

namespace ICSharpCode.SharpDevelop.SourceControl
{
    public static class SourceControlUtil
    {
        public static void UpdateProjectBrowserNode(string fileName)
        {
            UpdateProjectBrowserNode(new[] { fileName });
        }

        public static void UpdateProjectBrowserNode(string[] fileNames)
        {
            var root = ProjectBrowserPad.Instance.SolutionNode;
            if (root == null)
            {
                return;
            }
            var wanted = new System.Collections.Generic.HashSet<string>(fileNames.Where(f => f != null).Select(ICSharpCode.Core.FileUtility.NormalizePath), System.StringComparer.OrdinalIgnoreCase);
            foreach (var node in Traverse(root).Where(n => FileNameOf(n) is string name && wanted.Contains(ICSharpCode.Core.FileUtility.NormalizePath(name))))
            {
                node.Refresh();
            }
        }

        /// <summary>Opens the first solution in the folder or below it; false when there is none.</summary>
        public static bool TryFindAndOpenSolution(string directory)
        {
            if (directory == null || !Directory.Exists(directory))
            {
                return false;
            }
            var solution = Directory.GetFiles(directory, "*.sln", SearchOption.AllDirectories).OrderBy(f => f.Length).FirstOrDefault();
            if (solution == null)
            {
                return false;
            }
            ProjectService.LoadSolution(solution);
            return true;
        }

        static string FileNameOf(AbstractProjectBrowserTreeNode node)
        {
            switch (node)
            {
                case SolutionNode solution: return solution.Solution.FileName;
                case FileNode file: return file.FileName;
                case SolutionItemNode item: return item.FileName;
                case DirectoryNode directory: return directory.Directory;
                default: return null;
            }
        }

        static System.Collections.Generic.IEnumerable<AbstractProjectBrowserTreeNode> Traverse(TreeNode node)
        {
            if (node is AbstractProjectBrowserTreeNode browserNode)
            {
                yield return browserNode;
            }
            foreach (TreeNode child in node.Nodes)
            {
                foreach (var descendant in Traverse(child))
                {
                    yield return descendant;
                }
            }
        }
    }
}
