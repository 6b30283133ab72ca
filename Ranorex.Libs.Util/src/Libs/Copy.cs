/*
 * Copies a set of files into a destination directory and logs failures at debug level instead of
 * throwing them. The list overload wraps its paths through FileAlias.CreateAsIdentity and passes
 * them to the dictionary overload. That overload asks ChangeBasePath for each file's target
 * folder, creates the folder if it is missing, and hands the single copy to TryCopy, which
 * overwrites an existing target.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using NLog;
using Ranorex.Libs.Util;

namespace Ranorex.Libs
{
    internal static class Copy
    {
        public static void CopyFiles(List<string> files, string destination)
        {
            CopyFiles(FileAlias.CreateAsIdentity(files), destination);
        }

        public static void CopyFiles(FileAliasDictionary files, string destination)
        {
            // A null dictionary is treated as nothing to copy rather than as an error.
            if (files == null) return;

            foreach (var file in files.Files)
            {
                var currentDestination = files.ChangeBasePath(file, destination);

                try
                {
                    // Check if directory exists, otherwise create missing directories (and subdirectories)
                    if (destination != string.Empty && !Directory.Exists(currentDestination))
                    {
                        Directory.CreateDirectory(currentDestination);
                    }
                    // The target name comes from DestinationFileName, not from the source path, so
                    // source and target names can differ.
                    var destPath = Path.Combine(currentDestination, file.DestinationFileName.ToString());
                    TryCopy(file.SourcePath.ToString(), destPath);
                }
                catch (Exception e)
                {
                    // Failures in directory creation or path building land here; the loop then
                    // moves on to the next file, so one bad entry does not stop the rest.
                    NLog.Logger logger = LogManager.GetCurrentClassLogger();
                    if (logger != null)
                    {
                        logger.Debug(e, String.Format("Copy {0} to {1} failed.", file, currentDestination));
                    }
                }
            }
        }

        private static bool TryCopy(string source, string target)
        {
            try
            {
                // Comparing resolved full paths skips copying a file onto itself; for example
                // "a.txt" and ".\a.txt" resolve to the same path, so nothing is copied and true is
                // still returned.
                if (Path.GetFullPath(source) != Path.GetFullPath(target))
                {
                    // Passing true overwrites a target file that already exists.
                    File.Copy(source, target, true);
                }
            }
            catch (Exception e)
            {
                NLog.Logger logger = LogManager.GetCurrentClassLogger();
                if (logger != null)
                {
                    logger.Debug(e, String.Format("Copy {0} to {1} failed.", source, target));
                }
                // Copy errors are logged and reported as false rather than rethrown.
                return false;
            }
            return true;
        }
    }
}
