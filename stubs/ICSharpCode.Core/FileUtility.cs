// Stand-in of the IDE host's file utility (ICSharpCode.Core, the IDE framework the add-ins plug into; no registry
// serves it). Only the member the integrations call and the event it raises.
using System;

namespace ICSharpCode.Core
{
    public static class FileUtility
    {
        public static event EventHandler<FileNameEventArgs> FileSaved;

        public static void RaiseFileSaved(FileNameEventArgs e)
        {
            FileSaved?.Invoke(null, e);
        }
    }
}
