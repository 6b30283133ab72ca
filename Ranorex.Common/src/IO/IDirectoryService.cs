/*
 * Declares directory operations that take and return typed paths (AbsoluteDirPath,
 * AbsoluteFilePath, PathRoot) and Pattern instead of raw strings, so callers can depend on this
 * interface rather than on the static Directory class. Most operations come in overload groups
 * that add a search pattern or search option step by step.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using Ranorex.Common.Types;

namespace Ranorex.Common.IO
{
    /// <summary>
    /// Directory operations on <see cref="AbsoluteDirPath"/>s, as <see cref="System.IO.Directory"/> offers them.
    /// </summary>
    public interface IDirectoryService
    {
        DirectoryInfo CreateDirectory(AbsoluteDirPath path);

        /// <summary>
        /// Passes access-control settings at creation time instead of setting them afterwards with
        /// SetAccessControl.
        /// </summary>
        DirectoryInfo CreateDirectory(AbsoluteDirPath path, DirectorySecurity security);

        void Delete(AbsoluteDirPath path);

        /// <summary>
        /// The recursive flag says whether contents below the directory are removed too.
        /// </summary>
        void Delete(AbsoluteDirPath path, bool recursive);

        IEnumerable<AbsoluteDirPath> EnumerateDirectories(AbsoluteDirPath path);

        IEnumerable<AbsoluteDirPath> EnumerateDirectories(AbsoluteDirPath path, Pattern searchPattern);

        /// <summary>
        /// The SearchOption decides between searching only the given directory and searching all
        /// its subdirectories.
        /// </summary>
        IEnumerable<AbsoluteDirPath> EnumerateDirectories(AbsoluteDirPath path, Pattern searchPattern, SearchOption searchOption);

        IEnumerable<AbsoluteFilePath> EnumerateFiles(AbsoluteDirPath path);

        IEnumerable<AbsoluteFilePath> EnumerateFiles(AbsoluteDirPath path, Pattern searchPattern);

        IEnumerable<AbsoluteFilePath> EnumerateFiles(AbsoluteDirPath path, Pattern searchPattern, SearchOption searchOption);

        /// <summary>
        /// Entries come back as strings because a result may be a file or a directory, which
        /// neither typed path covers. The pattern-only overload is listed before the path-only one
        /// here.
        /// </summary>
        IEnumerable<string> EnumerateFileSystemEntries(AbsoluteDirPath path, Pattern searchPattern);

        IEnumerable<string> EnumerateFileSystemEntries(AbsoluteDirPath path);

        IEnumerable<string> EnumerateFileSystemEntries(AbsoluteDirPath path, Pattern searchPattern, SearchOption searchOption);

        bool Exists(AbsoluteDirPath path);

        DirectorySecurity GetAccessControl(AbsoluteDirPath path);

        DirectorySecurity GetAccessControl(AbsoluteDirPath path, AccessControlSections includeSections);

        /// <summary>
        /// Each time getter and setter comes in a local-time form and a form ending in Utc.
        /// </summary>
        System.DateTime GetCreationTime(AbsoluteDirPath path);

        System.DateTime GetCreationTimeUtc(AbsoluteDirPath path);

        AbsoluteDirPath GetCurrentDirectory();

        AbsoluteDirPath[] GetDirectories(AbsoluteDirPath path);

        AbsoluteDirPath[] GetDirectories(AbsoluteDirPath path, Pattern searchPattern);

        AbsoluteDirPath[] GetDirectories(AbsoluteDirPath path, Pattern searchPattern, SearchOption searchOptions);

        /// <summary>
        /// Returns the root as a PathRoot, which is the same type GetLogicalDrives returns.
        /// </summary>
        PathRoot GetDirectoryRoot(AbsoluteDirPath path);

        AbsoluteFilePath[] GetFiles(AbsoluteDirPath path);

        AbsoluteFilePath[] GetFiles(AbsoluteDirPath path, Pattern searchPattern);

        AbsoluteFilePath[] GetFiles(AbsoluteDirPath path, Pattern searchPattern, SearchOption searchOption);

        string[] GetFileSystemEntries(AbsoluteDirPath path);

        string[] GetFileSystemEntries(AbsoluteDirPath path, Pattern searchPattern);

        string[] GetFileSystemEntries(AbsoluteDirPath path, Pattern searchPattern, SearchOption searchOptions);

        System.DateTime GetLastAccessTime(AbsoluteDirPath path);

        System.DateTime GetLastAccessTimeUtc(AbsoluteDirPath path);

        System.DateTime GetLastWriteTime(AbsoluteDirPath path);

        System.DateTime GetLastWriteTimeUtc(AbsoluteDirPath path);

        PathRoot[] GetLogicalDrives();

        /// <summary>
        /// Returns a DirectoryInfo, unlike the other directory results, which are typed paths.
        /// </summary>
        DirectoryInfo GetParent(AbsoluteDirPath path);

        /// <summary>
        /// Both ends of the move are directory paths.
        /// </summary>
        void Move(AbsoluteDirPath source, AbsoluteDirPath destination);

        void SetAccessControl(AbsoluteDirPath path, DirectorySecurity security);

        void SetCreationTime(AbsoluteDirPath path, System.DateTime creationTime);

        void SetCreationTimeUtc(AbsoluteDirPath path, System.DateTime creationTime);

        void SetCurrentDirectory(AbsoluteDirPath path);

        void SetLastAccessTime(AbsoluteDirPath path, System.DateTime lastAccessTime);

        void SetLastAccessTimeUtc(AbsoluteDirPath path, System.DateTime lastAccessTime);

        void SetLastWriteTime(AbsoluteDirPath path, System.DateTime lastWriteTime);

        void SetLastWriteTimeUtc(AbsoluteDirPath path, System.DateTime lastWriteTime);
    }
}
