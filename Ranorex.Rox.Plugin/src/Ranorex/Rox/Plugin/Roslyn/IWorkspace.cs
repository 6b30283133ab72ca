using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ranorex.Rox.Plugin.Roslyn
{
	/// <summary>
	/// Lookups for repository items and screenshots in generated code and in the solution.
	/// </summary>
	public interface IWorkspace
	{
		/// <summary>
		/// Finds all RepositoryItemInfo's in a *.cs file
		/// </summary>
		Task<ISet<CodeItemInfo>> GetRepoItemCodeItemsAsync(string repoCodeFilePath);
		
		/// <summary>
		/// Finds all RepositoryImage's in a *.cs file
		/// </summary>
		Task<ISet<CodeItemInfo>> GetScreenshotCodeItemsAsync(string repoCodeFilePath);
		
		/// <summary>
		/// Finds all RepositoryItemInfo's that were referenced in any file of the project.
		/// </summary>
		Task<ISet<CodeItemInfo>> GetReferencedRepoItemsAsync();
		
		/// <summary>
		/// Finds all RepositoryImage's that were referenced in any file of the project.
		/// </summary>
		Task<ISet<CodeItemInfo>> GetReferencedSceenshotItemsAsync();
	}
}
