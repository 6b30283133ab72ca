// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): a line and column (1-based) in a file.
namespace ICSharpCode.NRefactory
{
    public struct Location : System.IComparable<Location>
    {
        public static readonly Location Empty = new Location(0, 0);

        public Location(int column, int line)
        {
            Column = column;
            Line = line;
        }

        public int Line { get; set; }

        public int Column { get; set; }

        public bool IsEmpty => Line <= 0;

        /// <summary>Orders by line, then column.</summary>
        public int CompareTo(Location other) => Line != other.Line ? Line.CompareTo(other.Line) : Column.CompareTo(other.Column);

        public static bool operator <=(Location a, Location b) => a.CompareTo(b) <= 0;

        public static bool operator >=(Location a, Location b) => a.CompareTo(b) >= 0;

        public override string ToString() => $"(Line {Line}, Col {Column})";
    }
}
