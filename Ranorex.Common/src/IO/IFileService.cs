/*
 * Declares file operations whose overloads follow the static methods of System.IO.File, with the
 * string path replaced by an AbsoluteFilePath. The interface holds no state and needs no order of
 * calls; each member stands alone. Code written against it can be given any implementation,
 * including one that never touches a disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Text;
using Ranorex.Common.Types;

namespace Ranorex.Common.IO
{
    /// <summary>
    /// File operations on <see cref="AbsoluteFilePath"/>s, as <see cref="System.IO.File"/> offers them.
    /// </summary>
    public interface IFileService
    {
        void AppendAllLines(AbsoluteFilePath path, IEnumerable<string> contents);

        void AppendAllText(AbsoluteFilePath path, string contents);

        StreamWriter AppendText(AbsoluteFilePath path);

        void Copy(AbsoluteFilePath source, AbsoluteFilePath destination);

        void Copy(AbsoluteFilePath source, AbsoluteFilePath destination, bool overwrite);

        /// <summary>
        /// Returns Stream where File.Create returns FileStream, so callers see only Stream members
        /// such as Read, Write and Dispose.
        /// </summary>
        Stream Create(AbsoluteFilePath path);

        Stream Create(AbsoluteFilePath path, int bufferSize);

        Stream Create(AbsoluteFilePath path, int bufferSize, FileOptions options);

        /// <summary>
        /// Only this Create overload takes a FileSecurity; the other overloads cannot set access
        /// rules when the file is created.
        /// </summary>
        Stream Create(AbsoluteFilePath path, int bufferSize, FileOptions options, FileSecurity security);

        StreamWriter CreateText(AbsoluteFilePath path);

        void Decrypt(AbsoluteFilePath path);

        void Delete(AbsoluteFilePath path);

        void Encrypt(AbsoluteFilePath path);

        bool Exists(AbsoluteFilePath path);

        FileSecurity GetAccessControl(AbsoluteFilePath path);

        /// <summary>
        /// As with File.GetAccessControl, includeSections limits which parts of the security
        /// descriptor are read.
        /// </summary>
        FileSecurity GetAccessControl(AbsoluteFilePath path, AccessControlSections includeSections);

        FileAttributes GetAttributes(AbsoluteFilePath path);

        DateTime GetCreationTime(AbsoluteFilePath path);

        DateTime GetCreationTimeUtc(AbsoluteFilePath path);

        DateTime GetLastAccessTime(AbsoluteFilePath path);

        DateTime GetLastAccessTimeUtc(AbsoluteFilePath path);

        DateTime GetLastWriteTime(AbsoluteFilePath path);

        DateTime GetLastWriteTimeUtc(AbsoluteFilePath path);

        void Move(AbsoluteFilePath source, AbsoluteFilePath destination);

        /// <summary>
        /// As in File.Open, the overloads add FileAccess and then FileShare, so a caller who wants
        /// a share mode must also pass an access.
        /// </summary>
        Stream Open(AbsoluteFilePath path, FileMode mode);

        Stream Open(AbsoluteFilePath path, FileMode mode, FileAccess access);

        Stream Open(AbsoluteFilePath path, FileMode mode, FileAccess access, FileShare share);

        Stream OpenRead(AbsoluteFilePath path);

        StreamReader OpenText(AbsoluteFilePath path);

        Stream OpenWrite(AbsoluteFilePath path);

        byte[] ReadAllBytes(AbsoluteFilePath path);

        string[] ReadAllLines(AbsoluteFilePath path);

        string[] ReadAllLines(AbsoluteFilePath path, Encoding encoding);

        string ReadAllText(AbsoluteFilePath path);

        string ReadAllText(AbsoluteFilePath path, Encoding encoding);

        /// <summary>
        /// In System.IO.File, ReadLines yields lines as they are enumerated, while ReadAllLines
        /// reads the whole file first; the return types here keep that difference.
        /// </summary>
        IEnumerable<string> ReadLines(AbsoluteFilePath path);

        IEnumerable<string> ReadLines(AbsoluteFilePath path, Encoding encoding);

        /// <summary>
        /// The three paths come in the order source, destination, backup; the overload with a
        /// fourth parameter adds ignoreMetadataErrors, as File.Replace does.
        /// </summary>
        void Replace(AbsoluteFilePath source, AbsoluteFilePath destination, AbsoluteFilePath backup);

        void Replace(AbsoluteFilePath source, AbsoluteFilePath destination, AbsoluteFilePath backup, bool ignoreMetadataErrors);

        void SetAccessControl(AbsoluteFilePath path, FileSecurity security);

        void SetAttributes(AbsoluteFilePath path, FileAttributes attributes);

        void SetCreationTime(AbsoluteFilePath path, DateTime creationTime);

        void SetCreationTimeUtc(AbsoluteFilePath path, DateTime creationTime);

        void SetLastAccessTime(AbsoluteFilePath path, DateTime accessTime);

        void SetLastAccessTimeUtc(AbsoluteFilePath path, DateTime accessTime);

        void SetLastWriteTime(AbsoluteFilePath path, DateTime writeTime);

        void SetLastWriteTimeUtc(AbsoluteFilePath path, DateTime writeTime);

        void WriteAllBytes(AbsoluteFilePath path, byte[] bytes);

        /// <summary>
        /// The four WriteAllLines overloads take the contents as an array or a sequence, with or
        /// without an Encoding, and the Encoding is always last.
        /// </summary>
        void WriteAllLines(AbsoluteFilePath path, string[] contents, Encoding encoding);

        void WriteAllLines(AbsoluteFilePath path, string[] contents);

        void WriteAllLines(AbsoluteFilePath path, IEnumerable<string> contents);

        void WriteAllLines(AbsoluteFilePath path, IEnumerable<string> contents, Encoding encoding);

        void WriteAllText(AbsoluteFilePath path, string contents);

        void WriteAllText(AbsoluteFilePath path, string contents, Encoding encoding);
    }
}
