// Stand-in of the IDE framework's document helpers (ICSharpCode.SharpDevelop.Editor, not served): a document or text source from a text buffer.
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.SharpDevelop.Editor.AvalonEdit;

namespace ICSharpCode.SharpDevelop.Editor
{
    public static class DocumentUtilitites
    {
        public static IDocument LoadDocumentFromBuffer(ITextBuffer buffer)
        {
            return buffer == null ? null : new AvalonEditDocumentAdapter(new TextDocument(buffer.Text), null);
        }

        public static ITextSource GetTextSource(ITextBuffer buffer) => new StringTextSource(buffer?.Text);
    }
}
