/*
 * Exposes System.IO.File operations on typed absolute paths: each method unwraps the path to its
 * string Value and forwards it to the matching File call, or to FileInfo for access-control
 * methods, so behavior and exceptions are the framework's. Returned streams, readers and writers
 * are open and owned by the caller, who must dispose them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Text;
using Ranorex.Common.Types;

namespace Ranorex.Common.IO
{
	internal sealed class FileService : IFileService
	{
		public void AppendAllLines(AbsoluteFilePath path, IEnumerable<string> contents)
		{
			// Creates the file if it does not exist and appends each line followed by a line
			// terminator.
			File.AppendAllLines(path.Value, contents);
		}

		public void AppendAllText(AbsoluteFilePath path, string contents)
		{
			File.AppendAllText(path.Value, contents);
		}

		public StreamWriter AppendText(AbsoluteFilePath path)
		{
			return File.AppendText(path.Value);
		}

		public void Copy(AbsoluteFilePath source, AbsoluteFilePath destination)
		{
			// Throws IOException when the destination already exists; use the overload with
			// overwrite set to true to replace it.
			File.Copy(source.Value, destination.Value);
		}

		public void Copy(AbsoluteFilePath source, AbsoluteFilePath destination, bool overwrite)
		{
			File.Copy(source.Value, destination.Value, overwrite);
		}

		public Stream Create(AbsoluteFilePath path)
		{
			return File.Create(path.Value);
		}

		public Stream Create(AbsoluteFilePath path, int bufferSize)
		{
			return File.Create(path.Value, bufferSize);
		}

		public Stream Create(AbsoluteFilePath path, int bufferSize, FileOptions options)
		{
			return File.Create(path.Value, bufferSize, options);
		}

		/// <summary>
		/// The file is opened with FileMode.Create, which truncates an existing file, and
		/// FileShare.None, so no other handle can open it while the returned stream is held.
		/// </summary>
		public Stream Create(AbsoluteFilePath path, int bufferSize, FileOptions options, FileSecurity security)
		{
			// Based on File.CreateFile
			FileStream stream = new FileStream(path.Value, FileMode.Create, FileAccess.ReadWrite, FileShare.None, bufferSize, options);
			// Access rules are applied by path after the file exists; the open stream keeps
			// working under the handle it already has.
			new FileInfo(path.Value).SetAccessControl(security);
			return stream;
		}

		public StreamWriter CreateText(AbsoluteFilePath path)
		{
			return File.CreateText(path.Value);
		}

		public void Decrypt(AbsoluteFilePath path)
		{
			// Decrypt and Encrypt use NTFS file encryption for the current account and throw on
			// file systems without it.
			File.Decrypt(path.Value);
		}

		public void Delete(AbsoluteFilePath path)
		{
			// File.Delete does not throw when the file is missing, but does when the directory is
			// missing or the file is in use.
			File.Delete(path.Value);
		}

		public void Encrypt(AbsoluteFilePath path)
		{
			File.Encrypt(path.Value);
		}

		public bool Exists(AbsoluteFilePath path)
		{
			// Returns false instead of throwing for missing files, invalid paths or denied access.
			return File.Exists(path.Value);
		}

		public FileSecurity GetAccessControl(AbsoluteFilePath path)
		{
			// Based on File.GetAccessControl
			return new FileInfo(path.Value).GetAccessControl();
		}

		public FileSecurity GetAccessControl(AbsoluteFilePath path, AccessControlSections includeSections)
		{
			// Based on File.GetAccessControl
			return new FileInfo(path.Value).GetAccessControl(includeSections);
		}

		public FileAttributes GetAttributes(AbsoluteFilePath path)
		{
			return File.GetAttributes(path.Value);
		}

		public DateTime GetCreationTime(AbsoluteFilePath path)
		{
			// Returns local time; the Utc variants avoid conversion through the machine's time
			// zone.
			return File.GetCreationTime(path.Value);
		}

		public DateTime GetCreationTimeUtc(AbsoluteFilePath path)
		{
			return File.GetCreationTimeUtc(path.Value);
		}

		public DateTime GetLastAccessTime(AbsoluteFilePath path)
		{
			return File.GetLastAccessTime(path.Value);
		}

		public DateTime GetLastAccessTimeUtc(AbsoluteFilePath path)
		{
			return File.GetLastAccessTimeUtc(path.Value);
		}

		public DateTime GetLastWriteTime(AbsoluteFilePath path)
		{
			return File.GetLastWriteTime(path.Value);
		}

		public DateTime GetLastWriteTimeUtc(AbsoluteFilePath path)
		{
			return File.GetLastWriteTimeUtc(path.Value);
		}

		public void Move(AbsoluteFilePath source, AbsoluteFilePath destination)
		{
			File.Move(source.Value, destination.Value);
		}

		public Stream Open(AbsoluteFilePath path, FileMode mode)
		{
			// FileMode decides create, truncate or append behavior; access defaults to read-write,
			// except for Append, which gets write only.
			return File.Open(path.Value, mode);
		}

		public Stream Open(AbsoluteFilePath path, FileMode mode, FileAccess access)
		{
			return File.Open(path.Value, mode, access);
		}

		public Stream Open(AbsoluteFilePath path, FileMode mode, FileAccess access, FileShare share)
		{
			return File.Open(path.Value, mode, access, share);
		}

		public Stream OpenRead(AbsoluteFilePath path)
		{
			return File.OpenRead(path.Value);
		}

		public StreamReader OpenText(AbsoluteFilePath path)
		{
			return File.OpenText(path.Value);
		}

		public Stream OpenWrite(AbsoluteFilePath path)
		{
			// OpenWrite opens or creates without truncating, so bytes past the end of the new
			// content remain in the file.
			return File.OpenWrite(path.Value);
		}

		public byte[] ReadAllBytes(AbsoluteFilePath path)
		{
			return File.ReadAllBytes(path.Value);
		}

		public string[] ReadAllLines(AbsoluteFilePath path)
		{
			// Reads the whole file into memory at once, unlike ReadLines below.
			return File.ReadAllLines(path.Value);
		}

		public string[] ReadAllLines(AbsoluteFilePath path, Encoding encoding)
		{
			return File.ReadAllLines(path.Value, encoding);
		}

		public string ReadAllText(AbsoluteFilePath path)
		{
			return File.ReadAllText(path.Value);
		}

		public string ReadAllText(AbsoluteFilePath path, Encoding encoding)
		{
			return File.ReadAllText(path.Value, encoding);
		}

		public IEnumerable<string> ReadLines(AbsoluteFilePath path)
		{
			// Lazy: the file is opened when enumeration starts and stays open until enumeration
			// ends or the enumerator is disposed.
			return File.ReadLines(path.Value);
		}

		public IEnumerable<string> ReadLines(AbsoluteFilePath path, Encoding encoding)
		{
			return File.ReadLines(path.Value, encoding);
		}

		public void Replace(AbsoluteFilePath source, AbsoluteFilePath destination, AbsoluteFilePath backup)
		{
			// Replaces destination's contents with source's, deletes source, and keeps the old
			// destination at backup.
			File.Replace(source.Value, destination.Value, backup.Value);
		}

		public void Replace(AbsoluteFilePath source, AbsoluteFilePath destination, AbsoluteFilePath backup,
							bool ignoreMetadataErrors)
		{
			File.Replace(source.Value, destination.Value, backup.Value, ignoreMetadataErrors);
		}

		public void SetAccessControl(AbsoluteFilePath path, FileSecurity security)
		{
			new FileInfo(path.Value).SetAccessControl(security);
		}

		public void SetAttributes(AbsoluteFilePath path, FileAttributes attributes)
		{
			File.SetAttributes(path.Value, attributes);
		}

		public void SetCreationTime(AbsoluteFilePath path, DateTime creationTime)
		{
			File.SetCreationTime(path.Value, creationTime);
		}

		public void SetCreationTimeUtc(AbsoluteFilePath path, DateTime creationTime)
		{
			File.SetCreationTimeUtc(path.Value, creationTime);
		}

		public void SetLastAccessTime(AbsoluteFilePath path, DateTime accessTime)
		{
			File.SetLastAccessTime(path.Value, accessTime);
		}

		public void SetLastAccessTimeUtc(AbsoluteFilePath path, DateTime accessTime)
		{
			File.SetLastAccessTimeUtc(path.Value, accessTime);
		}

		public void SetLastWriteTime(AbsoluteFilePath path, DateTime writeTime)
		{
			File.SetLastWriteTime(path.Value, writeTime);
		}

		public void SetLastWriteTimeUtc(AbsoluteFilePath path, DateTime writeTime)
		{
			File.SetLastWriteTimeUtc(path.Value, writeTime);
		}

		/// <summary>
		/// Creates or overwrites the file with exactly the given bytes.
		/// </summary>
		public void WriteAllBytes(AbsoluteFilePath path, byte[] bytes) => File.WriteAllBytes(path.Value, bytes);

		public void WriteAllLines(AbsoluteFilePath path, string[] contents, Encoding encoding)
		{
			File.WriteAllLines(path.Value, contents, encoding);
		}

		public void WriteAllLines(AbsoluteFilePath path, string[] contents)
		{
			// Overwrites any existing file; lines are written as UTF-8 without a byte order mark
			// unless an encoding is given.
			File.WriteAllLines(path.Value, contents);
		}

		public void WriteAllLines(AbsoluteFilePath path, IEnumerable<string> contents)
		{
			File.WriteAllLines(path.Value, contents);
		}

		public void WriteAllLines(AbsoluteFilePath path, IEnumerable<string> contents, Encoding encoding)
		{
			File.WriteAllLines(path.Value, contents, encoding);
		}

		public void WriteAllText(AbsoluteFilePath path, string contents)
		{
			// Creates or truncates the file before writing, so earlier content never survives.
			File.WriteAllText(path.Value, contents);
		}

		public void WriteAllText(AbsoluteFilePath path, string contents, Encoding encoding)
		{
			File.WriteAllText(path.Value, contents, encoding);
		}
	}
}
