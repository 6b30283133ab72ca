// Stand-in of the IDE framework's assembly parser service (ICSharpCode.SharpDevelop, not served): the code model of a project's reference:
// the referenced project's content, or the classes of the referenced assembly file (read once, until refreshed).
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Project;

namespace ICSharpCode.SharpDevelop
{
    public static class AssemblyParserService
    {
        static readonly Dictionary<string, ReflectionProjectContent> contents = new Dictionary<string, ReflectionProjectContent>(StringComparer.OrdinalIgnoreCase);

        public static IProjectContent GetProjectContentForReference(ReferenceProjectItem item)
        {
            if (item is ProjectReferenceProjectItem projectReference)
                return projectReference.ReferencedProject == null ? null : ParserService.GetProjectContent(projectReference.ReferencedProject);
            var fileName = item.FileName;
            if (!File.Exists(fileName))
                return null;
            lock (contents)
            {
                if (!contents.TryGetValue(fileName, out var content))
                    contents[fileName] = content = new ReflectionProjectContent(item.Include, fileName);
                return content;
            }
        }

        public static void RefreshProjectContentForReference(ReferenceProjectItem item)
        {
            lock (contents)
                contents.Remove(item.FileName);
        }
    }
}
