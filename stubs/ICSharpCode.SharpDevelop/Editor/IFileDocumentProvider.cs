// Stand-in of the IDE framework's file document provider (ICSharpCode.SharpDevelop.Editor, not served): a view content that holds the
// document of an opened file.
namespace ICSharpCode.SharpDevelop.Editor
{
    public interface IFileDocumentProvider
    {
        IDocument GetDocumentForFile(OpenedFile file);
    }
}
