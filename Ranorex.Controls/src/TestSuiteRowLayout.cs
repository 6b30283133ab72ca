using System;
using System.Collections.Generic;
using System.Drawing;
using Aga.Controls.Tree;
using System.Windows.Forms;
using Ranorex.Core.Testing;

namespace Ranorex.Controls
{
    /// <summary>
    /// Layout with different row heights for test modules, test cases and all other rows.
    /// </summary>
    /// <since>9.2</since>
    public class TestSuiteRowLayout : IRowLayout
    {
        readonly TreeViewAdv _treeView;
        readonly List<Rectangle> _rowCache;
        readonly int testModuleHeight;
        private readonly int testCaseHeight;
        private readonly int testFolderHeight;

        /// <summary>
        /// Initializes a new instance of <see cref="TestSuiteRowLayout"/>.
        /// </summary>
        /// <param name="treeView">Tree view adv object</param>
        /// <param name="testModuleHeight">Height of test module row type.</param>
        /// <param name="testCaseHeight">Height of test case row type.</param>
        /// <param name="testFolderHeight">Height of test folder row type.</param>
        public TestSuiteRowLayout(TreeViewAdv treeView, int testModuleHeight, int testCaseHeight, int testFolderHeight)
        {
            _rowCache = new List<Rectangle>();
            _treeView = treeView;
            PreferredRowHeight = 12;
            this.testModuleHeight = testModuleHeight;
            this.testCaseHeight = testCaseHeight;
            this.testFolderHeight = testFolderHeight;
        }

        /// <summary>
        /// Gets or sets the preferred row height.
        /// </summary>
        public int PreferredRowHeight { get; set; }
        /// <summary>
        /// Gets the page row count.
        /// </summary>
        public int PageRowCount
        {
            get
            {
                if (_treeView.RowCount == 0)
                    return 0;

                int viewportHeight = _treeView.DisplayRectangle.Height - _treeView.ColumnHeaderHeight;
                int sum = 0;
                for (int row = _treeView.RowCount - 1; row >= 0; row--)
                {
                    sum += GetRowHeight(row);
                    if (sum > viewportHeight)
                        return Math.Max(0, (_treeView.RowCount - 1) - row);
                }

                return _treeView.RowCount;
            }
        }
        /// <summary>
        /// Gets the current page size.
        /// </summary>
        public int CurrentPageSize
        {
            get
            {
                if (_treeView.RowCount == 0)
                    return 0;

                int viewportHeight = _treeView.DisplayRectangle.Height - _treeView.ColumnHeaderHeight;
                int sum = 0;
                for (int row = _treeView.FirstVisibleRow; row < _treeView.RowCount; row++)
                {
                    sum += GetRowHeight(row);
                    if (sum > viewportHeight)
                        return Math.Max(0, row - _treeView.FirstVisibleRow);
                }

                return Math.Max(0, _treeView.RowCount - _treeView.FirstVisibleRow);
            }
        }

        /// <summary>
        /// Get the row bounds in the treeview at a specified row no.
        /// </summary>
        /// <param name="rowNo">Row number in the treeview.</param>
        /// <returns>Row bounds for given row number.</returns>
        public Rectangle GetRowBounds(int rowNo)
        {
            if (rowNo >= _rowCache.Count)
            {
                int cacheIndex = _rowCache.Count;
                int y = cacheIndex > 0 ? _rowCache[cacheIndex - 1].Bottom : 0;
                for (int i = cacheIndex; i <= rowNo; i++)
                {
                    int rowHeight = GetRowHeight(i);
                    _rowCache.Add(new Rectangle(0, y, 0, rowHeight));
                    y += rowHeight;
                }

                if (rowNo < _rowCache.Count - 1)
                    return Rectangle.Empty;
            }

            if (rowNo >= 0 && rowNo < _rowCache.Count)
                return _rowCache[rowNo];

            return Rectangle.Empty;
        }

        /// <summary>
        /// Gets row number on a specified point in the treeview.
        /// </summary>
        /// <param name="point">Point on the treeview.</param>
        /// <returns>Row number at the given point in the treeview.</returns>
        public int GetRowAt(Point point)
        {
            int y = point.Y - _treeView.ColumnHeaderHeight;
            int y1 = 0;
            for (int row = _treeView.FirstVisibleRow; row < _treeView.RowCount; row++)
            {
                int height = GetRowHeight(row);
                if (y >= y1 && y < y1 + height)
                    return row;
                y1 += height;
            }
            return -1;
        }
        /// <summary>
        /// Gets the first row for specified row.
        /// </summary>
        /// <param name="lastPageRow">Last page row number.</param>
        /// <returns>First row of the page.</returns>
        public int GetFirstRow(int lastPageRow)
        {
        	int viewport = _treeView.DisplayRectangle.Height - _treeView.ColumnHeaderHeight;
        	int sum = 0;
        	for (int row = lastPageRow; row >= 0; row--)
            {
                sum += GetRowHeight(row);
				if (sum > viewport)
                    return Math.Max(0, row + 1);
            }
        	return 0;
        }
        /// <summary>
        /// Clears the cache.
        /// </summary>
        public void ClearCache()
        {
            _rowCache.Clear();
        }

        private int GetRowHeight(int rowNo)
        {
            if (rowNo < _treeView.RowMap.Count)
            {
                var entry = _treeView.RowMap[rowNo].ToTestSuiteEntry();
                if(entry != null)
                {
                    if (entry.IsModuleOrContainer())
                        return testModuleHeight;
                    if (entry is TestCaseNode)
                        return testCaseHeight;
                }
                return PreferredRowHeight;
            }

            return 0;
        }
    }
}
