/*
 * Derives the agent's fixed file and directory locations, recomputing each on every access and
 * creating every directory except the legacy config folder.
 */
namespace Ranorex.Dex.Common.Util
{
	using System;
	using Ranorex.Common.IO;
	using Ranorex.Common.Types;
	using Ranorex.Common.Validation;

	public sealed class PathService : IPathService
	{
		public PathService(IDexSystemIO systemIO,
		                   IFileSystemService fileSystem)
		{
			this.io = systemIO.CheckNotNull("systemIO");
			this.fileSystem = fileSystem.CheckNotNull("fileSystem");
		}

		/// <summary>
		/// Resolving AppDataStore creates the folder first; with common application data at
		/// C:\ProgramData, this is C:\ProgramData\Ranorex Agent\config.toml.
		/// </summary>
		public AbsoluteFilePath ConfigFile => AppDataStore / ConfigFileName;
		/// <summary>
		/// Built from the executing assembly's directory plus Data; nothing here creates that
		/// folder.
		/// </summary>
		public AbsoluteFilePath LegacyConfigFile => (AbsoluteDirPath.FromString(io.ExecutingAssemblyDirectory))/ RelativeDirPath.FromString("Data") / ConfigFileName;
		public AbsoluteDirPath DownloadLocation => EnsureExists(fileSystem.TempPath / new DirName((CIString)"RanorexDownloads"));
		/// <summary>
		/// Resolves AppDataStore first, so both levels get created.
		/// </summary>
		public AbsoluteDirPath UploadLocation => EnsureExists(AppDataStore / new DirName((CIString)"Uploads"));
		public AbsoluteDirPath AppDataStore => EnsureExists(BaseDir / new DirName((CIString)"Ranorex Agent"));

		private AbsoluteDirPath BaseDir => io.GetEnvironmentFolder(Environment.SpecialFolder.CommonApplicationData);

		private FileName ConfigFileName => FileName.FromString("config.toml");

		private AbsoluteDirPath EnsureExists(AbsoluteDirPath dir)
		{
			fileSystem.EnsureDirectoryExists(dir);
			return dir;
		}

		private readonly IDexSystemIO io;
		private readonly IFileSystemService fileSystem;
	}
}
