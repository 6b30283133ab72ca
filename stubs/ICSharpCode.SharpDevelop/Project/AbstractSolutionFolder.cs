// Stand-in of the IDE framework's solution folder base (ICSharpCode.SharpDevelop, not served): a named entry of the
// solution tree (the solution itself here).
namespace ICSharpCode.SharpDevelop.Project
{
    public abstract class AbstractSolutionFolder
    {
        public abstract string Name { get; }
    }
}
