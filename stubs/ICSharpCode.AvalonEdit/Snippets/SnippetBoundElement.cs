// Stand-in for AvalonEdit's SnippetBoundElement (AvalonEdit is not served): repeats the text of a replaceable element.
using System.Text;

namespace ICSharpCode.AvalonEdit.Snippets
{
    public class SnippetBoundElement : SnippetElement
    {
        public SnippetReplaceableTextElement TargetElement { get; set; }

        internal override void AppendTo(StringBuilder text) => text.Append(TargetElement?.Text);
    }
}
