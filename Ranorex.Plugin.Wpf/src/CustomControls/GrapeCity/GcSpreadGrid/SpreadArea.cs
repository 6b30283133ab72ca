/*
 * Names the regions of a spread grid; GetCellRectangle always queries Cells.
 */
namespace Ranorex.Plugin.CustomControls.GrapeCity.GcSpreadGrid
{
    public enum SpreadArea
    {
        RowHeader = 0,
        ColumnHeader = 1,
        CornerHeader = 2,
        Cells = 3
    }
}
