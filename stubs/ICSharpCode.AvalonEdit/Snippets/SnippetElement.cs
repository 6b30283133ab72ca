// Stand-in for AvalonEdit's SnippetElement (AvalonEdit is not served): a part of a code snippet.
using System.Text;

namespace ICSharpCode.AvalonEdit.Snippets
{
    public abstract class SnippetElement
    {
        internal abstract void AppendTo(StringBuilder text);
    }
}
