// Stand-in of the IDE host's string parser properties (ICSharpCode.Core, not served): the values that ${Name} tags of
// file templates take (project, file and class names of the file being created).
using System;
using System.Collections.Generic;

namespace ICSharpCode.Core
{
    public static class StringParserPropertyContainer
    {
        public static Dictionary<string, string> FileCreation { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }
}
