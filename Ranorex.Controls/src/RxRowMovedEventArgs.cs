using System;
using System.Windows.Forms;

namespace Ranorex.Controls
{
    /// <summary>
    /// A row of the data grid was moved to the given index.
    /// </summary>
    public class RxRowMovedEventArgs : EventArgs
    {
        public RxRowMovedEventArgs(DataGridViewRow row, int index)
        {
            Row = row;
            Index = index;
        }

        public DataGridViewRow Row { get; }

        public int Index { get; }
    }
}
