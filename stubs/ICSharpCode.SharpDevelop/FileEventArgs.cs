// Stand-in of the IDE framework's file event data (ICSharpCode.SharpDevelop, not served).
using System;

namespace ICSharpCode.SharpDevelop
{
    public class FileEventArgs : EventArgs
    {
        public FileEventArgs(string fileName, bool isDirectory)
        {
            FileName = fileName;
            IsDirectory = isDirectory;
        }

        public string FileName { get; }

        public bool IsDirectory { get; }
    }
}
