// Stand-in of the IDE framework's text editor (ICSharpCode.SharpDevelop.Editor, not served): creates what belongs to the code editor.
namespace ICSharpCode.SharpDevelop.Editor
{
    public interface IEditorControlService
    {
        ISyntaxHighlighter CreateHighlighter(IDocument document, string fileName);
    }
}
