// Stand-in of the IDE framework's source-control menu command (ICSharpCode.SharpDevelop.Commands, not served): runs on
// the file names of the project browser node it was called on (Owner), or of the whole solution.
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Project;

namespace ICSharpCode.SharpDevelop.Commands
{
    public abstract class SourceControlCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            var names = new List<string>();
            switch (Owner)
            {
                case FileNode file:
                    names.Add(file.FileName);
                    break;
                case DirectoryNode directory:
                    names.Add(directory.Directory);
                    break;
                case SolutionNode solution:
                    names.Add(solution.Solution.FileName);
                    break;
                default:
                    if (ProjectService.OpenSolution != null)
                        names.Add(ProjectService.OpenSolution.FileName);
                    break;
            }
            Run(names.ToArray());
        }

        protected abstract void Run(string[] fileNames);

        /// <summary>The given paths that are no folders.</summary>
        protected static string[] GetPathsWithoutDir(string[] paths)
        {
            return paths.Where(p => !System.IO.Directory.Exists(p)).ToArray();
        }

        public static bool CheckOpenedFiles()
        {
            var dirty = FileService.OpenedFiles.Where(f => f.IsDirty).ToList();
            if (dirty.Count == 0)
                return true;
            if (!MessageService.AskQuestion("Save the changed files first?"))
                return false;
            foreach (var file in dirty)
                file.SaveToDisk();
            return true;
        }
    }
}
