/*
 * Holds four mutable row and column integers for a range, and the all-zero value serves as Empty.
 * IsValid accepts the empty value or any value whose four fields are all non-zero. For example,
 * (2, 3, 4, 5) is valid while (1, 1, 0, 5) is not.
 */
namespace Ranorex.Plugin {

    /// <summary>
    /// Row and column bounds of an Excel range.
    /// </summary>
    internal struct RangeBounds {
        private int startRow;
        private int startColumn;
        private int endRow;
        private int endColumn;

        /// <summary>
        /// The third and fourth arguments are stored unchanged as EndRow and EndColumn.
        /// </summary>
        internal RangeBounds(int startRow, int startColumn, int rowCount, int columnCount) {
            this.startRow = startRow;
            this.startColumn = startColumn;
            this.endRow = rowCount;
            this.endColumn = columnCount;
        }

        public int StartRow {
            get { return startRow; }
            set { startRow = value; }
        }

        public int StartColumn {
            get { return startColumn; }
            set { startColumn = value; }
        }

        public int EndRow {
            get { return endRow; }
            set { endRow = value; }
        }

        public int EndColumn {
            get { return endColumn; }
            set { endColumn = value; }
        }

        /// <summary>
        /// Returns a fresh default struct with all four fields zero, which is exactly what IsEmpty
        /// tests for.
        /// </summary>
        internal static RangeBounds Empty {
            get { return new RangeBounds(); }
        }

        internal bool IsEmpty {
            get {
                return startRow == 0 && startColumn == 0 && endRow == 0 && endColumn == 0;
            }
        }

        internal bool IsValid {
            get {
                if (IsEmpty)
                    return true;
                // Negative values pass this check; outside the all-zero case, only a zero in any
                // field makes the bounds invalid.
                return startRow != 0 && startColumn != 0 && endRow != 0 && endColumn != 0;
            }
        }
    }
}
