/*
 * Keeps a file listed at most once among a solution's solution items. Adding skips a file that is
 * already listed and stores the new entry with a path relative to the solution directory. Removal
 * drops every matching entry. Both match an entry by comparing full absolute paths without regard
 * to case.
 */
using System;
using System.IO;
using System.Linq;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Common.Types;

namespace Ranorex.Addins
{
    /// <summary>
    /// Files in the solution's own folder ("Solution Items"), such as the solution settings and
    /// the license server file.
    /// </summary>
    internal static class SolutionFolderUtil
    {
        public static bool ExistsInSolutionFolder(Solution solution, AbsoluteFilePath file)
        {
            return solution.SolutionItems.Items.Any(i => IsFile(solution, i, file));
        }

        public static void AddToSolutionFolder(Solution solution, AbsoluteFilePath file)
        {
            // A null solution is returned from here, but the other two public methods need a
            // non-null solution.
            if (solution == null || ExistsInSolutionFolder(solution, file))
                return;
            // The item keeps a location relative to the solution directory; IsFile turns it back
            // into an absolute path through GetAbsolutePath before comparing.
            var location = FileUtility.GetRelativePath(solution.Directory, file.Value);
            solution.SolutionItems.Items.Add(new SolutionItem(Path.GetFileName(file.Value), location));
        }

        public static void RemoveFileFromSolutionFolder(Solution solution, AbsoluteFilePath file)
        {
            solution.SolutionItems.Items.RemoveAll(i => IsFile(solution, i, file));
        }

        private static bool IsFile(Solution solution, SolutionItem item, AbsoluteFilePath file)
        {
            // GetFullPath normalises both sides, so "Dir\..\a.txt" and "a.txt" under the same
            // folder compare equal, and "A.TXT" matches "a.txt".
            return string.Equals(Path.GetFullPath(solution.GetAbsolutePath(item)), Path.GetFullPath(file.Value), StringComparison.OrdinalIgnoreCase);
        }
    }
}
