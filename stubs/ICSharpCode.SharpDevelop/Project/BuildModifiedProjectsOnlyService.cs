// Stand-in of the IDE framework's build of modified projects only (ICSharpCode.SharpDevelop, not served): the wrapper
// in which such a build hands a project on (the stand-in's build builds every project, so it wraps none).
namespace ICSharpCode.SharpDevelop.Project
{
    public static class BuildModifiedProjectsOnlyService
    {
        public sealed class IBuildableWrapper : IBuildable
        {
            public IBuildableWrapper(IBuildable wrappedBuildable)
            {
                WrappedBuildable = wrappedBuildable;
            }

            public IBuildable WrappedBuildable { get; }

            public string Name => WrappedBuildable.Name;

            public Solution ParentSolution => WrappedBuildable.ParentSolution;
        }
    }
}
