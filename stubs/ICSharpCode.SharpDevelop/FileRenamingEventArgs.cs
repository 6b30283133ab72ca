// Stand-in of the IDE framework's cancellable file-rename event data (ICSharpCode.SharpDevelop, not served).
namespace ICSharpCode.SharpDevelop
{
    public class FileRenamingEventArgs : FileRenameEventArgs
    {
        public FileRenamingEventArgs(string sourceFile, string targetFile, bool isDirectory)
            : base(sourceFile, targetFile, isDirectory)
        {
        }

        public bool Cancel { get; set; }

        public bool OperationAlreadyDone { get; set; }
    }
}
