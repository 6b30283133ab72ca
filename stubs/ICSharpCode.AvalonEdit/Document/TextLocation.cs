// Stand-in for AvalonEdit's TextLocation (AvalonEdit is not served): a line and column (1-based) in a document.
namespace ICSharpCode.AvalonEdit.Document
{
    public struct TextLocation : System.IComparable<TextLocation>
    {
        public TextLocation(int line, int column)
        {
            Line = line;
            Column = column;
        }

        public int Line { get; }

        public int Column { get; }

        /// <summary>Orders by line, then column.</summary>
        public int CompareTo(TextLocation other) => Line != other.Line ? Line.CompareTo(other.Line) : Column.CompareTo(other.Column);

        public override string ToString() => $"(Line {Line} Col {Column})";
    }
}
