// Stand-in of the IDE framework's build target (ICSharpCode.SharpDevelop, not served).
namespace ICSharpCode.SharpDevelop.Project
{
    public enum BuildTarget
    {
        Build,
        Rebuild,
    }
}
