// Stand-in of the IDE framework's text editor (ICSharpCode.SharpDevelop.Editor, not served): the syntax highlighting of a document.
using ICSharpCode.AvalonEdit.Highlighting;

namespace ICSharpCode.SharpDevelop.Editor
{
    public interface ISyntaxHighlighter
    {
        HighlightingColor DefaultTextColor { get; }
    }
}
