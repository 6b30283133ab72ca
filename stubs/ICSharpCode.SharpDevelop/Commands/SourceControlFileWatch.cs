// Stand-in of the IDE framework fork's file watch around source-control operations (ICSharpCode.SharpDevelop, not
// served): the open files are closed while the provider changes them and opened again afterwards; when a project or
// the solution file changed on disk, the solution is loaded again first.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;

namespace ICSharpCode.SharpDevelop.Commands
{
    public static class SourceControlFileWatch
    {
        static readonly List<string> previouslyOpenedFiles = new List<string>();

        public static ProjectWatcher CloseFilesAndWatchProjects()
        {
            previouslyOpenedFiles.Clear();
            previouslyOpenedFiles.AddRange(FileService.OpenedFiles.Where(f => !f.IsUntitled).Select(f => f.FileName));
            WorkbenchSingleton.Workbench?.CloseAllViews();
            return new ProjectWatcher();
        }

        public static void OpenPreviouslyOpenedFiles()
        {
            foreach (string fileName in previouslyOpenedFiles.ToArray())
            {
                if (File.Exists(fileName))
                {
                    FileService.OpenFile(fileName);
                }
            }
            previouslyOpenedFiles.Clear();
        }

        public class ProjectWatcher
        {
            readonly Dictionary<string, DateTime> watchedFiles = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);

            internal ProjectWatcher()
            {
                Solution solution = ProjectService.OpenSolution;
                if (solution == null)
                {
                    return;
                }
                foreach (string fileName in solution.Projects.Select(p => p.FileName).Concat(new[] { solution.FileName }))
                {
                    watchedFiles[fileName] = File.GetLastWriteTimeUtc(fileName);
                }
            }

            public void Callback(int state)
            {
                Solution solution = ProjectService.OpenSolution;
                if (solution != null && watchedFiles.Any(f => File.GetLastWriteTimeUtc(f.Key) != f.Value))
                {
                    string fileName = solution.FileName;
                    ProjectService.CloseSolution();
                    ProjectService.LoadSolution(fileName);
                }
                OpenPreviouslyOpenedFiles();
            }
        }
    }
}
