// Stand-in for AvalonEdit's TextDocument (AvalonEdit is not served): text with its line table;
// Changed is raised after each change, or once when the outermost RunUpdate scope ends.
using System;
using System.Collections.Generic;
using System.Text;

namespace ICSharpCode.AvalonEdit.Document
{
    public sealed class TextDocument
    {
        private readonly StringBuilder text = new StringBuilder();
        private List<DocumentLine> lines = new List<DocumentLine> { new DocumentLine(0, 0) };
        private int updateDepth;
        private bool changedInUpdate;

        public event EventHandler Changed;

        public UndoStack UndoStack { get; } = new UndoStack();

        public string Text => text.ToString();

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
            return lines[line - 1].Offset + column - 1;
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
                if (text[i] == '\n')
                {
                    var end = i > start && text[i - 1] == '\r' ? i - 1 : i;
                    newLines.Add(new DocumentLine(start, end - start));
                    start = i + 1;
                }
            }

            newLines.Add(new DocumentLine(start, text.Length - start));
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
