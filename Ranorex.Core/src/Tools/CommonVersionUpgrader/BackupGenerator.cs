using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Types;
using Ranorex.Libs;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    /// <summary>
    /// This class copies all items pass into the function <see cref="CreateBackup"/> into a zip file.
    /// </summary>
    internal sealed class BackupGenerator
    {
        /// <summary>
        /// Creates a backup/zip file from the given items and saves it as the given zip file.
        /// </summary>
        public static void CreateBackup(IEnumerable<AbsoluteFilePath> allItems, AbsoluteFilePath zipFileName)
        {
            // Paths are given to the zip library as plain strings; which files go in is decided by
            // the caller.
            Zip.ZipFiles(allItems.Select(t => t.ToString()).ToList(), zipFileName.ToString());
        }
    }
}
