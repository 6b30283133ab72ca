// Stand-in of the IDE framework's solution event data (ICSharpCode.SharpDevelop, not served).
using System;

namespace ICSharpCode.SharpDevelop.Project
{
    public class SolutionEventArgs : EventArgs
    {
        public SolutionEventArgs(Solution solution)
        {
            Solution = solution;
        }

        public Solution Solution { get; }
    }
}
