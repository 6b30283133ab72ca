// Stand-in of the IDE framework's new-file options (ICSharpCode.SharpDevelop.Internal.Templates, not served): the project
// and the name of a file created from a template, handed to the template's actions as their owner.
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Project;

namespace ICSharpCode.SharpDevelop.Internal.Templates
{
    public class FileTemplateOptions
    {
        public FileTemplateOptions(IProject project, FileName fileName)
        {
            Project = project;
            FileName = fileName;
        }

        public IProject Project { get; }

        public FileName FileName { get; }
    }
}
