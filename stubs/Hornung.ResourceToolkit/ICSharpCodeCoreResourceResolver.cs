// Stand-in of the IDE's resource toolkit add-in (Hornung.ResourceToolkit, not served): finds the resource file (.resx) of the open solution that holds a key.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ICSharpCode.SharpDevelop.Project;

namespace Hornung.ResourceToolkit
{
    public static class ICSharpCodeCoreResourceResolver
    {
        public static ResourceSetReference ResolveICSharpCodeCoreResourceSet(string key, string sourceFileName)
        {
            var solution = ProjectService.OpenSolution;
            if (solution == null || key == null)
                return null;
            foreach (var file in solution.Projects.SelectMany(p => p.Items.OfType<FileProjectItem>()).Select(i => i.FileName)
                         .Where(f => string.Equals(Path.GetExtension(f), ".resx", StringComparison.OrdinalIgnoreCase) && File.Exists(f)))
            {
                if (XDocument.Load(file).Root?.Elements("data").Any(d => (string)d.Attribute("name") == key) == true)
                    return new ResourceSetReference(Path.GetFileNameWithoutExtension(file), file);
            }
            return null;
        }
    }
}
