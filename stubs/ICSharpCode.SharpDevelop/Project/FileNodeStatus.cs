// Stand-in of the IDE framework's project browser file state (ICSharpCode.SharpDevelop, not served): whether a node's
// file is in the project, missing on disk, or a file shown behind (dependent upon) another.
namespace ICSharpCode.SharpDevelop.Project
{
    public enum FileNodeStatus
    {
        None,
        InProject,
        Missing,
        BehindFile
    }
}
