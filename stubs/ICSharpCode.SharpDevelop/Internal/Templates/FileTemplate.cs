// Stand-in of the IDE framework's new-file templates (ICSharpCode.SharpDevelop.Internal.Templates, not served): a template file (.xft):
// <Template><Config name=".." defaultname=".." language=".."/><Files><File name="..">content</File>...</Files></Template>.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ICSharpCode.SharpDevelop.Internal.Templates
{
    public class FileTemplate
    {
        public FileTemplate(string fileName)
        {
            FileName = fileName;
            var root = XDocument.Load(fileName).Root;
            var config = root.Element("Config");
            Name = (string)config?.Attribute("name") ?? System.IO.Path.GetFileNameWithoutExtension(fileName);
            DefaultName = (string)config?.Attribute("defaultname") ?? string.Empty;
            LanguageName = (string)config?.Attribute("language") ?? string.Empty;
            Description = (string)root.Element("Description") ?? string.Empty;
            FileDescriptionTemplates = root.Element("Files")?.Elements("File").Select(f => new FileDescriptionTemplate(f)).ToList()
                ?? new List<FileDescriptionTemplate>();
        }

        public string FileName { get; }

        public string Name { get; }

        public string DefaultName { get; }

        public string LanguageName { get; }

        public string Description { get; }

        public List<FileDescriptionTemplate> FileDescriptionTemplates { get; }
    }
}
