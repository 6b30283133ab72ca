// Stand-in for AvalonEdit's SnippetTextElement (AvalonEdit is not served): fixed text of a snippet.
using System.Text;

namespace ICSharpCode.AvalonEdit.Snippets
{
    public class SnippetTextElement : SnippetElement
    {
        public string Text { get; set; }

        internal override void AppendTo(StringBuilder text) => text.Append(Text);
    }
}
