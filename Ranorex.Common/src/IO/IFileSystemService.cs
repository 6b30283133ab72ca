/*
 * Combines the directory and file services with helpers that take typed paths: sizes as
 * BinarySize, text and stream writes, deletes guarded by an existence check, and pattern
 * expansion.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ranorex.Common.Types;

namespace Ranorex.Common.IO
{
    /// <summary>
    /// Access to the file system: files, directories and combined operations.
    /// </summary>
    public interface IFileSystemService
    {
        IDirectoryService Directory { get; }

        IFileService File { get; }

        AbsoluteDirPath TempPath { get; }

        BinarySize GetDirectorySize(AbsoluteDirPath path);

        bool Delete(AbsoluteDirPath path);

        BinarySize GetFileSize(AbsoluteFilePath path);

        void WriteStream(AbsoluteFilePath path, Stream source);

        void WriteTextFile(AbsoluteFilePath path, string contents);

        void WriteTextFile(AbsoluteFilePath path, string contents, Encoding encoding);

        void EnsureDirectoryExists(AbsoluteDirPath dir);

        string ReadTextFile(AbsoluteFilePath path);

        void DeleteDirectory(AbsoluteDirPath dir, bool recursive);

        /// <summary>
        /// DeleteDirectory returns nothing, while the IfExists variants for directories and for a
        /// folder's files return a bool; DeleteFileIfExists also returns nothing.
        /// </summary>
        bool DeleteDirectoryIfExists(AbsoluteDirPath dir);

        void DeleteFileIfExists(AbsoluteFilePath path);

        bool DeleteAllFilesOfDirIfExists(AbsoluteDirPath folderPath);

        /// <summary>
        /// When only the pattern is passed, ignoreCase is true and dirOnly is false.
        /// </summary>
        IEnumerable<string> ExpandNames(Pattern pattern, bool ignoreCase = true, bool dirOnly = false);
    }
}
