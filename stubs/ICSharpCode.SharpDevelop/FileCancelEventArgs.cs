// Stand-in of the IDE framework's cancellable file event data (ICSharpCode.SharpDevelop, not served).
namespace ICSharpCode.SharpDevelop
{
    public class FileCancelEventArgs : FileEventArgs
    {
        public FileCancelEventArgs(string fileName, bool isDirectory) : base(fileName, isDirectory)
        {
        }

        public bool Cancel { get; set; }

        public bool OperationAlreadyDone { get; set; }
    }
}
