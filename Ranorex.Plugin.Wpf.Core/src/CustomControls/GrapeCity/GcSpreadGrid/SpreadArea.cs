/*
 * Names four spread grid areas with explicit integer values zero through three.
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
