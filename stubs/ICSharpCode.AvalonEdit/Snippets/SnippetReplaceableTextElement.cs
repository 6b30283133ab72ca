// Stand-in for AvalonEdit's SnippetReplaceableTextElement (AvalonEdit is not served): text of a snippet the user may replace
// after insertion (here it is inserted as it is).
namespace ICSharpCode.AvalonEdit.Snippets
{
    public class SnippetReplaceableTextElement : SnippetTextElement
    {
    }
}
