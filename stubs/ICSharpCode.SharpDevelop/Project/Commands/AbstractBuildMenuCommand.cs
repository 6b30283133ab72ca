// Stand-in of the IDE framework's build command (ICSharpCode.SharpDevelop, not served): saves the open files, builds
// what the command names with the build engine and reports the results when the build is complete.
using System;
using ICSharpCode.SharpDevelop.Commands;

namespace ICSharpCode.SharpDevelop.Project.Commands
{
    public abstract class AbstractBuildMenuCommand
    {
        public BuildResults LastBuildResults { get; private set; }

        public event EventHandler BuildComplete;

        protected abstract string BuildFileName { get; }

        public void Run()
        {
            if (BuildEngine.IsGuiBuildRunning)
            {
                return;
            }
            SaveAllFiles.SaveAll();
            LastBuildResults = BuildEngine.Build(BuildFileName);
            BuildComplete?.Invoke(this, EventArgs.Empty);
        }
    }
}
