// Stand-in for AvalonEdit's HighlightingColor (AvalonEdit is not served): the colour of a kind of text; the stand-in
// editor paints no syntax colours, so it is handed on untouched.
namespace ICSharpCode.AvalonEdit.Highlighting
{
    public class HighlightingColor
    {
    }
}
