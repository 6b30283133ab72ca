// Stand-in of the IDE framework's text editor (ICSharpCode.SharpDevelop.Editor, not served): indents lines of an editor as its language does.
namespace ICSharpCode.SharpDevelop.Editor
{
    public interface IFormattingStrategy
    {
        void IndentLines(ITextEditor editor, int beginLine, int endLine);
    }
}
