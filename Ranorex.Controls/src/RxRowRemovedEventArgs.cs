using System;
using System.Windows.Forms;

namespace Ranorex.Controls
{
    /// <summary>
    /// A row of the data grid was removed from the given index.
    /// </summary>
    public class RxRowRemovedEventArgs : EventArgs
    {
        public RxRowRemovedEventArgs(DataGridViewRow row, int index)
        {
            Row = row;
            Index = index;
        }

        public DataGridViewRow Row { get; }

        public int Index { get; }
    }
}
