// Stand-in for AvalonEdit's HighlightedInlineBuilder (AvalonEdit is not served): the text of a line as shown in a result list.
namespace ICSharpCode.AvalonEdit.Highlighting
{
    public class HighlightedInlineBuilder
    {
        public HighlightedInlineBuilder(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}
