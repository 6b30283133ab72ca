// Stand-in for AvalonEdit's TextDocumentAccessor (AvalonEdit is not served): the lines of a range of a document, one after the
// other, for an indentation strategy; a changed line is written back.
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Indentation.CSharp
{
    public sealed class TextDocumentAccessor : IDocumentAccessor
    {
        readonly TextDocument document;
        readonly int maxLine;
        int lineNumber;
        string text;

        public TextDocumentAccessor(TextDocument document, int minLine, int maxLine)
        {
            this.document = document;
            lineNumber = minLine - 1;
            this.maxLine = maxLine;
        }

        public bool IsReadOnly => false;

        public string Text
        {
            get => text;
            set
            {
                if (text == value)
                    return;
                var line = document.GetLineByNumber(lineNumber);
                document.Replace(line.Offset, line.Length, value);
                text = value;
            }
        }

        public bool MoveNext()
        {
            if (lineNumber >= maxLine)
                return false;
            lineNumber++;
            var line = document.GetLineByNumber(lineNumber);
            text = document.GetText(line.Offset, line.Length);
            return true;
        }
    }
}
