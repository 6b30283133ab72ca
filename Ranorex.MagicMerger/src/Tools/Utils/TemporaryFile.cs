using System;
using System.IO;
using Ranorex.Common.IO;
using Ranorex.Common.Types;
using Ranorex.Core;

namespace Ranorex.Tools.Utils
{
    /// <summary>
    /// TempFile provides access to read only copy of arbitrary file
    /// with automated cleanup and collision avoidance. Copied file
    /// is placed in a newly created temporary directory to avoid
    /// possible collisions with other temp files.
    /// </summary>
    internal sealed class TemporaryFile : IDisposable
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        
        private static IFileSystemService fileSystem = BaseServices.FileSystem;

        /// <summary>
        /// Create a copy of a specified file in sandoboxed location for use.
        /// </summary>
        /// <param name="path">The copied file path</param>
        /// <returns>Instance of TempFile, for safe usage</returns>
        public static TemporaryFile CopyOf(AbsoluteFilePath path)
            => CopyOf(path, path.File, FileAttributes.Normal);

        /// <summary>
        /// Create a copy of a specified file in sandoboxed location for use.
        /// </summary>
        /// <param name="path">The copied file path</param>
        /// <returns>Instance of TempFile, for safe usage</returns>
        public static TemporaryFile ReadonlyCopyOf(AbsoluteFilePath path)
            => ReadonlyCopyOf(path, path.File);

        /// <summary>
        /// Create a copy of a specified file in sandboxed location for use.
        /// </summary>
        /// <param name="path">The copied file path</param>
        /// <param name="withName">Custom name for copied file</param>
        /// <returns>Instance of TempFile, for safe usage</returns>
        public static TemporaryFile ReadonlyCopyOf(AbsoluteFilePath path, 
                                                    FileName withName)
            => CopyOf(path, withName, FileAttributes.ReadOnly);

        /// <summary>
        /// Create a copy of a specified file in sandoboxed location for use.
        /// </summary>
        /// <param name="path">The copied file path</param>
        /// <param name="withName">Custom name for copied file</param>
        /// <param name="withAttributtes">Attributes for copied file</param>
        /// <returns>Instance of TempFile, for safe usage</returns>
        public static TemporaryFile CopyOf(AbsoluteFilePath path, 
                                            FileName withName, 
                                            FileAttributes withAttributtes = FileAttributes.Normal)
        {
            // The random directory name keeps copies with the same file name apart, so two copies
            // of one file never overwrite each other.
            var tempFile = TempFileName(withName);

            fileSystem.EnsureDirectoryExists(tempFile.Directory);
            // Copy runs before the attributes are set, because a read-only target could not be
            // written afterwards.
            fileSystem.File.Copy(path, tempFile);

            // Normal is the default a fresh copy already has, so it is skipped and only other
            // attribute values are applied.
            if (withAttributtes != FileAttributes.Normal)
            {
                fileSystem.File.SetAttributes(tempFile, withAttributtes);
            }

            return new TemporaryFile(tempFile);
        }

        /// <summary>
        /// Provides read access to the copied file 
        /// </summary>
        /// <value>Copied file path</value>
        public AbsoluteFilePath Path { get; }

        private TemporaryFile(AbsoluteFilePath path)
        {
            Path = path;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            try
            {
                // The whole random directory is deleted recursively, not just the file, so no
                // empty folder is left in the temp path.
                fileSystem.Directory.Delete(Path.Directory, true);
            }
            catch(Exception e)
            {
                // Cleanup failures, such as a file still held open by an editor, are only logged
                // so that Dispose never throws.
                logger.Warn(e, $"Failed to cleanup temporary file '{Path}'.");
            }
        }

        /// <summary>
        /// Example result: TempPath / (random name such as "abc12def.xyz") / withName.
        /// </summary>
        private static AbsoluteFilePath TempFileName(FileName tempFileName)
            => fileSystem.TempPath / new DirName(System.IO.Path.GetRandomFileName()) / tempFileName;
    }
}
