using System;
using System.Windows.Forms;

namespace Ranorex.Controls
{
    /// <summary>
    /// A text cell of the data grids, edited in a <see cref="DataGridTextBoxEditControlEx"/>.
    /// </summary>
    public class DataGridTextBoxCellEx : DataGridViewTextBoxCell
    {
        public override Type EditType
        {
            get { return typeof(DataGridTextBoxEditControlEx); }
        }
    }
}
