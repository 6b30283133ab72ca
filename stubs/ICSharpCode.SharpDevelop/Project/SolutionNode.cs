// Stand-in of the IDE framework's project browser node of the solution (ICSharpCode.SharpDevelop, not served).
namespace ICSharpCode.SharpDevelop.Project
{
    public class SolutionNode : AbstractProjectBrowserTreeNode, ISolutionFolderNode
    {
        public SolutionNode(Solution solution) : base(solution.Name)
        {
            Solution = solution;
        }

        public Solution Solution { get; }

        public Solution Container => Solution;
    }
}
