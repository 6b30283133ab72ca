// Stand-in of the IDE framework's copy-to-output setting of a project file (ICSharpCode.SharpDevelop, not served).
namespace ICSharpCode.SharpDevelop.Project
{
    public enum CopyToOutputDirectory
    {
        Never,
        Always,
        PreserveNewest,
    }
}
