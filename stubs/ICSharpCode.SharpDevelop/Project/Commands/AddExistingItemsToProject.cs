// Stand-in of the IDE framework's add-existing-items command (ICSharpCode.SharpDevelop.Project.Commands, not served): asks the handlers
// before existing files are added to a project.
using System;

namespace ICSharpCode.SharpDevelop.Project.Commands
{
    public static class AddExistingItemsToProject
    {
        public static event EventHandler<FileItemsAddingEventArgs> ExistingFileItemsAdding;
    }
}
