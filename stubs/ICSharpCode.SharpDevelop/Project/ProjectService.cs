// Stand-in of the IDE framework's project service (ICSharpCode.SharpDevelop, not served): the open solution over its
// MSBuild project files, finding a file's project item, adding and removing items, with the framework's events; the
// items follow the files and folders the file service renames.
using System;
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop.Project
{
    public static class ProjectService
    {
        static ProjectService()
        {
            FileService.FileRenamed += FileServiceFileRenamed;
        }

        public static Solution OpenSolution { get; private set; }

        public static IProject CurrentProject { get; set; }

        public static event EventHandler SolutionLoading;
        public static event EventHandler<SolutionEventArgs> SolutionLoaded;
        public static event EventHandler<SolutionEventArgs> SolutionCreated;
        public static event EventHandler<SolutionEventArgs> SolutionSaved;
        public static event EventHandler<SolutionCancelEventArgs> BeforeSolutionClosing;
        public static event EventHandler<SolutionEventArgs> SolutionClosing;
        public static event EventHandler SolutionClosed;
        public static event EventHandler<SolutionEventArgs> SolutionPreferencesSaving;
        public static event ProjectEventHandler ProjectAdded;
        public static event EventHandler<ProjectItemEventArgs> ProjectItemAdded;
        public static event EventHandler<ProjectItemEventArgs> ProjectItemRemoved;
        public static event EventHandler<SolutionItemEventArgs> SolutionItemAdded;
        public static event EventHandler<ProjectItemAddingEventArgs> ProjectItemAdding;
        public static event EventHandler<SolutionFolderEventArgs> SolutionFolderRemoved;
        public static event EventHandler<BuildEventArgs> BuildStarting;
        public static event EventHandler<BuildEventArgs> BuildFinished;
        public static event EventHandler<ProjectItemCopyEventArgs> ProjectItemCopied;
        public static event EventHandler<ProjectItemCopyEventArgs> ProjectItemMoved;
        public static event EventHandler<SolutionEventArgs> OpenViewsFallback;

        public static void LoadSolution(string fileName)
        {
            CloseSolution();
            SolutionLoading?.Invoke(null, EventArgs.Empty);
            var solution = new Solution(fileName);
            OpenSolution = solution;
            CurrentProject = solution.StartupProject ?? solution.Projects.FirstOrDefault();
            SolutionLoaded?.Invoke(null, new SolutionEventArgs(solution));
            FileService.FireSolutionInitCompleted();
        }

        public static bool CloseSolution()
        {
            if (OpenSolution == null)
            {
                return true;
            }
            var cancel = new SolutionCancelEventArgs(OpenSolution);
            BeforeSolutionClosing?.Invoke(null, cancel);
            if (cancel.Cancel)
            {
                return false;
            }
            SolutionClosing?.Invoke(null, new SolutionEventArgs(OpenSolution));
            OpenSolution = null;
            CurrentProject = null;
            SolutionClosed?.Invoke(null, EventArgs.Empty);
            return true;
        }

        public static void SaveSolution()
        {
            if (OpenSolution == null)
            {
                return;
            }
            SolutionPreferencesSaving?.Invoke(null, new SolutionEventArgs(OpenSolution));
            OpenSolution.Save();
            SolutionSaved?.Invoke(null, new SolutionEventArgs(OpenSolution));
        }

        static IEnumerable<IProject> Projects => OpenSolution?.Projects ?? Enumerable.Empty<IProject>();

        public static IProject GetProject(string fileName)
        {
            return Projects.FirstOrDefault(p => FileUtility.IsEqualFileName(p.FileName, fileName));
        }

        public static FileProjectItem FindFile(string fileName)
        {
            return fileName == null ? null : Projects.Select(p => p.FindFile(fileName)).FirstOrDefault(i => i != null);
        }

        public static FileProjectItem FindFileByID(string idGuid)
        {
            if (string.IsNullOrEmpty(idGuid))
            {
                return null;
            }
            return Projects.Select(p => p.FindFileByID(idGuid)).FirstOrDefault(i => i != null);
        }

        public static List<FileProjectItem> FindDependentUponID(string idGuid)
        {
            return Projects.SelectMany(p => p.FindDependentUponID(idGuid)).ToList();
        }

        /// <summary>The project's items that depend on the file (by the fork's item ids, else by DependentUpon).</summary>
        static IEnumerable<FileProjectItem> Dependents(IProject project, string fileName)
        {
            return project?.FindDependentFileItems(fileName) ?? Enumerable.Empty<FileProjectItem>();
        }

        public static void GetRelatedCodeFiles(IProject project, string fileName, List<ProjectItem> result)
        {
            result.AddRange(Dependents(project, fileName));
        }

        public static List<string> GetRelatedCodeFiles(string fileName)
        {
            var result = new List<ProjectItem>();
            GetRelatedCodeFiles(FindFile(fileName)?.Project, fileName, result);
            return result.Select(i => i.FileName).ToList();
        }

        /// <summary>The dependents of the file, and theirs.</summary>
        public static void GetAllRelatedCodeFiles(string fileName, List<ProjectItem> result)
        {
            var project = FindFile(fileName)?.Project;
            foreach (var item in Dependents(project, fileName))
            {
                if (!result.Contains(item))
                {
                    result.Add(item);
                    GetAllRelatedCodeFiles(item.FileName, result);
                }
            }
        }

        public static List<string> GetAllRelatedCodeFiles(string fileName)
        {
            var result = new List<ProjectItem>();
            GetAllRelatedCodeFiles(fileName, result);
            return result.Select(i => i.FileName).ToList();
        }

        /// <summary>The items of the renamed file (or of the files under the renamed folder) take the new name, the items
        /// that depend on a renamed file by name name the new file; the changed projects are saved.</summary>
        static void FileServiceFileRenamed(object sender, FileRenameEventArgs e)
        {
            foreach (var project in Projects.OfType<MSBuildBasedProject>().ToList())
            {
                var changed = false;
                foreach (var item in project.Items.OfType<FileProjectItem>())
                {
                    if (FileUtility.IsEqualFileName(item.FileName, e.SourceFile))
                    {
                        item.FileName = e.TargetFile;
                    }
                    else if (e.IsDirectory && FileUtility.IsBaseDirectory(e.SourceFile, item.FileName))
                    {
                        var relative = FileUtility.GetRelativePath(e.SourceFile, item.FileName).Replace('\\', System.IO.Path.DirectorySeparatorChar);
                        item.FileName = System.IO.Path.Combine(e.TargetFile, relative);
                    }
                    else if (!e.IsDirectory && item.DependentUpon != ""
                        && string.Equals(System.IO.Path.GetFileName(item.DependentUpon), System.IO.Path.GetFileName(e.SourceFile), StringComparison.OrdinalIgnoreCase)
                        && FileUtility.IsEqualFileName(System.IO.Path.GetDirectoryName(item.FileName), System.IO.Path.GetDirectoryName(e.SourceFile)))
                    {
                        item.DependentUpon = System.IO.Path.GetFileName(e.TargetFile);
                    }
                    else
                    {
                        continue;
                    }
                    changed = true;
                }
                if (changed)
                {
                    project.Save();
                }
            }
        }

        public static void OnBuildStarting(BuildEventArgs e) => BuildStarting?.Invoke(null, e);

        public static void OnBuildFinished(BuildEventArgs e) => BuildFinished?.Invoke(null, e);

        /// <summary>Takes the project of the id out of the open solution (its file stays).</summary>
        public static void RemoveSolutionFolder(string idGuid)
        {
            var project = OpenSolution?.FindProjectByIdGuid(idGuid);
            if (project != null && OpenSolution.RemoveProject(project))
            {
                SolutionFolderRemoved?.Invoke(null, new SolutionFolderEventArgs(project));
            }
        }

        public static void AddProjectItem(IProject project, ProjectItem item)
        {
            var adding = new ProjectItemAddingEventArgs(project, item);
            ProjectItemAdding?.Invoke(null, adding);
            if (adding.Cancel)
            {
                return;
            }
            item.Project = project;
            if (item is FileProjectItem && string.IsNullOrEmpty(item.IdGuid))
            {
                item.IdGuid = Guid.NewGuid().ToString();
            }
            project.Items.Add(item);
            ProjectItemAdded?.Invoke(null, new ProjectItemEventArgs(project, item));
        }

        /// <summary>Adds the item as <see cref="AddProjectItem(IProject, ProjectItem)"/>; raiseEvents: with the adding and
        /// added events; skipIfInProject: a file item whose file the project holds already is not added again;
        /// refreshProjectBrowser: the project browser shows it (the project file is written by the project's Save).</summary>
        public static void AddProjectItem(IProject project, ProjectItem item, bool raiseEvents, bool skipIfInProject, bool refreshProjectBrowser)
        {
            if (skipIfInProject && item is FileProjectItem && project.IsFileInProject(item.FileName))
            {
                return;
            }
            if (raiseEvents)
            {
                AddProjectItem(project, item);
            }
            else
            {
                item.Project = project;
                project.Items.Add(item);
            }
            if (refreshProjectBrowser)
            {
                ProjectBrowserPad.Instance.ProjectBrowserControl.RefreshView();
            }
        }

        /// <summary>The file is a solution or a project file the host loads.</summary>
        public static bool HasProjectLoader(string fileName)
        {
            // This stub fixes the answer to three extensions, whereas the framework asks the
            // project loaders and bindings that add-ins register, so other project types can count
            // there too.
            var extension = System.IO.Path.GetExtension(fileName ?? "").ToLowerInvariant();
            return extension == ".sln" || extension == ".csproj" || extension == ".vbproj";
        }

        public static void RemoveProjectItem(IProject project, ProjectItem item)
        {
            if (project.Items.Remove(item))
            {
                ProjectItemRemoved?.Invoke(null, new ProjectItemEventArgs(project, item, ProjectItemEventArgs.ReasonType.Remove));
            }
        }

        public static void OnProjectAdded(IProject project)
        {
            ProjectAdded?.Invoke(null, new ProjectEventArgs(project));
        }
    }
}
