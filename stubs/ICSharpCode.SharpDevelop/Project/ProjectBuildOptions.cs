// Stand-in of the IDE framework's project build options (ICSharpCode.SharpDevelop, not served): what the build of one project does.
namespace ICSharpCode.SharpDevelop.Project
{
    public class ProjectBuildOptions
    {
        public ProjectBuildOptions(BuildTarget target)
        {
            Target = target;
        }

        public BuildTarget Target { get; }
    }
}
