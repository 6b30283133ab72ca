/*
 * Extension helpers that find test suite files beside an executable, read this assembly's version
 * and sum a directory tree's file sizes.
 */
namespace Ranorex.Dex.Common.Util
{
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using Ranorex.Common.IO;
	using Ranorex.Common.Types;
	using Ranorex.Common.Util;

	public static class IFileSystemServiceExtensions
	{
		private static readonly FileExtension rxtst = FileExtension.FromString(".rxtst");


		public static IEnumerable<AbsoluteFilePath> FindTestSuiteFiles(this IFileSystemService fileSystem, AbsoluteFilePath executable)
		{
			// A missing directory yields an empty list; otherwise only .rxtst files directly in
			// the executable's directory are returned, not those in subfolders.
			if (!fileSystem.Directory.Exists(executable.Directory))
			{
				return new List<AbsoluteFilePath>();
			}

			return FindTestSuiteFiles(fileSystem, executable.Directory);
		}

		public static System.Version GetExecutingAssemblyVersion(this ISystemIO io)
		{
			// The io argument is unused; the version comes from the assembly that contains this
			// code.
			return Assembly.GetExecutingAssembly().GetName().Version;
		}

		public static long DirectorySizeInBytes(this ISystemIO io, AbsoluteDirPath folder)
		{
			// Calls System.IO directly rather than the io abstraction and includes every
			// subdirectory; a missing folder throws.
			string[] files = Directory.GetFiles(folder.Value, "*.*", SearchOption.AllDirectories);
			long size = 0;

			foreach (string file in files)
			{
				var info = new FileInfo(file);
				size += info.Length;
			}

			return size;
		}

		private static IList<AbsoluteFilePath> FindTestSuiteFiles(this IFileSystemService fileSystem, AbsoluteDirPath folder)
		{
			return fileSystem.Directory.GetFiles(folder, Pattern.FilesOfType(rxtst), SearchOption.TopDirectoryOnly).ToList();
		}
	}
}
