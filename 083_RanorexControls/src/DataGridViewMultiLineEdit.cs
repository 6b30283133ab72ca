namespace Ranorex.Controls
{
    /// <summary>
    /// A data grid whose cells are edited over several lines.
    /// </summary>
    public class DataGridViewMultiLineEdit : DataGridViewEx
    {
    }
}
