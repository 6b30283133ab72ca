using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Build.Utilities;
using Ranorex.Common.IO;
using Ranorex.Common.Types;
using IO = System.IO;

namespace Ranorex.MSBuildTasks
{
    public abstract class FileSystemTask : Task
    {
        /// <summary>
        /// Important note: This method tries to delete all elements of the given collection - ignoring any errors/exceptions!
        /// We use this behaviour so that an optimal end result is achieved (e.g. that unused files are all deleted)
        /// But it's not necessarily a desirable behaviour for the caller of this method.
        /// The caller should handle all possible exceptions and show a fitting message for these to the user.
        /// </summary>
        /// <param name="dirs">The collection to iterate through.</param>
        protected void TryDeleteFolders(IEnumerable<AbsoluteDirPath> dirs)
        {
            // Sorting and then reversing puts children before their parents, e.g. a\b comes before
            // a, so the non-recursive Delete finds each folder already empty.
            var folders = dirs.ToList();
            folders.Sort();
            folders.Reverse();
            foreach (var folder in folders)
            {
                try
                {
                    if (io.Directory.Exists(folder))
                    {
                        // Passing false for recursive means a folder that still holds files throws
                        // IOException and is kept.
                        io.Directory.Delete(folder, false);
                    }
                }
                catch (IO.IOException e)
                // only catch certain known exception types (e.g. UnauthorizedAccessException)
                // and NOT ALL exceptions!
                {
                    // Only IOException is caught here; other exceptions leave the loop and reach
                    // the caller's ExecuteSafe.
                    Log.LogWarningFromException(e);
                }
            }
        }

        /// <summary>
        /// Important note: This method tries to delete all elements of the given collection - ignoring any errors/exceptions!
        /// We use this behaviour so that an optimal end result is achieved (e.g. that unused files are all deleted)
        /// But it's not necessarily a desirable behaviour for the caller of this method.
        /// The caller should handle all possible exceptions and show a fitting message for these to the user.
        /// </summary>
        /// <param name="files">The collection to iterate through.</param>
        protected void TryDeleteFiles(IEnumerable<AbsoluteFilePath> files)
        {
            // Only IOException is caught per file; any other exception stops the loop for the
            // remaining files.
            foreach (var file in files)
            {
                try
                {
                    if (io.File.Exists(file))
                    {
                        io.File.Delete(file);
                    }
                }
                catch (IO.IOException e)
                // only catch certain known exception types (e.g. UnauthorizedAccessException)
                // and NOT ALL exceptions!
                {
                    Log.LogWarningFromException(e);
                }
            }
        }

        /// <summary>
        /// ToList runs the lazy query inside the try, so failures while enumerating are logged as
        /// warnings rather than thrown.
        /// </summary>
        protected void ExecuteSafe(Func<IEnumerable<AbsoluteDirPath>> dirs, Action<IEnumerable<AbsoluteDirPath>> action,
                                   string warningMessage)
        {
            try
            {
                action(dirs().ToList());
            }
            catch (Exception e)
            {
                Log.LogWarning(warningMessage + ". " + e.Message);
            }
        }

        protected void ExecuteSafe(Func<IEnumerable<AbsoluteFilePath>> files, Action<IEnumerable<AbsoluteFilePath>> action,
                                   string warningMessage)
        {
            try
            {
                action(files().ToList());
            }
            catch (Exception e)
            {
                Log.LogWarning(warningMessage + ". " + e.Message);
            }
        }

        private static readonly IFileSystemService io = new FileSystemService();
    }
}
