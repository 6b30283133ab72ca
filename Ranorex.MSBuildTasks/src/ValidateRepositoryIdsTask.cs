namespace Ranorex.MSBuildTasks
{
	using Microsoft.Build.Framework;
	using Microsoft.Build.Utilities;
	using Ranorex.Common;
	using Ranorex.Common.Extensions;
	using Ranorex.Common.Types;
	using Ranorex.Core.Repository;
	using System;
	using System.IO;

	public sealed class ValidateRepositoryIdsTask : Task
	{
		/// <summary>
		/// Gets or sets the repo files to check
		/// </summary>
		[Required]
		public ITaskItem[] RepositoryFiles { get; set; } = new ITaskItem[0];

		/// <summary>
		/// The execution method of the task
		/// </summary>
		/// <returns>true if this task succeeded, false otherwise</returns>
		public override bool Execute()
		{
			// Always returns true. Duplicate ids and unreadable files produce warnings only, so
			// they never fail the build.
			foreach (var repositoryFile in RepositoryFiles)
			{
				try
				{
					// FullPath is MSBuild well-known metadata and is always absolute.
					var path = repositoryFile.GetMetadata("FullPath").ToAbsoluteFilePath();
					var dups = ElementRepository.QuickValidate(path);
					foreach (var item in dups)
					{
						var msbuildPath = path.File.Value;

						// An end line and column of 0 mean that only the start position is
						// reported.
						Log.LogWarning(Categories.Validation,
							Codes.DuplicateRepoIds,
							HelpKeyords.DuplicateRepoIds,
							msbuildPath, item.Line, item.Col, 0, 0,
							item.Message);
					}
				}
				catch (Exception e)
				{
					Log.LogWarning(Ranorex.MSBuildTasks.Properties.Resources.FailedToValidateRepoIds1A, e.Message);
				}
			}

			return true;
		}
	}
}
