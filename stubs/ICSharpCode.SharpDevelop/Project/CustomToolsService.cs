// Stand-in of the IDE framework's custom tools service (ICSharpCode.SharpDevelop, not served): the namespace that
// generated code of a project file gets.
using System.Linq;
using System.Text;

namespace ICSharpCode.SharpDevelop.Project
{
    public static class CustomToolsService
    {
        /// <summary>Makes a namespace of a path-like name (folders become namespace parts; characters that a namespace
        /// cannot hold become '_', a part that starts with a digit gets a leading '_'); null when nothing is left.</summary>
        public static string FixNameSpace(IProject project, string nameSpace)
        {
            if (string.IsNullOrEmpty(nameSpace))
            {
                return project?.RootNamespace;
            }
            var parts = nameSpace.Split('.', '\\', '/').Where(p => p.Trim().Length > 0).Select(p =>
            {
                var part = new StringBuilder();
                foreach (var c in p.Trim())
                {
                    part.Append(char.IsLetterOrDigit(c) || c == '_' ? c : '_');
                }
                return char.IsDigit(part[0]) ? "_" + part : part.ToString();
            }).ToList();
            return parts.Count == 0 ? null : string.Join(".", parts);
        }
    }
}
