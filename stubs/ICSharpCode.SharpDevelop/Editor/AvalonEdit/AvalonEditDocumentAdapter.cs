// Stand-in of the IDE framework's editor document over the text editor's document (ICSharpCode.SharpDevelop.Editor.AvalonEdit, not served).
using System;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.SharpDevelop.Editor.AvalonEdit
{
    public class AvalonEditDocumentAdapter : IDocument
    {
        public AvalonEditDocumentAdapter(TextDocument document, IServiceProvider parentServiceProvider)
        {
            TextDocument = document;
        }

        public TextDocument TextDocument { get; }

        public string Text
        {
            get => TextDocument.Text;
            set => TextDocument.Text = value;
        }

        public int TextLength => TextDocument.TextLength;

        public int LineCount => TextDocument.LineCount;

        public IDocumentLine GetLine(int lineNumber) => new LineAdapter(TextDocument, TextDocument.GetLineByNumber(lineNumber));

        public IDocumentLine GetLineForOffset(int offset) => new LineAdapter(TextDocument, TextDocument.GetLineByOffset(offset));

        public int PositionToOffset(int line, int column) => TextDocument.GetOffset(line, column);

        public string GetText(int offset, int length) => TextDocument.GetText(offset, length);

        public void Replace(int offset, int length, string newText) => TextDocument.Replace(offset, length, newText);

        public ITextBuffer CreateSnapshot() => new StringTextBuffer(Text);

        sealed class LineAdapter : IDocumentLine
        {
            readonly TextDocument document;
            readonly DocumentLine line;

            public LineAdapter(TextDocument document, DocumentLine line)
            {
                this.document = document;
                this.line = line;
            }

            public int Offset => line.Offset;

            public int Length => line.Length;

            public int LineNumber => line.LineNumber;

            public string Text => document.GetText(line.Offset, line.Length);
        }
    }
}
