// Stand-in of the IDE framework fork's source control (ICSharpCode.SharpDevelop.SourceControl, not served): registers custom merge tools with a version-control system.
namespace ICSharpCode.SharpDevelop.SourceControl
{
    public interface ICustomMergeResolver
    {
        void Register(ICustomMergeTool tool);
    }
}
