// Stand-in of the IDE's C# language binding (CSharpBinding.FormattingStrategy, not served): the lines of an editor
// document, one after the other, for the C# indentation strategy; a changed line is written back.
using ICSharpCode.AvalonEdit.Indentation.CSharp;
using ICSharpCode.SharpDevelop.Editor;

namespace CSharpBinding.FormattingStrategy
{
    public sealed class DocumentAccessor : IDocumentAccessor
    {
        readonly IDocument document;
        int lineNumber;
        string text;

        public DocumentAccessor(IDocument document)
        {
            this.document = document;
        }

        public bool IsReadOnly => false;

        public int LineNumber => lineNumber;

        public string Text
        {
            get => text;
            set
            {
                if (text == value)
                    return;
                var line = document.GetLine(lineNumber);
                document.Replace(line.Offset, line.Length, value);
                text = value;
            }
        }

        public bool MoveNext()
        {
            if (lineNumber >= document.LineCount)
                return false;
            lineNumber++;
            text = document.GetLine(lineNumber).Text;
            return true;
        }
    }
}
