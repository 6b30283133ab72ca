using System.Windows.Forms;

namespace Ranorex.Controls
{
    /// <summary>
    /// The text box that edits a <see cref="DataGridTextBoxCellEx"/> over several lines.
    /// </summary>
    public class DataGridTextBoxEditControlEx : DataGridViewTextBoxEditingControl
    {
        public DataGridTextBoxEditControlEx()
        {
            Multiline = true;
        }
    }
}
