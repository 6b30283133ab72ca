using System;
using ICSharpCode.SharpDevelop.Project;

namespace Ranorex.Addins
{
    /// <summary>
    /// Makes the given project the solution's startup project until it is disposed (the code module's run
    /// builds and starts the project that holds the module), then restores the one before.
    /// </summary>
    internal sealed class StartupProjectContext : IDisposable
    {
        private readonly SolutionPreferences preferences;
        private readonly IProject previousStartupProject;

        public StartupProjectContext(IProject project)
        {
            preferences = ProjectService.OpenSolution?.Preferences;
            if (preferences != null)
            {
                previousStartupProject = preferences.StartupProject;
                preferences.StartupProject = project;
            }
        }

        public void Dispose()
        {
            if (preferences != null)
            {
                preferences.StartupProject = previousStartupProject;
            }
        }
    }
}
