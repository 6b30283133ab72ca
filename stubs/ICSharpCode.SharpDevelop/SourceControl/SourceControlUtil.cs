// Stand-in of the IDE framework fork's source-control helpers (ICSharpCode.SharpDevelop, not served): refreshes the
// project browser nodes of files, opens the solution found in a folder.
using System;
using System.Collections.Generic;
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

        static readonly HashSet<string> unwatchedFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public static void UpdateProjectBrowserNodeInternal(string[] fileNames) => UpdateProjectBrowserNode(fileNames);

        /// <summary>The solution file, its items, its project files and their files.</summary>
        public static string[] GetFileProjectItemsFileName(Solution solution)
        {
            if (solution == null)
            {
                return new string[0];
            }
            return new[] { solution.FileName }
                .Concat(solution.SolutionItems.Items.Select(solution.GetAbsolutePath))
                .Concat(solution.Projects.SelectMany(GetFileProjectItemsFileName))
                .ToArray();
        }

        /// <summary>The project file and its files.</summary>
        public static string[] GetFileProjectItemsFileName(IProject project)
        {
            return new[] { project.FileName }.Concat(project.Items.OfType<FileProjectItem>().Select(i => i.FileName)).ToArray();
        }

        public static string GetSelectedNodeFileName() => FileNameOf(ProjectBrowserPad.Instance.SelectedNode);

        /// <summary>The file names of the selected node and the nodes below it.</summary>
        public static string[] GetSelectedNodeFileNames()
        {
            var node = ProjectBrowserPad.Instance.SelectedNode;
            return node == null ? new string[0] : Traverse(node).Select(FileNameOf).Where(f => f != null).ToArray();
        }

        /// <summary>The folders among the paths.</summary>
        public static string[] GetDirs(string[] paths) => paths.Where(Directory.Exists).ToArray();

        /// <summary>Clears the read-only attribute of the file; false when it stays read-only.</summary>
        public static bool TryMakeSaveable(string fileName, bool silent = false)
        {
            try
            {
                if (File.Exists(fileName) && (File.GetAttributes(fileName) & FileAttributes.ReadOnly) != 0)
                {
                    File.SetAttributes(fileName, File.GetAttributes(fileName) & ~FileAttributes.ReadOnly);
                }
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                if (!silent)
                {
                    ICSharpCode.Core.MessageService.ShowError("Cannot make " + fileName + " writable: " + ex.Message);
                }
                return false;
            }
        }

        /// <summary>Changes of the file on disk are not reported to its open view (the host watches no files; the
        /// set of unwatched files is kept).</summary>
        public static void DisableFileWatcher(string fileName) => unwatchedFiles.Add(fileName);

        public static void EnableFileWatcher(string fileName) => unwatchedFiles.Remove(fileName);

        public static void DisableFileWatcher(string[] fileNames) => unwatchedFiles.UnionWith(fileNames);

        public static void EnableFileWatcher(string[] fileNames) => unwatchedFiles.ExceptWith(fileNames);

        /// <summary>The merge tool of the repository image stores, beside the program.</summary>
        public static string GetRanorexRepoBlobMergeToolPath() => Path.Combine(ICSharpCode.Core.FileUtility.ApplicationBinPath, "Ranorex.MergeTool.exe");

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
