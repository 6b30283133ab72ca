// Stand-in of the IDE framework's build command (ICSharpCode.SharpDevelop, not served): saves the open files, announces
// the build, runs the add-ins' pre-build step for each project, builds what the command names with the build engine and
// reports the results when the build is complete.
using System;
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.SharpDevelop.Commands;

namespace ICSharpCode.SharpDevelop.Project.Commands
{
    public abstract class AbstractBuildMenuCommand
    {
        public BuildResults LastBuildResults { get; private set; }

        public event EventHandler BuildComplete;

        protected abstract string BuildFileName { get; }

        /// <summary>The projects the build builds (default: the C# and VB projects of the open solution).</summary>
        protected virtual IReadOnlyList<IProject> ProjectsToBuild =>
            ProjectService.OpenSolution?.Projects.OfType<MSBuildBasedProject>().ToList<IProject>() ?? new List<IProject>();

        public void Run()
        {
            if (BuildEngine.IsGuiBuildRunning)
            {
                return;
            }
            SaveAllFiles.SaveAll();
            var projects = ProjectsToBuild;
            var options = new BuildOptions(BuildTarget.Build);
            ProjectService.OnBuildStarting(new BuildEventArgs(projects, options));
            var results = new BuildResults();
            if (MSBuildEngine.RunPreBuild(projects, new ProjectBuildOptions(BuildTarget.Build), results))
            {
                results.Errors.AddRange(BuildEngine.Build(BuildFileName).Errors);
                results.BuiltProjects.AddRange(projects);
            }
            LastBuildResults = results;
            ProjectService.OnBuildFinished(new BuildEventArgs(projects, options, results));
            BuildComplete?.Invoke(this, EventArgs.Empty);
        }
    }
}
