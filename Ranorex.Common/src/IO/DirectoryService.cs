using System.Collections.Generic;
using System.Linq;
using System.Security.AccessControl;
using System.IO;

using Ranorex.Common.Types;
using Ranorex.Common.Extensions;

namespace Ranorex.Common.IO
{
    /// <summary>
    /// Wrapper for <see cref="System.IO.Directory"/>. 
    /// </summary>
    /// <example>
	/// This sample logs the directory info. 
	/// <code>
	/// void LogInfo(IDirectoryService service, AbsoluteDirPath path) 
	/// {
	///     "Creation time = {0}"
	///         .Format(service.GetCreationTime(path).ToString());
	/// }
	/// </code>
    /// </example>
    internal sealed class DirectoryService : IDirectoryService
    {        
        /// <summary>
        /// See <see cref="System.IO.Directory.CreateDirectory(string)"/>.
        /// </summary>
        public DirectoryInfo CreateDirectory(AbsoluteDirPath path)
        {
            return System.IO.Directory.CreateDirectory(path.Value);
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.CreateDirectory(string, DirectorySecurity)"/>.
        /// </summary>
        public DirectoryInfo CreateDirectory(AbsoluteDirPath path, DirectorySecurity security)
        {
            // The directory is created with the given security applied at creation time.
            var directoryInfo = new DirectoryInfo(path.Value);
            directoryInfo.Create(security);
            return directoryInfo;
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.Delete(string)"/>.
        /// </summary>
        public void Delete(AbsoluteDirPath path)
        {
            System.IO.Directory.Delete(path.Value);
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.Delete(string, bool)"/>
        /// </summary>
        public void Delete(AbsoluteDirPath path, bool recursive)
        {
            System.IO.Directory.Delete(path.Value, recursive);
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.EnumerateDirectories(string)"/>
        /// </summary>
        public IEnumerable<AbsoluteDirPath> EnumerateDirectories(AbsoluteDirPath path)
        {
            return System.IO.Directory.EnumerateDirectories(path.Value).Select(e => AbsoluteDirPath.FromString(e));
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.EnumerateDirectories(string, string)"/>
        /// </summary>
        public IEnumerable<AbsoluteDirPath> EnumerateDirectories(AbsoluteDirPath path, Pattern searchPattern)
        {
            return System.IO.Directory.EnumerateDirectories(path.Value, searchPattern.Value).Select(e => AbsoluteDirPath.FromString(e));
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.EnumerateDirectories(string, string, SearchOption)"/>
        /// </summary>
        public IEnumerable<AbsoluteDirPath> EnumerateDirectories(AbsoluteDirPath path, Pattern searchPattern, SearchOption searchOption)
        {
            return System.IO.Directory.EnumerateDirectories(path.Value, searchPattern.Value, searchOption).Select(e => AbsoluteDirPath.FromString(e));
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.EnumerateFiles(string)"/>
        /// </summary>
        public IEnumerable<AbsoluteFilePath> EnumerateFiles(AbsoluteDirPath path)
        {
            return System.IO.Directory.EnumerateFiles(path.Value).Select(e => AbsoluteFilePath.FromString(e));
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.EnumerateFiles(string, string)"/>
        /// </summary>
        public IEnumerable<AbsoluteFilePath> EnumerateFiles(AbsoluteDirPath path, Pattern searchPattern)
        {
            return System.IO.Directory.EnumerateFiles(path.Value, searchPattern.Value).Select(e => AbsoluteFilePath.FromString(e));
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.EnumerateFiles(string, string, SearchOption)"/>
        /// </summary>
        public IEnumerable<AbsoluteFilePath> EnumerateFiles(AbsoluteDirPath path, Pattern searchPattern,
                                                                   SearchOption searchOption)
        {
            return System.IO.Directory.EnumerateFiles(path.Value, searchPattern.Value, searchOption).Select(e => AbsoluteFilePath.FromString(e));
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.EnumerateFileSystemEntries(string, string)"/>.
        /// </summary>
        public IEnumerable<string> EnumerateFileSystemEntries(AbsoluteDirPath path, Pattern searchPattern)
        {
            return System.IO.Directory.EnumerateFileSystemEntries(path.Value, searchPattern.Value);
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.EnumerateFileSystemEntries(string)"/>.
        /// </summary>
        public IEnumerable<string> EnumerateFileSystemEntries(AbsoluteDirPath path)
        {
            return System.IO.Directory.EnumerateFileSystemEntries(path.Value);
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.EnumerateFileSystemEntries(string, string, SearchOption)"/>.
        /// </summary>
        public IEnumerable<string> EnumerateFileSystemEntries(AbsoluteDirPath path, Pattern searchPattern,
                                                              SearchOption searchOption)
        {
            return System.IO.Directory.EnumerateFileSystemEntries(path.Value, searchPattern.Value, searchOption);
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.Exists(string)"/>
        /// </summary>
        public bool Exists(AbsoluteDirPath path)
        {
            return System.IO.Directory.Exists(path.Value);
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.GetAccessControl(string)"/>
        /// </summary>
        public DirectorySecurity GetAccessControl(AbsoluteDirPath path)
        {
            // Goes through DirectoryInfo because the static Directory.GetAccessControl is not used
            // here.
            return new DirectoryInfo(path.Value).GetAccessControl();
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.GetAccessControl(string, AccessControlSections)"/>
        /// </summary>
        public DirectorySecurity GetAccessControl(AbsoluteDirPath path,
                                                        AccessControlSections includeSections)
        {
            return new DirectoryInfo(path.Value).GetAccessControl(includeSections);
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.GetCreationTime(string)"/>
        /// </summary>
        public System.DateTime GetCreationTime(AbsoluteDirPath path)
        {
            return System.IO.Directory.GetCreationTime(path.Value);
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.GetCreationTimeUtc(string)"/>
        /// </summary>
        public System.DateTime GetCreationTimeUtc(AbsoluteDirPath path)
        {
            return System.IO.Directory.GetCreationTimeUtc(path.Value);
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.GetCurrentDirectory()"/>.
        /// </summary>
        public AbsoluteDirPath GetCurrentDirectory()
        {
            var currentDir = System.IO.Directory.GetCurrentDirectory();
            return currentDir.ToAbsoluteDirPath();
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.GetDirectories(string)"/>.
        /// </summary>
        public AbsoluteDirPath[] GetDirectories(AbsoluteDirPath path)
        {
            return System.IO.Directory.GetDirectories(path.Value).Select(e => AbsoluteDirPath.FromString(e)).ToArray();
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.GetDirectories(string, string)"/>.
        /// </summary>
        public AbsoluteDirPath[] GetDirectories(AbsoluteDirPath path, Pattern searchPattern)
        {
            return System.IO.Directory.GetDirectories(path.Value, searchPattern.Value).Select(e => AbsoluteDirPath.FromString(e)).ToArray();
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.GetDirectories(string, string, SearchOption)"/>
        /// </summary>
        public AbsoluteDirPath[] GetDirectories(AbsoluteDirPath path, Pattern searchPattern,
                                                     SearchOption searchOptions)
        {
            return System.IO.Directory.GetDirectories(path.Value, searchPattern.Value, searchOptions).Select(e => AbsoluteDirPath.FromString(e)).ToArray();
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.GetDirectoryRoot(string)"/>.
        /// </summary>
        public PathRoot GetDirectoryRoot(AbsoluteDirPath path)
        {            
            // Read from the path itself; the file system is not touched, so the directory need not
            // exist.
            return path.Root;
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.GetFiles(string)"/>.
        /// </summary>
        public AbsoluteFilePath[] GetFiles(AbsoluteDirPath path)
        {
            return System.IO.Directory.GetFiles(path.Value).Select(e => AbsoluteFilePath.FromString(e)).ToArray();
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.GetFiles(string, string)"/>
        /// </summary>
        public AbsoluteFilePath[] GetFiles(AbsoluteDirPath path, Pattern searchPattern)
        {
            return System.IO.Directory.GetFiles(path.Value, searchPattern.Value).Select(e => AbsoluteFilePath.FromString(e)).ToArray();
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.GetFiles(string, string, SearchOption)"/>.
        /// </summary>
        public AbsoluteFilePath[] GetFiles(AbsoluteDirPath path, Pattern searchPattern,
                                            SearchOption searchOption)
        {
            return System.IO.Directory.GetFiles(path.Value, searchPattern.Value, searchOption).Select(e => AbsoluteFilePath.FromString(e)).ToArray();
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.GetFileSystemEntries(string)"/>.
        /// </summary> 
        public string[] GetFileSystemEntries(AbsoluteDirPath path)
        {
            return System.IO.Directory.GetFileSystemEntries(path.Value);
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.GetFileSystemEntries(string, string)"/>.
        /// </summary>
        public string[] GetFileSystemEntries(AbsoluteDirPath path, Pattern searchPattern)
        {
            return System.IO.Directory.GetFileSystemEntries(path.Value, searchPattern.Value);
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.GetFileSystemEntries(string, string, SearchOption)"/>
        /// </summary>
        public string[] GetFileSystemEntries(AbsoluteDirPath path, Pattern searchPattern,
                                                    SearchOption searchOptions)
        {
            return System.IO.Directory.GetFileSystemEntries(path.Value, searchPattern.Value, searchOptions);
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.GetLastAccessTime(string)"/>
        /// </summary>
        public System.DateTime GetLastAccessTime(AbsoluteDirPath path)
        {
            return System.IO.Directory.GetLastAccessTime(path.Value);
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.GetLastAccessTimeUtc(string)"/>
        /// </summary>
        public System.DateTime GetLastAccessTimeUtc(AbsoluteDirPath path)
        {
            return System.IO.Directory.GetLastAccessTimeUtc(path.Value);
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.GetLastWriteTime(string)"/>
        /// </summary>
        public System.DateTime GetLastWriteTime(AbsoluteDirPath path)
        {
            return System.IO.Directory.GetLastWriteTime(path.Value);
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.GetLastWriteTimeUtc(string)"/>
        /// </summary>
        public System.DateTime GetLastWriteTimeUtc(AbsoluteDirPath path)
        {
            return System.IO.Directory.GetLastWriteTimeUtc(path.Value);
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.GetLogicalDrives()"/>
        /// </summary>
        public PathRoot[] GetLogicalDrives()
        {
            return System.IO.Directory.GetLogicalDrives().Select(e => PathRoot.FromString(e)).ToArray();
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.GetParent(string)"/>
        /// </summary>
        public DirectoryInfo GetParent(AbsoluteDirPath path)
        {
            // Null when the path is already a root.
            return new DirectoryInfo(path.Value).Parent;
        }

        /// <summary>        
        /// See <see cref="System.IO.Directory.Move(string, string)"/>
        /// </summary>
        public void Move(AbsoluteDirPath source, AbsoluteDirPath destination)
        {
            System.IO.Directory.Move(source.Value, destination.Value);
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.SetAccessControl(string, DirectorySecurity)"/>
        /// </summary>
        public void SetAccessControl(AbsoluteDirPath path, DirectorySecurity security)
        {
            // Goes through DirectoryInfo, same as the access-control getters.
            new DirectoryInfo(path.Value).SetAccessControl(security);
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.SetCreationTime(string, DateTime)"/>
        /// </summary>
        public void SetCreationTime(AbsoluteDirPath path, System.DateTime creationTime)
        {
            System.IO.Directory.SetCreationTime(path.Value, creationTime);
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.SetCreationTimeUtc(string, DateTime)"/>
        /// </summary>
        public void SetCreationTimeUtc(AbsoluteDirPath path, System.DateTime creationTime)
        {
            System.IO.Directory.SetCreationTimeUtc(path.Value, creationTime);
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.SetCurrentDirectory(string)"/>
        /// </summary>
        public void SetCurrentDirectory(AbsoluteDirPath path)
        {
            System.IO.Directory.SetCurrentDirectory(path.Value);
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.SetLastAccessTime(string, DateTime)"/>
        /// </summary>
        public void SetLastAccessTime(AbsoluteDirPath path, System.DateTime lastAccessTime)
        {
            System.IO.Directory.SetLastAccessTime(path.Value, lastAccessTime);
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.SetLastAccessTimeUtc(string, DateTime)"/>
        /// </summary>
        public void SetLastAccessTimeUtc(AbsoluteDirPath path, System.DateTime lastAccessTime)
        {
            System.IO.Directory.SetLastAccessTimeUtc(path.Value, lastAccessTime);
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.SetLastWriteTime(string, DateTime)"/>
        /// </summary>
        public void SetLastWriteTime(AbsoluteDirPath path, System.DateTime lastWriteTime)
        {
            System.IO.Directory.SetLastWriteTime(path.Value, lastWriteTime);
        }

        /// <summary>
        /// See <see cref="System.IO.Directory.SetLastWriteTimeUtc(string, DateTime)"/>
        /// </summary>
        public void SetLastWriteTimeUtc(AbsoluteDirPath path, System.DateTime lastWriteTime)
        {
            System.IO.Directory.SetLastWriteTimeUtc(path.Value, lastWriteTime);
        }
    }
}
