// Stand-in for AvalonEdit's TextViewPosition (AvalonEdit is not served): a line and column (1-based) in the text view.
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit
{
    public struct TextViewPosition
    {
        public TextViewPosition(int line, int column)
        {
            Line = line;
            Column = column;
        }

        public TextViewPosition(TextLocation location) : this(location.Line, location.Column)
        {
        }

        public int Line { get; set; }

        public int Column { get; set; }
    }
}
