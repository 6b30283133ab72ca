// Stand-in of the IDE framework's editor control service (ICSharpCode.SharpDevelop.Editor, not served): the editor options every code editor uses,
// and the highlighter of a file: the stand-in text editor holds no highlighting definitions, so a file has none (as a file type
// without a definition has none in the IDE).
using ICSharpCode.AvalonEdit;

namespace ICSharpCode.SharpDevelop.Editor
{
    public static class EditorControlService
    {
        public static TextEditorOptions GlobalOptions { get; } = new TextEditorOptions();

        public static IEditorControlService Instance { get; } = new EditorControls();

        sealed class EditorControls : IEditorControlService
        {
            public ISyntaxHighlighter CreateHighlighter(IDocument document, string fileName) => null;
        }
    }
}
