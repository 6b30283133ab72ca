// Stand-in of the IDE framework's project service (ICSharpCode.SharpDevelop, not served): the open solution over its
// MSBuild project files, finding a file's project item, adding and removing items, with the framework's events.
using System;
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop.Project
{
    public static class ProjectService
    {
        public static Solution OpenSolution { get; private set; }

        public static IProject CurrentProject { get; set; }

        public static event EventHandler<SolutionEventArgs> SolutionLoading;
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

        public static void LoadSolution(string fileName)
        {
            CloseSolution();
            var solution = new Solution(fileName);
            SolutionLoading?.Invoke(null, new SolutionEventArgs(solution));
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
            return Projects.SelectMany(p => p.Items.OfType<FileProjectItem>())
                .FirstOrDefault(i => string.Equals(i.IdGuid, idGuid, StringComparison.OrdinalIgnoreCase));
        }

        public static IEnumerable<FileProjectItem> FindDependentUponID(string idGuid)
        {
            return Projects.SelectMany(p => p.Items.OfType<FileProjectItem>())
                .Where(i => !string.IsNullOrEmpty(idGuid) && string.Equals(i.DependentUponID, idGuid, StringComparison.OrdinalIgnoreCase))
                .ToList();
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
            project.Items.Add(item);
            ProjectItemAdded?.Invoke(null, new ProjectItemEventArgs(project, item));
        }

        public static void RemoveProjectItem(IProject project, ProjectItem item)
        {
            if (project.Items.Remove(item))
            {
                ProjectItemRemoved?.Invoke(null, new ProjectItemEventArgs(project, item));
            }
        }

        public static void OnProjectAdded(IProject project)
        {
            ProjectAdded?.Invoke(null, new ProjectEventArgs(project));
        }

        public static void OnSolutionItemAdded(Solution solution, string absoluteFilePath)
        {
            SolutionItemAdded?.Invoke(null, new SolutionItemEventArgs(solution, absoluteFilePath));
        }

        public static void OnSolutionCreated(Solution solution)
        {
            SolutionCreated?.Invoke(null, new SolutionEventArgs(solution));
        }
    }
}
