// Stand-in of the IDE host's string parser (ICSharpCode.Core, the IDE framework the add-ins plug into; no registry
// serves it). Only the member the integrations call: ${res:name} tags become the registered resource text, parsed
// again (the resource name where none is registered); other ${Name} tags take the given tag pairs, then the
// file-creation properties (file templates), unknown ones stay.
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace ICSharpCode.Core
{
    public static class StringParser
    {
        static readonly Regex tag = new Regex(@"\$\{([^}]*)\}");

        public static string Parse(string input)
        {
            return Parse(input, new StringTagPair[0]);
        }

        public static string Parse(string input, params StringTagPair[] args)
        {
            return input == null ? null : tag.Replace(input, m =>
                args.FirstOrDefault(a => string.Equals(a.Tag, m.Groups[1].Value, StringComparison.OrdinalIgnoreCase))?.Value
                ?? Replace(m.Groups[1].Value, m.Value, args));
        }

        static string Replace(string name, string text, StringTagPair[] args)
        {
            if (name.StartsWith("res:"))
            {
                try
                {
                    return Parse(ResourceService.GetString(name.Substring(4)), args);
                }
                catch (ResourceNotFoundException)
                {
                    return name.Substring(4);
                }
            }
            return StringParserPropertyContainer.FileCreation.TryGetValue(name, out string value) ? value : text;
        }
    }
}
