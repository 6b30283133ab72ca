// Stand-in of the IDE framework's save failure (ICSharpCode.SharpDevelop, not served): a view content throws it when it
// cannot write its file; the save command shows the message.
using System;

namespace ICSharpCode.SharpDevelop
{
    public class FileSaveFailedException : Exception
    {
        public FileSaveFailedException()
            : base("The file could not be saved.")
        {
        }

        public FileSaveFailedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
