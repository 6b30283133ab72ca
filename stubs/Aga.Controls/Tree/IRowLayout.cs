// Stands in for the TreeViewAdv library (not served): the heights and places of the tree's rows.
using System.Drawing;

namespace Aga.Controls.Tree
{
    public interface IRowLayout
    {
        int PreferredRowHeight { get; set; }

        int PageRowCount { get; }

        int CurrentPageSize { get; }

        Rectangle GetRowBounds(int rowNo);

        int GetRowAt(Point point);

        int GetFirstRow(int lastPageRow);

        void ClearCache();
    }
}
