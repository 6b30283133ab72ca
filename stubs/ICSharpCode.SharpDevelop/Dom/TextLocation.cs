// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): a line and column (1-based).
namespace ICSharpCode.SharpDevelop.Dom
{
    public struct TextLocation
    {
        public TextLocation(int line, int column)
        {
            Line = line;
            Column = column;
        }

        public int Line { get; }

        public int Column { get; }

        public override string ToString() => $"(Line {Line} Col {Column})";
    }
}
