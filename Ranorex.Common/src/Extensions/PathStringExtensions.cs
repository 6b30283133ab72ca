using System.Collections.Generic;

namespace Ranorex.Common.Extensions
{
    /// <summary>
    /// String helpers for path texts.
    /// </summary>
    internal static class PathStringExtensions
    {
        /// <summary>
        /// Removes "." parts and resolves ".." against the part before it. A leading "." and leading
        /// ".." parts stay, so ".\a\..\b\" gives ".\b\" and "..\..\a" stays as it is.
        /// </summary>
        internal static string MakeCanonical(this string path)
        {
            var parts = new List<string>();
            foreach (var part in path.Split(PathChars.DirSepChar))
            {
                var last = parts.Count > 0 ? parts[parts.Count - 1] : null;
                if (part == ".")
                {
                    if (last == null)
                        parts.Add(part);
                }
                else if (part == ".." && last == ".")
                    parts[parts.Count - 1] = part;
                else if (part == ".." && last != null && last != ".." && last.Length > 0 && !last.EndsWith(":"))
                    parts.RemoveAt(parts.Count - 1);
                else
                    parts.Add(part);
            }
            return string.Join(PathChars.DirSepString, parts);
        }
    }
}
