// Stand-in of the IDE framework's cancellable solution event data (ICSharpCode.SharpDevelop, not served).
namespace ICSharpCode.SharpDevelop.Project
{
    public class SolutionCancelEventArgs : SolutionEventArgs
    {
        public SolutionCancelEventArgs(Solution solution) : base(solution)
        {
        }

        public bool Cancel { get; set; }
    }
}
