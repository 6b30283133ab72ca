// Stand-in of the IDE framework's text editor (ICSharpCode.SharpDevelop.Editor, not served): a view content that holds a text editor.
namespace ICSharpCode.SharpDevelop.Editor
{
    public interface ITextEditorProvider : IFileDocumentProvider
    {
        ITextEditor TextEditor { get; }
    }
}
