using System.IO;
using System.Collections.Generic;
using System.Linq;
using System;
using Ranorex.Common.Types;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    /// <summary>
    /// Static class provides different extensions to remove items from a list that do not exists on the disk.
    /// </summary>
    internal static class FileHandling
    {
        /// <summary>
        /// Removes all file paths from the given list that are not on the disk.
        /// </summary>
        /// <param name="items">The file path items.</param>
        public static void InplaceRemoveFilePathWhereFileDoesNotExist(HashSet<AbsoluteFilePath> items)
        {
            // Mutates the given set; this differs from GetItemsWhereFileDoesNotExist, which leaves
            // it unchanged.
            items.RemoveWhere(x => !File.Exists(x.ToString()));
        }

        /// <summary>
        /// Returns all file paths from the given list that are not on the disk.
        /// </summary>
        /// <param name="items">The file path items.</param>
        /// <returns>Yields all items that do not exist on the disk.</returns>
        public static IEnumerable<AbsoluteFilePath> GetItemsWhereFileDoesNotExist(HashSet<AbsoluteFilePath> items)
        {
            // Lazy: the disk is checked only when the result is enumerated, and it reads the live
            // set.
            return items.Where(x => !File.Exists(x.ToString()));
        }

        /// <summary>
        /// Ensures that all <see cref="AbsoluteFilePath"/> are writable
        /// </summary>
        /// <param name="itemsToUpgrade">The items to make sure they are writable.</param>
        public static void EnsureFilesAreWritable(IEnumerable<AbsoluteFilePath> itemsToUpgrade)
        {
            // Stops at the first file that cannot be made writable; files before it stay changed.
            foreach (var item in itemsToUpgrade)
            {
                EnsureFileIsWritable(item);
            }
        }

        /// <summary>
        /// Ensures that the <see cref="AbsoluteFilePath"/> is writable
        /// </summary>
        /// <param name="absoluteFilePath">The file path to make sure it is writable.</param>
        public static void EnsureFileIsWritable(AbsoluteFilePath absoluteFilePath)
        {
            // First clears the read-only attribute; only if that is not enough does it widen
            // access rights and try once more.
            string fileStr = absoluteFilePath.ToString();
            Ranorex.Libs.FileSystem.TryRemoveReadOnlyAttribute(fileStr);
            if (Ranorex.Libs.FileSystem.IsFileReadOnly(fileStr))
            {
                Ranorex.Libs.FileSystem.GrantAccessToEverybody(fileStr);
                Ranorex.Libs.FileSystem.TryRemoveReadOnlyAttribute(fileStr);
            }

            // Throws instead of returning false, so the caller's per-file handling records the
            // failure.
            if (Ranorex.Libs.FileSystem.IsFileReadOnly(fileStr))
            {
                throw new Exception(string.Format("The file {0} could not be made writable. No changes to any files been made yet. Please ensure the files are writable before trying to upgrade.", fileStr));
            }
        }
    }
}
