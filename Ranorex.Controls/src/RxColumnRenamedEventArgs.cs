using System;

namespace Ranorex.Controls
{
    /// <summary>
    /// A column of the data grid got a new name.
    /// </summary>
    public class RxColumnRenamedEventArgs : EventArgs
    {
        public RxColumnRenamedEventArgs(string oldName, string newName)
        {
            OldName = oldName;
            NewName = newName;
        }

        public string OldName { get; }

        public string NewName { get; }
    }
}
