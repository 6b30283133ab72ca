// Stand-in of the IDE framework's project browser control (ICSharpCode.SharpDevelop, not served): the open solution as a tree of its
// solution items, projects (as their folders) and project files, and each project's reports folder as it is on disk;
// finds and selects the node of a file, folder or project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop.Project
{
    public class ProjectBrowserControl : UserControl
    {
        readonly TreeView treeView = new TreeView { Dock = DockStyle.Fill };

        public ProjectBrowserControl()
        {
            Controls.Add(treeView);
        }

        public AbstractProjectBrowserTreeNode RootNode
        {
            get
            {
                var solution = ProjectService.OpenSolution;
                if ((RootNodeOrNull as SolutionNode)?.Solution != solution)
                    RefreshView();
                return RootNodeOrNull;
            }
        }

        AbstractProjectBrowserTreeNode RootNodeOrNull => treeView.Nodes.Count > 0 ? (AbstractProjectBrowserTreeNode)treeView.Nodes[0] : null;

        public AbstractProjectBrowserTreeNode SelectedNode => treeView.SelectedNode as AbstractProjectBrowserTreeNode;

        public void RefreshView()
        {
            treeView.Nodes.Clear();
            var solution = ProjectService.OpenSolution;
            if (solution == null)
                return;
            var solutionNode = new SolutionNode(solution);
            foreach (var item in solution.SolutionItems.Items)
                solutionNode.Nodes.Add(new SolutionItemNode(solution.GetAbsolutePath(item)) { SolutionItem = item });
            foreach (var project in solution.Projects)
            {
                var projectNode = new ProjectNode(project);
                // All file nodes are built here at once, so AllNodes and the Find methods reach
                // every file of every project, whereas the framework's tree fills a folder's child
                // nodes only when that folder is first expanded.
                foreach (var item in project.Items.OfType<FileProjectItem>())
                    AddFileNode(projectNode, project, item);
                var reports = Path.Combine(project.Directory, ReportsFolderName);
                if (Directory.Exists(reports) && !projectNode.Nodes.OfType<DirectoryNode>().Any(d => FileUtility.IsEqualFileName(d.Directory, reports)))
                    projectNode.Nodes.Add(new CustomFolderNode(reports, project));
                solutionNode.Nodes.Add(projectNode);
            }
            treeView.Nodes.Add(solutionNode);
            solutionNode.Refresh();
        }

        static void AddFileNode(ProjectNode projectNode, IProject project, FileProjectItem item)
        {
            TreeNodeCollection parent = projectNode.Nodes;
            var relative = FileUtility.GetRelativePath(project.Directory, Path.GetDirectoryName(item.FileName));
            var directory = project.Directory;
            foreach (var part in relative.Split(new[] { Path.DirectorySeparatorChar, '\\' }, StringSplitOptions.RemoveEmptyEntries).Where(p => p != "."))
            {
                directory = Path.Combine(directory, part);
                var folder = parent.OfType<DirectoryNode>().FirstOrDefault(d => FileUtility.IsEqualFileName(d.Directory, directory));
                if (folder == null)
                {
                    folder = new DirectoryNode(directory);
                    folder.SetProject(project);
                    parent.Add(folder);
                }
                parent = folder.Nodes;
            }
            var fileNode = new FileNode(item.FileName) { ProjectItem = item };
            fileNode.SetProject(project);
            parent.Add(fileNode);
        }

        const string ReportsFolderName = "Reports";

        /// <summary>The reports folder nodes of the projects in the project browser.</summary>
        public static IEnumerable<CustomFolderNode> FindReportsFolderNodes()
        {
            return ProjectBrowserPad.Instance.ProjectBrowserControl.AllNodes.OfType<CustomFolderNode>()
                .Where(n => string.Equals(Path.GetFileName(n.Directory), ReportsFolderName, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        public IEnumerable<AbstractProjectBrowserTreeNode> AllNodes
        {
            get
            {
                var stack = new Stack<TreeNode>();
                if (RootNode != null)
                    stack.Push(RootNode);
                while (stack.Count > 0)
                {
                    var node = stack.Pop();
                    if (node is AbstractProjectBrowserTreeNode browserNode)
                        yield return browserNode;
                    foreach (TreeNode child in node.Nodes)
                        stack.Push(child);
                }
            }
        }

        static string FileNameOf(AbstractProjectBrowserTreeNode node)
        {
            switch (node)
            {
                case FileNode file: return file.FileName;
                case SolutionItemNode item: return item.FileName;
                case ProjectNode project: return project.Project.FileName;
                case DirectoryNode directory: return directory.Directory;
                default: return null;
            }
        }

        public AbstractProjectBrowserTreeNode FindNode(string fileName, bool select)
        {
            var node = AllNodes.FirstOrDefault(n => FileUtility.IsEqualFileName(FileNameOf(n), fileName))
                ?? AllNodes.OfType<DirectoryNode>().FirstOrDefault(n => FileUtility.IsEqualFileName(n.Directory, fileName));
            if (node != null && select)
                Select(node);
            return node;
        }

        public IEnumerable<AbstractProjectBrowserTreeNode> GetNodes(string fileName, bool select, IProject project)
        {
            var nodes = AllNodes.Where(n => FileUtility.IsEqualFileName(FileNameOf(n), fileName)
                && (project == null || (n as FileNode)?.Project == project || (n as DirectoryNode)?.Project == project)).ToList();
            if (select && nodes.Count > 0)
                Select(nodes[0]);
            return nodes;
        }

        public ProjectNode FindProjectNode(IProject project) => FindProjectNode(project, false);

        public ProjectNode FindProjectNode(IProject project, bool select)
        {
            var node = AllNodes.OfType<ProjectNode>().FirstOrDefault(n => n.Project == project);
            if (node != null && select)
                Select(node);
            return node;
        }

        public ProjectNode FindAndSelectProjectNode(IProject project) => FindProjectNode(project, true);

        public DirectoryNode FindDirectoryNode(string directory, bool select)
        {
            var node = AllNodes.OfType<DirectoryNode>().FirstOrDefault(n => FileUtility.IsEqualFileName(n.Directory, directory));
            if (node != null && select)
                Select(node);
            return node;
        }

        public DirectoryNode FindAndSelectDirectoryNode(string directory) => FindDirectoryNode(directory, true);

        public FileNode FindAndSelectFileNode(string fileName, IProject project)
        {
            return GetNodes(fileName, true, project).OfType<FileNode>().FirstOrDefault();
        }

        void Select(AbstractProjectBrowserTreeNode node)
        {
            node.EnsureVisible();
            treeView.SelectedNode = node;
        }
    }
}
