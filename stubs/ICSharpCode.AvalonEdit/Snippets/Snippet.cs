// Stand-in for AvalonEdit's Snippet (AvalonEdit is not served): a code snippet, inserted at the caret of a text area.
using System.Collections.Generic;
using System.Text;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.Snippets
{
    public class Snippet : SnippetElement
    {
        public List<SnippetElement> Elements { get; } = new List<SnippetElement>();

        internal override void AppendTo(StringBuilder text)
        {
            foreach (var element in Elements)
                element.AppendTo(text);
        }

        public void Insert(TextArea textArea)
        {
            var text = new StringBuilder();
            AppendTo(text);
            var offset = textArea.Selection.IsEmpty ? textArea.Caret.Offset : textArea.Selection.StartOffset;
            textArea.Document.Replace(offset, textArea.Selection.Length, text.ToString());
            textArea.Selection = Selection.Empty;
            textArea.Caret.Offset = offset + text.Length;
        }
    }
}
