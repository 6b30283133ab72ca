// Stand-in of the IDE framework's buildable item (ICSharpCode.SharpDevelop, not served): a project or another thing a
// build of the solution builds.
namespace ICSharpCode.SharpDevelop.Project
{
    public interface IBuildable
    {
        string Name { get; }
        Solution ParentSolution { get; }
    }
}
