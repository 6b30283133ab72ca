using System.Windows.Forms;

namespace Ranorex.Controls
{
    /// <summary>
    /// The data grid of the data source and variable dialogs.
    /// </summary>
    public class DataGridViewEx : DataGridView
    {
        /// <summary>
        /// Moves the current cell to the right, as the Right key does.
        /// </summary>
        public bool ProcessRightKeyEx(Keys keyData)
        {
            return ProcessRightKey(keyData);
        }

        /// <summary>
        /// Moves the current cell down, as the Down key does.
        /// </summary>
        public bool ProcessDownKeyEx(Keys keyData)
        {
            return ProcessDownKey(keyData);
        }
    }
}
