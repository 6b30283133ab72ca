// Stand-in of the IDE framework's new-file templates (ICSharpCode.SharpDevelop.Internal.Templates, not served): one file of a template: its
// name, content and the project item properties (the other attributes of its element).
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ICSharpCode.SharpDevelop.Project;

namespace ICSharpCode.SharpDevelop.Internal.Templates
{
    public class FileDescriptionTemplate
    {
        static readonly string[] OwnAttributes = { "name", "language", "buildAction", "copyToOutputDirectory" };

        readonly Dictionary<string, string> properties;

        public FileDescriptionTemplate(XElement element)
        {
            Name = (string)element.Attribute("name") ?? string.Empty;
            Language = (string)element.Attribute("language") ?? string.Empty;
            ItemType = (string)element.Attribute("buildAction") ?? string.Empty;
            CopyToOutputDirectory = (string)element.Attribute("copyToOutputDirectory") ?? string.Empty;
            // The element's text is the whole content here: a src attribute is not loaded as a
            // file, as SharpDevelop does, but ends up among the item properties set as metadata.
            Content = element.Value;
            properties = element.Attributes().Where(a => !OwnAttributes.Contains(a.Name.LocalName)).ToDictionary(a => a.Name.LocalName, a => a.Value);
        }

        public string Name { get; }

        public string Language { get; }

        public string ItemType { get; }

        public string CopyToOutputDirectory { get; }

        public string Content { get; }

        public bool IsDependentFile => properties.ContainsKey("DependentUpon");

        public void SetProjectItemProperties(ProjectItem item)
        {
            foreach (var property in properties)
                item.SetMetadata(property.Key, property.Value);
            if (CopyToOutputDirectory.Length > 0 && item is FileProjectItem file && System.Enum.TryParse(CopyToOutputDirectory, out ICSharpCode.SharpDevelop.Project.CopyToOutputDirectory copy))
                file.CopyToOutputDirectory = copy;
        }
    }
}
