/*
 * Shows a conflict's mine, theirs and base parts, tracks the chosen resolution and whether one is
 * selected, and highlights the part matching an optional user resolution.
 */
using Ranorex.Common.Types;
using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
using Ranorex.Tools.ViewModels.Implementations.Runtime;

namespace Ranorex.Tools.ViewModels.Interfaces
{
	public interface IComparisonVm
	{
		IDiffPartVm Mine { get; }
		IDiffPartVm Theirs { get; }
		IDiffPartVm Base { get; }
		ConflictResolution SelectedResolution { get; set; }
		bool HasSelection { get; set; }

		void HighlightSelectedDiffPart(Opt<UserResolution> resolutionOpt);
	}
}
