using System.Windows.Forms;

namespace Ranorex.Controls
{
    /// <summary>
    /// A text column of the data grids.
    /// </summary>
    public class DataGridTextBoxColumnEx : DataGridViewTextBoxColumn
    {
        public DataGridTextBoxColumnEx()
        {
            CellTemplate = new DataGridTextBoxCellEx();
        }
    }
}
