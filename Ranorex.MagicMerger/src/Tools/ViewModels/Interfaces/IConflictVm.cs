/*
 * Pairs a conflict's comparison view model with its list of user resolutions.
 */
using System.Collections.Generic;
using Ranorex.Tools.ViewModels.Implementations.Runtime;

namespace Ranorex.Tools.ViewModels.Interfaces
{
	public interface IConflictVm
	{
		IComparisonVm ComparisonVm { get; }
		List<UserResolution> Resolutions { get; }
	}
}
