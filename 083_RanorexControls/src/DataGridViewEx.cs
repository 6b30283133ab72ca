using System.Windows.Forms;

namespace Ranorex.Controls
{
    /// <summary>
    /// The data grid of the data source and variable dialogs.
    /// </summary>
    public class DataGridViewEx : DataGridView
    {
    }
}
