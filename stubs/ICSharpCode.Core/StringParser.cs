// Stand-in of the IDE host's string parser (ICSharpCode.Core, the IDE framework the add-ins plug into; no registry
// serves it). Only the member the integrations call: ${res:name} tags become the resource name, as this host loads
// no resources.
using System.Text.RegularExpressions;

namespace ICSharpCode.Core
{
    public static class StringParser
    {
        static readonly Regex resourceTag = new Regex(@"\$\{res:([^}]*)\}");

        public static string Parse(string input)
        {
            return input == null ? null : resourceTag.Replace(input, m => m.Groups[1].Value);
        }
    }
}
