// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): a region of a file from its begin line and column to its end line and column (1-based; empty when not known).
namespace ICSharpCode.SharpDevelop.Dom
{
    public struct DomRegion
    {
        public static readonly DomRegion Empty = new DomRegion(-1, -1);

        public DomRegion(int beginLine, int beginColumn, int endLine, int endColumn)
        {
            BeginLine = beginLine;
            BeginColumn = beginColumn;
            EndLine = endLine;
            EndColumn = endColumn;
        }

        public DomRegion(int beginLine, int beginColumn) : this(beginLine, beginColumn, -1, -1)
        {
        }

        public int BeginLine { get; }

        public int BeginColumn { get; }

        public int EndLine { get; }

        public int EndColumn { get; }

        public bool IsEmpty => BeginLine <= 0;

        public bool IsInside(int row, int column)
        {
            if (IsEmpty)
                return false;
            return row >= BeginLine && (row <= EndLine || EndLine == -1)
                && (row != BeginLine || column >= BeginColumn)
                && (row != EndLine || column <= EndColumn);
        }

        public override string ToString() => $"[({BeginLine},{BeginColumn})-({EndLine},{EndColumn})]";
    }
}
