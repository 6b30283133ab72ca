// Stand-in of the IDE framework's file creation service (ICSharpCode.SharpDevelop.Project.Commands, not served): asks the handlers before
// files made from a template are added to a project.
using System;

namespace ICSharpCode.SharpDevelop.Project.Commands
{
    public static class FileCreateService
    {
        public static event EventHandler<FileItemsAddingEventArgs> NewFileItemAdding;
    }
}
