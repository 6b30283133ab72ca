// Stand-in of the IDE framework's new-file templates (ICSharpCode.SharpDevelop.Internal.Templates, not served): a template file (.xft):
// <Template><Config name=".." defaultname=".." language=".."/><References><Reference include=".."/>...</References>
// <Files><File name="..">content</File>...</Files><Actions><RunCommand path=".."/>...</Actions></Template>; the actions are
// the add-in tree's commands of that path, run with the created file's options as their owner.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Project;

namespace ICSharpCode.SharpDevelop.Internal.Templates
{
    public class FileTemplate
    {
        readonly List<string> actionPaths;

        public FileTemplate(string fileName)
        {
            FileName = fileName;
            var root = XDocument.Load(fileName).Root;
            var config = root.Element("Config");
            // Of Config only name, defaultname and language are read here, whereas SharpDevelop's
            // file template also takes its category and icon from it.
            Name = (string)config?.Attribute("name") ?? System.IO.Path.GetFileNameWithoutExtension(fileName);
            DefaultName = (string)config?.Attribute("defaultname") ?? string.Empty;
            LanguageName = (string)config?.Attribute("language") ?? string.Empty;
            Description = (string)root.Element("Description") ?? string.Empty;
            FileDescriptionTemplates = root.Element("Files")?.Elements("File").Select(f => new FileDescriptionTemplate(f)).ToList()
                ?? new List<FileDescriptionTemplate>();
            RequiredAssemblyReferences = root.Element("References")?.Elements("Reference")
                .Select(r => new ReferenceProjectItem(null, (string)r.Attribute("include"))).ToList()
                ?? new List<ReferenceProjectItem>();
            actionPaths = root.Element("Actions")?.Elements("RunCommand").Select(a => (string)a.Attribute("path")).ToList()
                ?? new List<string>();
        }

        public string FileName { get; }

        public string Name { get; }

        public string DefaultName { get; }

        public string LanguageName { get; }

        public string Description { get; }

        public List<FileDescriptionTemplate> FileDescriptionTemplates { get; }

        public List<ReferenceProjectItem> RequiredAssemblyReferences { get; }

        public void RunActions(FileTemplateOptions options)
        {
            foreach (var path in actionPaths)
            {
                foreach (var command in AddInTree.BuildItems<ICommand>(path, options))
                {
                    command.Run();
                }
            }
        }
    }
}
