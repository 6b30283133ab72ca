// Stand-in of the IDE framework's XML documentation lookup (ICSharpCode.SharpDevelop.Dom, not served): the folders
// searched for an assembly's documentation file.
using System.Collections.Generic;

namespace ICSharpCode.SharpDevelop.Dom
{
    public static class XmlDoc
    {
        public static readonly List<string> XmlDocLookupDirectories = new List<string>();
    }
}
