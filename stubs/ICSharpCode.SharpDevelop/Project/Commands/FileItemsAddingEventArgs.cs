// Stand-in of the IDE framework's file items adding event data (ICSharpCode.SharpDevelop.Project.Commands, not served): files about to be
// added to a project, new from a template or existing ones; a handler may cancel.
using System.Collections.Generic;
using System.ComponentModel;

namespace ICSharpCode.SharpDevelop.Project.Commands
{
    public class FileItemsAddingEventArgs : CancelEventArgs
    {
        public FileItemsAddingEventArgs(IProject project, IList<string> fileNames, string templateExtension)
        {
            Project = project;
            FileNames = fileNames;
            TemplateExtension = templateExtension;
        }

        public IProject Project { get; }

        public IList<string> FileNames { get; }

        public string TemplateExtension { get; }
    }
}
