// Stand-in of the IDE framework's build options (ICSharpCode.SharpDevelop, not served): what a build does.
namespace ICSharpCode.SharpDevelop.Project
{
    public class BuildOptions
    {
        public BuildOptions(BuildTarget target)
        {
            Target = target;
        }

        public BuildTarget Target { get; }
    }
}
