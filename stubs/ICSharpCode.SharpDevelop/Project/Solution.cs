// Stand-in of the IDE framework's solution (ICSharpCode.SharpDevelop, not served): reads the projects of a .sln file
// (its Project(...) = "name", "path", "{guid}" lines) and its solution items (written back on Save), and keeps the
// preferences.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop.Project
{
    public class Solution : SolutionFolder
    {
        readonly List<IProject> projects = new List<IProject>();
        ProjectSection solutionItems;

        public Solution(string fileName)
        {
            FileName = Path.GetFullPath(fileName);
            Preferences = new SolutionPreferences(this);
            var projectLine = new Regex("^Project\\(\"\\{[^}]*\\}\"\\)\\s*=\\s*\"([^\"]*)\",\\s*\"([^\"]*)\",\\s*\"(\\{[^}]*\\})\"");
            SolutionBeingLoaded = this;
            try
            {
                // Only the Project lines are read here, so the Global section (configurations,
                // nesting) is never parsed, and a solution folder line is dropped unless its path
                // happens to name a file, in which case it becomes an UnknownProject; the
                // framework builds solution folders and reads the Global section.
                foreach (var line in File.ReadAllLines(FileName))
                {
                    var match = projectLine.Match(line);
                    if (!match.Success)
                    {
                        continue;
                    }
                    var path = Path.Combine(Directory, match.Groups[2].Value.Replace('\\', Path.DirectorySeparatorChar));
                    var extension = Path.GetExtension(path).ToLowerInvariant();
                    if (extension != ".csproj" && extension != ".vbproj")
                    {
                        if (File.Exists(path))
                        {
                            projects.Add(new UnknownProject(this, path, match.Groups[1].Value, match.Groups[3].Value));
                        }
                    }
                    else if (File.Exists(path))
                    {
                        var project = new CompilableProject(this, path, match.Groups[1].Value) { IdGuid = match.Groups[3].Value };
                        projects.Add(project);
                        ProjectBindingService.OnProjectLoaded(project);
                    }
                    else
                    {
                        projects.Add(new MissingProject(this, path, match.Groups[1].Value, match.Groups[3].Value));
                    }
                }
            }
            finally
            {
                SolutionBeingLoaded = null;
            }
        }

        /// <summary>The solution whose projects are being read (null when no solution is loading).</summary>
        public static Solution SolutionBeingLoaded { get; private set; }

        public string FileName { get; }

        public string Directory => Path.GetDirectoryName(FileName);

        public override string Name => Path.GetFileNameWithoutExtension(FileName);

        public IEnumerable<IProject> Projects => projects;

        public bool HasProjects => projects.Count > 0;

        public SolutionPreferences Preferences { get; }

        /// <summary>The solution's sections (here the solution items section).</summary>
        public IList<ProjectSection> Sections => new List<ProjectSection> { SolutionItems };

        /// <summary>The solution is closed to be loaded again (source-control reload).</summary>
        public bool CloseForReload { get; set; }

        public override ProjectSection SolutionItems => solutionItems ?? (solutionItems = ProjectSection.ReadSolutionItems(FileName));

        public string GetAbsolutePath(SolutionItem item) => FileUtility.GetAbsolutePath(Directory, item.Location);

        public IProject StartupProject => Preferences.StartupProject ?? projects.FirstOrDefault(p => p.IsStartable);

        public IProject FindProjectContainingFile(string fileName)
        {
            return projects.FirstOrDefault(p => p.IsFileInProject(fileName));
        }

        public IEnumerable<IProject> ReturnProjectsContainingFile(string fileName)
        {
            return projects.Where(p => p.IsFileInProject(fileName));
        }

        public IEnumerable<IProject> FindProjectsContainingFile(string fileName) => ReturnProjectsContainingFile(fileName);

        public bool ContainsFile(string fileName) => FindProjectContainingFile(fileName) != null;

        public IProject FindProjectByIdGuid(string idGuid)
        {
            return projects.FirstOrDefault(p => string.Equals(p.IdGuid, idGuid, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Puts the project into the solution and its block into the solution file (before the Global section).</summary>
        public void AddProject(IProject project)
        {
            projects.Add(project);
            var typeGuid = project.Language == "VBNet" ? "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}" : "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
            var lines = File.ReadAllLines(FileName).ToList();
            var at = lines.FindIndex(l => l.StartsWith("Global", StringComparison.Ordinal));
            lines.InsertRange(at < 0 ? lines.Count : at, new[]
            {
                "Project(\"" + typeGuid + "\") = \"" + project.Name + "\", \"" + FileUtility.GetRelativePath(Directory, project.FileName).Replace('/', '\\') + "\", \"" + project.IdGuid + "\"",
                "EndProject"
            });
            // The .sln is rewritten at once. In the framework, solution changes reach the file
            // only when the solution is saved, while Save here writes the project files and only
            // the solution items section.
            File.WriteAllLines(FileName, lines);
        }

        /// <summary>Takes the project out of the solution and out of the solution file (its block and its
        /// configuration lines).</summary>
        public bool RemoveProject(IProject project)
        {
            if (!projects.Remove(project))
            {
                return false;
            }
            var kept = new List<string>();
            var skipping = false;
            foreach (var line in File.ReadAllLines(FileName))
            {
                if (line.StartsWith("Project(", StringComparison.Ordinal) && line.IndexOf(project.IdGuid, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    skipping = true;
                }
                else if (skipping && line.StartsWith("EndProject", StringComparison.Ordinal))
                {
                    skipping = false;
                }
                else if (!skipping && line.IndexOf(project.IdGuid, StringComparison.OrdinalIgnoreCase) < 0)
                {
                    kept.Add(line);
                }
            }
            File.WriteAllLines(FileName, kept);
            return true;
        }

        public void Save()
        {
            foreach (var project in projects)
            {
                project.Save();
            }
            if (solutionItems != null)
            {
                WriteSolutionItems();
            }
            FileUtility.RaiseFileSaved(new FileNameEventArgs(FileName));
        }

        /// <summary>Writes the solution items into the .sln's SolutionItems section (a "Solution Items" folder block is
        /// added before the Global section where the file has none).</summary>
        void WriteSolutionItems()
        {
            var lines = File.ReadAllLines(FileName).ToList();
            var itemLines = solutionItems.Items.Select(i => "\t\t" + i.Location + " = " + i.Location).ToList();
            var start = lines.FindIndex(l => l.Trim().StartsWith("ProjectSection(SolutionItems)", StringComparison.Ordinal));
            if (start >= 0)
            {
                var end = lines.FindIndex(start, l => l.Trim().StartsWith("EndProjectSection", StringComparison.Ordinal));
                lines.RemoveRange(start + 1, end - start - 1);
                lines.InsertRange(start + 1, itemLines);
            }
            else if (itemLines.Count > 0)
            {
                var at = lines.FindIndex(l => l.StartsWith("Global", StringComparison.Ordinal));
                var block = new List<string>
                {
                    "Project(\"{2150E333-8FDC-42A3-9474-1A3956D46DE8}\") = \"Solution Items\", \"Solution Items\", \"{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}\"",
                    "\tProjectSection(SolutionItems) = preProject"
                };
                block.AddRange(itemLines);
                block.Add("\tEndProjectSection");
                block.Add("EndProject");
                lines.InsertRange(at < 0 ? lines.Count : at, block);
            }
            File.WriteAllLines(FileName, lines);
        }
    }
}
