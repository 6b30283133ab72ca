/*
 * String helpers that move a path from one root folder to another, with typed wrappers for file
 * and folder paths. CleanRxBinFiles uses them to map runtime paths onto the output folder.
 */
using System;
using System.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Libs;

namespace Ranorex.MSBuildTasks
{
    internal static class Extensions
    {
        public static string ReplaceStart(this string text, string search, string replace, StringComparison compareMode)
        {
            var position = text.IndexOf(search, compareMode);

            // Replaces only a match at index 0. For example, "C:\A\b" with search "C:\A" and
            // replace "D:\X" gives "D:\X\b". Text with no match, or a match further in, is
            // returned unchanged.
            if (position != 0)
                return text;

            return replace + text.Substring(position + search.Length);
        }

        public static AbsoluteFilePath WithChangedBasePath(this AbsoluteFilePath path, AbsoluteDirPath from,
                                                           AbsoluteDirPath to)
        {
            return WithChangedBasePath(path.Value, from.Value, to.Value).ToAbsoluteFilePath();
        }

        public static AbsoluteDirPath WithChangedBasePath(this AbsoluteDirPath path, AbsoluteDirPath from,
                                                          AbsoluteDirPath to)
        {
            return WithChangedBasePath(path.Value, from.Value, to.Value).ToAbsoluteDirPath();
        }

        private static string WithChangedBasePath(string path, string from, string to)
        {
            // Throws only when `from` appears nowhere in the path, ignoring case. A path that
            // contains `from` but not at its start passes this check and is returned unchanged by
            // ReplaceStart.
            if (path.IndexOf(from, 0, StringComparison.OrdinalIgnoreCase) < 0)
            {
                throw new ArgumentException(string.Format(Properties.Resources.ErrorDoesNotContainBasePath2A, path,
                                                          from));
            }

            return path.ReplaceStart(from, to, StringComparison.OrdinalIgnoreCase);
        }
    }
}
