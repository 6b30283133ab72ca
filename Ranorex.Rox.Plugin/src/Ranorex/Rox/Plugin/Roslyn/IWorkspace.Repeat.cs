/*
 * The per-file lookups return the code items defined in a repository code file, and the
 * parameterless ones return the items referenced across the workspace.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ranorex.Rox.Plugin.Roslyn
{
	public interface IWorkspace
	{
		Task<ISet<CodeItemInfo>> GetRepoItemCodeItemsAsync (string repoCodeFilePath);
		Task<ISet<CodeItemInfo>> GetScreenshotCodeItemsAsync (string repoCodeFilePath);
		
		Task<ISet<CodeItemInfo>> GetReferencedRepoItemsAsync ();
		Task<ISet<CodeItemInfo>> GetReferencedSceenshotItemsAsync ();
	}
}
