// Stand-in of the IDE framework's solution folder node (ICSharpCode.SharpDevelop, not served): a node that holds projects (the solution).
namespace ICSharpCode.SharpDevelop.Project
{
    public interface ISolutionFolderNode
    {
        Solution Solution { get; }

        /// <summary>The solution whose items the node shows.</summary>
        Solution Container { get; }
    }
}
