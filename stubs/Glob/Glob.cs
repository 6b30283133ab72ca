// Stand-in for the Glob.cs library (namespace Ganss.IO), which no registry here serves.
// Only ExpandNames, the member the code calls; matching is done by Microsoft.Extensions.FileSystemGlobbing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Extensions.FileSystemGlobbing;

namespace Ganss.IO
{
    public class Glob
    {
        private static readonly char[] Wildcards = { '*', '?', '[', '{' };
        private static readonly char[] Separators = { '\\', '/' };

        /// <summary>
        /// Full paths of the files and directories (only directories with dirOnly) matching the pattern.
        /// The pattern may hold *, ?, ** and character sets; a relative pattern starts in the current directory.
        /// </summary>
        public static IEnumerable<string> ExpandNames(string pattern, bool ignoreCase = true, bool dirOnly = false)
        {
            if (string.IsNullOrEmpty(pattern))
                return Enumerable.Empty<string>();

            var firstWildcard = pattern.IndexOfAny(Wildcards);
            var rootLength = firstWildcard < 0
                ? pattern.LastIndexOfAny(Separators) + 1
                : pattern.LastIndexOfAny(Separators, firstWildcard) + 1;
            var root = Path.GetFullPath(rootLength == 0 ? "." : pattern.Substring(0, rootLength));
            var rest = pattern.Substring(rootLength).Replace('\\', '/');
            if (!Directory.Exists(root))
                return Enumerable.Empty<string>();
            if (rest.Length == 0)
                return new[] { root };

            var matcher = new Matcher(ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
            matcher.AddInclude(rest);
            var entries = dirOnly
                ? Directory.EnumerateDirectories(root, "*", SearchOption.AllDirectories)
                : Directory.EnumerateFileSystemEntries(root, "*", SearchOption.AllDirectories);
            return matcher.Match(root, entries).Files.Select(f => Path.GetFullPath(Path.Combine(root, f.Path))).ToList();
        }
    }
}
