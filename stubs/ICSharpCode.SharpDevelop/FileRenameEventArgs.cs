// Stand-in of the IDE framework's file-rename event data (ICSharpCode.SharpDevelop, not served).
using System;

namespace ICSharpCode.SharpDevelop
{
    public class FileRenameEventArgs : EventArgs
    {
        public FileRenameEventArgs(string sourceFile, string targetFile, bool isDirectory)
        {
            SourceFile = sourceFile;
            TargetFile = targetFile;
            IsDirectory = isDirectory;
        }

        public string SourceFile { get; }

        public string TargetFile { get; }

        public bool IsDirectory { get; }
    }
}
