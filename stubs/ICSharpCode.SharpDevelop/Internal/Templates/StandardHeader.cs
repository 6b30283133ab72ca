// Stand-in of the IDE framework's standard file headers (ICSharpCode.SharpDevelop.Internal.Templates, not served): the
// ${StandardHeader.C#} and ${StandardHeader.VBNET} texts that templates put at the top of a new file.
using System;
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop.Internal.Templates
{
    public static class StandardHeader
    {
        public static void SetHeaders()
        {
            var created = "Created by " + Environment.UserName + " on " + DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            StringParserPropertyContainer.FileCreation["StandardHeader.C#"] = "// " + created;
            StringParserPropertyContainer.FileCreation["StandardHeader.VBNET"] = "' " + created;
        }
    }
}
