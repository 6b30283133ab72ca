// Stand-in of the IDE host's file event arguments (ICSharpCode.Core, the IDE framework the add-ins plug into; no
// registry serves it).
using System;

namespace ICSharpCode.Core
{
    public class FileNameEventArgs : EventArgs
    {
        public FileNameEventArgs(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; }
    }
}
