// Stand-in of the IDE framework's text editor (ICSharpCode.SharpDevelop.Editor, not served): the caret of an editor (line and column 1-based).
namespace ICSharpCode.SharpDevelop.Editor
{
    public interface ITextEditorCaret
    {
        int Offset { get; set; }

        int Line { get; set; }

        int Column { get; set; }

        ICSharpCode.NRefactory.Location Position { get; set; }
    }
}
