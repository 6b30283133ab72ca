/*
 * Drives XML merge conflict resolution, exposing a resolve command, the current conflict view
 * model and its type, the selected resolution, progress and file type, plus an async call yielding
 * the merge result.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
using Ranorex.Libs.Xml;
using Ranorex.Tools.Logic.Merging;
using Ranorex.Tools.ViewModels.Implementations.Runtime;

namespace Ranorex.Tools.ViewModels.Interfaces
{
	interface IConflictResolutionVm
	{
		ICommand ResolveCommand { get; }
		ConflictType ConflictType { get; }
		IConflictVm ConflictVm { get; }
		UserResolution SelectedResolution { get; set; }
		int Progress { get; set; }
		Task<MergeResult<XmlNode>> ResolveConflictsAsync();
		FileType FileType { get; }
	}
}
