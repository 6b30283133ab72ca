// Stand-in of the IDE's C# language binding (CSharpBinding.FormattingStrategy, not served): the lines of an editor
// document, one after the other, for the C# indentation strategy; a changed line is written back.
using ICSharpCode.AvalonEdit.Indentation.CSharp;
using ICSharpCode.SharpDevelop.Editor;

namespace CSharpBinding.FormattingStrategy
{
    public sealed class DocumentAccessor : IDocumentAccessor
    {
        readonly IDocument document;
        readonly int minLine;
        readonly int maxLine;
        int lineNumber;
        string text;

        public DocumentAccessor(IDocument document) : this(document, 1, int.MaxValue)
        {
        }

        /// <summary>Lines before <paramref name="minLine"/> are read (for the depth) but not changed; reading stops after <paramref name="maxLine"/>.</summary>
        public DocumentAccessor(IDocument document, int minLine, int maxLine)
        {
            this.document = document;
            this.minLine = minLine;
            this.maxLine = maxLine;
        }

        public bool IsReadOnly => lineNumber < minLine;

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
            if (lineNumber >= document.LineCount || lineNumber >= maxLine)
                return false;
            lineNumber++;
            text = document.GetLine(lineNumber).Text;
            return true;
        }
    }
}
