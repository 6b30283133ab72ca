// Stand-in of the IDE framework's solution-item event data (ICSharpCode.SharpDevelop, not served).
using System;

namespace ICSharpCode.SharpDevelop.Project
{
    public class SolutionItemEventArgs : EventArgs
    {
        public SolutionItemEventArgs(Solution solution, string solutionItemAbsoluteFilePath)
        {
            Solution = solution;
            SolutionItemAbsoluteFilePath = solutionItemAbsoluteFilePath;
        }

        public Solution Solution { get; }

        public string SolutionItemAbsoluteFilePath { get; }
    }
}
