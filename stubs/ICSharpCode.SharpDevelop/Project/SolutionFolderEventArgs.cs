// Stand-in of the IDE framework's solution folder event data (ICSharpCode.SharpDevelop, not served): a project or folder taken out of the solution.
using System;

namespace ICSharpCode.SharpDevelop.Project
{
    public class SolutionFolderEventArgs : EventArgs
    {
        public SolutionFolderEventArgs(object solutionFolder)
        {
            SolutionFolder = solutionFolder;
        }

        public object SolutionFolder { get; }
    }
}
