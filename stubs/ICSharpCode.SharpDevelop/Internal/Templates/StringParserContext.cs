// Stand-in of the IDE framework's string parser scope (ICSharpCode.SharpDevelop.Internal.Templates, not served): the
// file-creation properties that a template run sets are put back as they were when the scope ends.
using System;
using System.Collections.Generic;
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop.Internal.Templates
{
    public sealed class StringParserContext : IDisposable
    {
        readonly Dictionary<string, string> saved;

        StringParserContext()
        {
            saved = new Dictionary<string, string>(StringParserPropertyContainer.FileCreation, StringComparer.OrdinalIgnoreCase);
        }

        public static StringParserContext Begin()
        {
            return new StringParserContext();
        }

        public void Dispose()
        {
            StringParserPropertyContainer.FileCreation.Clear();
            foreach (var property in saved)
            {
                StringParserPropertyContainer.FileCreation[property.Key] = property.Value;
            }
        }
    }
}
