// Stand-in of the IDE's C# language binding (CSharpBinding.FormattingStrategy, not served): indents lines of a C# editor with the
// text editor's C# indentation strategy (the lines before them count for the depth).
using ICSharpCode.AvalonEdit.Indentation.CSharp;
using ICSharpCode.SharpDevelop.Editor;

namespace CSharpBinding.FormattingStrategy
{
    public class CSharpFormattingStrategy : IFormattingStrategy
    {
        public void IndentLines(ITextEditor editor, int beginLine, int endLine)
        {
            new CSharpIndentationStrategy(EditorControlService.GlobalOptions).Indent(new DocumentAccessor(editor.Document, beginLine, endLine), true);
        }
    }
}
