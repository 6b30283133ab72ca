// Stand-in for AvalonEdit's TextDocument (AvalonEdit is not served): text with its line table;
// Changed is raised after each change, or once when the outermost RunUpdate scope ends.
using System;
using System.Collections.Generic;
using System.Text;

namespace ICSharpCode.AvalonEdit.Document
{
    public sealed class TextDocument : ITextSource
    {
        private readonly StringBuilder text = new StringBuilder();
        private List<DocumentLine> lines = new List<DocumentLine> { new DocumentLine(0, 0) { LineNumber = 1 } };
        private int updateDepth;
        private bool changedInUpdate;

        public TextDocument()
        {
        }

        public TextDocument(string initialText)
        {
            Insert(0, initialText ?? string.Empty);
        }

        public TextDocument(ITextSource initialText) : this(initialText?.Text)
        {
        }

        public event EventHandler Changed;

        public UndoStack UndoStack { get; } = new UndoStack();

        public string Text
        {
            get => text.ToString();
            set => Replace(0, text.Length, value ?? string.Empty);
        }

        public int TextLength => text.Length;

        public int LineCount => lines.Count;

        /// <summary>The line by its number (1-based).</summary>
        public DocumentLine GetLineByNumber(int number) => lines[number - 1];

        /// <summary>
        /// An offset outside the text gives the first or the last line here, where AvalonEdit
        /// throws. The lookup also scans every line in turn.
        /// </summary>
        public DocumentLine GetLineByOffset(int offset)
        {
            var line = lines[0];
            foreach (var candidate in lines)
            {
                if (candidate.Offset > offset)
                {
                    break;
                }
                line = candidate;
            }
            return line;
        }

        public TextLocation GetLocation(int offset)
        {
            var line = GetLineByOffset(offset);
            return new TextLocation(line.LineNumber, offset - line.Offset + 1);
        }

        public string GetText(int offset, int length) => text.ToString(offset, length);

        public char GetCharAt(int offset) => text[offset];

        public void Replace(int offset, int length, string value)
        {
            text.Remove(offset, length);
            text.Insert(offset, value);
            OnChanged();
        }

        public IList<DocumentLine> Lines => lines.AsReadOnly();

        public IDisposable RunUpdate()
        {
            updateDepth++;
            return new UpdateScope(this);
        }

        public void Insert(int offset, string value)
        {
            text.Insert(offset, value);
            OnChanged();
        }

        public void Remove(int offset, int length)
        {
            text.Remove(offset, length);
            OnChanged();
        }

        /// <summary>
        /// Line and column are 1-based, as in AvalonEdit.
        /// </summary>
        public int GetOffset(int line, int column)
        {
            // A line number out of range is clamped to the first or last line here, where
            // AvalonEdit throws; both clamp the column.
            var documentLine = lines[System.Math.Max(1, System.Math.Min(line, lines.Count)) - 1];
            return documentLine.Offset + System.Math.Max(0, System.Math.Min(column - 1, documentLine.Length));
        }

        public string GetText(DocumentLine line)
        {
            return text.ToString(line.Offset, line.Length);
        }

        private void OnChanged()
        {
            var newLines = new List<DocumentLine>();
            var start = 0;
            for (var i = 0; i < text.Length; i++)
            {
                // Only '\n' ends a line here, with a '\r' just before it counted in the delimiter,
                // so a lone '\r' stays inside its line, unlike AvalonEdit. Each change also builds
                // new DocumentLine objects for every line, so a line held from before a change
                // keeps its old offsets.
                if (text[i] == '\n')
                {
                    var end = i > start && text[i - 1] == '\r' ? i - 1 : i;
                    newLines.Add(new DocumentLine(start, end - start) { DelimiterLength = i + 1 - end });
                    start = i + 1;
                }
            }

            newLines.Add(new DocumentLine(start, text.Length - start));
            for (var n = 0; n < newLines.Count; n++)
            {
                newLines[n].LineNumber = n + 1;
                newLines[n].PreviousLine = n > 0 ? newLines[n - 1] : null;
                newLines[n].NextLine = n + 1 < newLines.Count ? newLines[n + 1] : null;
            }
            lines = newLines;

            if (updateDepth > 0)
            {
                changedInUpdate = true;
            }
            else
            {
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        private sealed class UpdateScope : IDisposable
        {
            private TextDocument document;

            public UpdateScope(TextDocument document)
            {
                this.document = document;
            }

            public void Dispose()
            {
                if (document == null)
                {
                    return;
                }

                var d = document;
                document = null;
                if (--d.updateDepth == 0 && d.changedInUpdate)
                {
                    d.changedInUpdate = false;
                    d.Changed?.Invoke(d, EventArgs.Empty);
                }
            }
        }
    }
}
