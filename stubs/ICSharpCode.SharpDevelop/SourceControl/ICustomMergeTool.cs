// Stand-in of the IDE framework fork's source control (ICSharpCode.SharpDevelop.SourceControl, not served): a merge tool for the files of one extension: its program and arguments.
namespace ICSharpCode.SharpDevelop.SourceControl
{
    public interface ICustomMergeTool
    {
        string ToolLocation { get; }

        string Extension { get; }

        string[] Parameter { get; }
    }
}
