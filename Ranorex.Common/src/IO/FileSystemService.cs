/*
 * Combines the injected file and directory services with path helpers. Writes first ensure the
 * parent directory exists. The if-exists deletions check first and report whether anything was
 * there. Directory size, bulk file deletion and glob expansion go straight to DirectoryInfo and
 * Glob.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Text;
using Ganss.IO;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Common.IO
{
	/// <summary>
	/// Provides file and directory operations on absolute paths.
	/// </summary>
	public sealed class FileSystemService : IFileSystemService
	{
		/// <inheritdoc />
		public FileSystemService() : this(new FileService(), new DirectoryService())
		{
		}

		public FileSystemService(IFileService fileService, IDirectoryService directoryService)
		{
			File = fileService;
			Directory = directoryService;
		}

		/// <inheritdoc />
		public IDirectoryService Directory { get; }

		/// <inheritdoc />
		public IFileService File { get; }

		public AbsoluteDirPath TempPath => AbsoluteDirPath.FromString(Path.GetTempPath());

		public BinarySize GetDirectorySize(AbsoluteDirPath path)
		{
			var dir = new DirectoryInfo(path.Value);
			// Sums the lengths of every file in the tree, not of directories; an empty tree gives
			// zero bytes.
			return new BinarySize(dir.EnumerateFiles("*", SearchOption.AllDirectories).Sum(fi => fi.Length));
		}

		public bool Delete(AbsoluteDirPath path)
		{
			if (!Directory.Exists(path))
				return false;

			// Three attempts: the first two failures are ignored and a third failure propagates to
			// the caller.
			Flow.Retry.RetryActionNTimes(() => Directory.Delete(path, true), 3);
			return true;
		}

		public BinarySize GetFileSize(AbsoluteFilePath path)
		{
			return new BinarySize(new FileInfo(path.Value).Length);
		}

		public void WriteStream(AbsoluteFilePath path, Stream source)
		{
			EnsureDirectoryExists(path.Directory);

			// FileMode.Create truncates an existing file, so no old bytes remain past the copied
			// data.
			using (var destination = File.Open(path, FileMode.Create, FileAccess.Write))
			{
				// Rewinding copies the whole source regardless of its current position; the source
				// must be seekable, or Seek throws.
				source.Seek(0, SeekOrigin.Begin);
				source.CopyTo(destination);
			}
		}

		public void WriteTextFile(AbsoluteFilePath path, string contents)
		{
			EnsureDirectoryExists(path.Directory);
			File.WriteAllText(path, contents);
		}

		public void WriteTextFile(AbsoluteFilePath path, string contents, Encoding encoding)
		{
			EnsureDirectoryExists(path.Directory);
			File.WriteAllText(path, contents, encoding);
		}

		public void EnsureDirectoryExists(AbsoluteDirPath dir)
		{
			if (!Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
			}
		}

		public string ReadTextFile(AbsoluteFilePath path)
		{
			return File.ReadAllText(path);
		}

		public void DeleteDirectory(AbsoluteDirPath dir, bool recursive)
		{
			Directory.Delete(dir, recursive);
		}

		public bool DeleteDirectoryIfExists(AbsoluteDirPath dir)
		{
			if (Directory.Exists(dir))
			{
				// Recursive, with a single attempt, unlike Delete above, which retries.
				DeleteDirectory(dir, true);
				return true;
			}

			return false;
		}

		public void DeleteFileIfExists(AbsoluteFilePath path)
		{
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}

		public bool DeleteAllFilesOfDirIfExists(AbsoluteDirPath folderPath)
		{
			if (Directory.Exists(folderPath))
			{
				DirectoryInfo directory = new DirectoryInfo(folderPath.Value);

				// Only files directly in the directory are deleted; subdirectories and their files
				// stay, and the first failing delete throws, leaving later files in place.
				foreach (var file in directory.GetFiles())
				{
					file.Delete();
				}

				return true;
			}

			return false;
		}

		public IEnumerable<string> ExpandNames(Pattern pattern, bool ignoreCase = true, bool dirOnly = false)
		{
			return Glob.ExpandNames(pattern.Value, ignoreCase, dirOnly);
		}
	}
}
